/*
 * Shows a match's per-team statistics as numbers with a split slider for each. updatePage stores
 * the match and calls updateViaChanges, which redraws every stat from it; each stats array holds
 * the home value at index 0 and the visitor value at index 1.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using model.data.match;

namespace view.popup.matchhistory
{
    public class MatchStatisticPageVP : MonoBehaviour, IViewPresenter {
        public Text yellowHomeTxt;
        public Text yellowVisitorTxt;

        public Text redHomeTxt;
        public Text redVisitorTxt;

        public Text goalHomeTxt;
        public Text goalVisitorTxt;

        public Text cornerHomeTxt;
        public Text cornerVisitorTxt;

        public Text totalShotsHomeTxt;
        public Text totalShotsVisitorTxt;

        public Text savesHomeTxt;
        public Text savesVisitorTxt;

        public Text foulsHomeTxt;
        public Text foulsVisitorTxt;


        public Slider totalShotSlider;
        public Slider yellowCardSlider;
        public Slider redCardSlider;
        public Slider cornerSlider;
        public Slider foulsSlider;
        public Slider savesSlider;


        Match _match;

        public void init(){
            
        }

        public void updatePage(Match match){
            _match = match;

            updateViaChanges();

        }

        public void updateViaChanges(List<string> changes = null){
           
            // Goals are shown as numbers only and have no slider.
            goalHomeTxt.text = _match.home_score.ToString();
            goalVisitorTxt.text = _match.visitor_score.ToString();


            updateSlider(yellowCardSlider, yellowHomeTxt, yellowVisitorTxt, _match.stats_yellow[0], _match.stats_yellow[1]);
            updateSlider(redCardSlider, redHomeTxt, redVisitorTxt, _match.stats_red[0], _match.stats_red[1]);
            updateSlider(totalShotSlider, totalShotsHomeTxt, totalShotsVisitorTxt, _match.stats_shoots[0], _match.stats_shoots[1]);
            updateSlider(cornerSlider, cornerHomeTxt, cornerVisitorTxt, _match.stats_corners[0], _match.stats_corners[1]);
            updateSlider(foulsSlider, foulsHomeTxt, foulsVisitorTxt, _match.stats_fouls[0], _match.stats_fouls[1]);
            updateSlider(savesSlider, savesHomeTxt, savesVisitorTxt, _match.stats_saves[0], _match.stats_saves[1]);

        }

        void updateSlider(Slider slider, Text homeTxt, Text visitorTxt, int homeValue, int visitorValue){
            homeTxt.text = homeValue.ToString();
            visitorTxt.text = visitorValue.ToString();

            // The slider gets the home team's share of the total, so 6 home and 2 visitor shots
            // give 0.75; when both are zero it keeps its previous value instead of dividing by
            // zero.
            if(homeValue + visitorValue > 0){
                slider.value = (float)homeValue/(float)(homeValue+visitorValue);
            }
        }
    }
}

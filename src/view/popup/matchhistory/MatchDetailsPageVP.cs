/*
 * Shows a match's venue, attendance, weather, score and both lineups as markers on two pitch
 * images. init builds a pool of eleven markers per side once and updateLineups only moves them, so
 * init must precede updatePage. updatePage stores the match and fixture, fills the venue and
 * weather fields, starts the stadium image download as a coroutine, then calls updateViaChanges to
 * redraw score and lineups.
 */
using System;
using System.Collections.Generic;
using controller.popup;
using DG.Tweening;
using BestHTTP;
using UnityEngine;
using UnityEngine.UI;

using model.data;
using model.data.league;
using model.data.match;
using model.data.team;
using model.data.ground;
using System.Collections;

namespace view.popup.matchhistory
{
    public class MatchDetailsPageVP : MonoBehaviour, IViewPresenter
    {
        public Sprite weatherSunny;
        public Sprite weatherPartCloudy;
        public Sprite weatherCloudy;
        public Sprite weatherRainy;
        public Sprite weatherHeavyRainy;
        public Sprite weatherSnowy;

        public Image stadImg;
        public Text stadNameTxt;
        public Text attendanceValueTxt;
        public Slider attendanceSlider;
        public Text supporterCountTxt;
        public Text wheatherTxt;
        public Image wheatherImg;

        public Text homeScoreTxt;
        public Text visitorScoreTxt;

        public Image pitchPlayerSample;
        public GameObject homePitch;
        public GameObject visitorPitch;

        Match _match;
        Fixture _fixture;

        /// <summary>
        /// Marker pools indexed by formation slot 0 to 10; slot i of a formation always moves
        /// marker i of its side.
        /// </summary>
        List<Image> _pitchPlayerHomePool;
        List<Image> _pitchPlayerVisitorPool;

        public void init(){
           
            pitchPlayerSample.gameObject.SetActive(false);

            _pitchPlayerHomePool = new List<Image>();
            _pitchPlayerVisitorPool = new List<Image>();

            createLinesup(true);
            createLinesup(false);

        }
        void OnDestroy(){
            StopAllCoroutines();
        }
        public void updatePage(Match match, Fixture fixture){
            _match = match;
            _fixture = fixture;

            stadNameTxt.text = match.stadium_name;
            attendanceValueTxt.text = match.attendance.ToString() + " / " + match.stadium_capacity;
            // The slider shows the fill ratio, for example 15000 of 30000 gives 0.5; if either
            // number is zero the slider keeps its previous value, which also avoids dividing by
            // zero.
            if(match.attendance > 0 && match.stadium_capacity > 0){
                attendanceSlider.value = (float)match.attendance/(float)match.stadium_capacity;
            }

            StartCoroutine(loadStadImg(match.homeTeamObj.clubObj.stadBuildingObj));

            // Weather codes 0 to 5 select a sprite; any other code leaves the current sprite in
            // place.
            switch(_match.weather_type){
            case 0:
                wheatherImg.sprite = weatherSunny;
                break;
            case 1:
                wheatherImg.sprite = weatherPartCloudy;
                break;
            case 2:
                wheatherImg.sprite = weatherCloudy;
                break;
            case 3:
                wheatherImg.sprite = weatherRainy;
                break;

            case 4:
                wheatherImg.sprite = weatherHeavyRainy;
                break;

            case 5:
                wheatherImg.sprite = weatherSnowy;
                break;

            default:
                break;
            }

            wheatherTxt.text =  _match.weather_temp+ " C";

            updateViaChanges();

        }

        /// <summary>
        /// Redraws both scores and lineups from the stored match and fixture every time, so
        /// updatePage must have set them first.
        /// </summary>
        public void updateViaChanges(List<string> changes = null){
           
            homeScoreTxt.text = _match.home_score.ToString();
            visitorScoreTxt.text = _match.visitor_score.ToString();

            updateLineups(_fixture.home_formation, true);
            updateLineups(_fixture.visitor_formation, false);

        }

        void createLinesup(bool isHome){

            // Each side gets eleven markers parented to its own pitch, reset to unit scale and the
            // pitch origin, and tinted with that side's fixed color.
            for(int i = 0 ; i < 11 ; i++){
                Image playerImg = Instantiate(pitchPlayerSample);
                Color color;

                if(isHome){
                    _pitchPlayerHomePool.Add(playerImg);
                    playerImg.transform.SetParent(homePitch.transform);
                    ColorUtility.TryParseHtmlString("#A02323FF", out color);
   
                }
                else{
                    _pitchPlayerVisitorPool.Add(playerImg);
                    playerImg.transform.SetParent(visitorPitch.transform);
                    ColorUtility.TryParseHtmlString("#2F61CBFF", out color);
                }

                playerImg.gameObject.SetActive(true);
                playerImg.transform.localScale = Vector3.one;
                playerImg.transform.localPosition = Vector3.zero;
                playerImg.color = color;

            }
        }

        void updateLineups(List<Formation> teamFormation, bool isHome){

            // An empty formation leaves the markers where they are; a non-empty one is read for
            // its first eleven entries.
            if(teamFormation.Count == 0)
                return;
            
            for(int i = 0 ; i < 11 ; i++){
                Formation formation = teamFormation[i];
                // An empty slot is skipped, so its marker keeps its earlier position.
                if(formation.player_id == -1)
                    continue;

                Image pitchBGImg;
                if(isHome){
                    pitchBGImg = _pitchPlayerHomePool[i];
                }
                else{
                    pitchBGImg = _pitchPlayerVisitorPool[i];
                }

                // Maps formation grid coordinates to pitch-local units: x=0, y=0 gives (250, 45);
                // x=1, y=2 gives (335, 175).
                pitchBGImg.transform.localPosition = new Vector3((formation.x+2)*85+80, formation.y*65+45, 0);

            }
        }

        IEnumerator loadStadImg(BaseBuilding stadData)
        {

            // The image path is the asset base url plus shared/ground/ and the stadium building's
            // type and level joined by an underscore.
            Uri url = new Uri(GameManager.instance.settingsProxy.data.asset_url + "shared/ground/" + stadData.type + "_" + stadData.level + ".png");


            HTTPRequest request = new HTTPRequest(url); 
            request.Send();

            // Yielding the request as a coroutine waits until BestHTTP finishes or fails it.
            yield return StartCoroutine(request);

            if (request.State != HTTPRequestStates.Finished) {
                DebugUtil.LogJS("MatchDetailsPageVP loadStadImg could not load: " + url, new string[]{DebugTags.WARNING});
                request.Dispose();
                yield break;
            }


            // Assumes the texture is at least 420 by 240 pixels; the sprite's pivot is its
            // bottom-left corner.
            stadImg.sprite = Sprite.Create(request.Response.DataAsTexture2D, new Rect(0, 0, 420, 240), Vector2.zero);

            request.Dispose();
        }
    }
}

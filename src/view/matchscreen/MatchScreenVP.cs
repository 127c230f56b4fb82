/*
 * Drives the match screen header: club names and logos, the attack ratio bar, the two challenge
 * toggles and the commentator line. updatePage stores the match, sets the fixed header fields once
 * and then calls updateViaChanges, which reapplies the values that change during play. speakerTalk
 * is called per event group to show the minute and pick a commentary line. updatePage must run
 * before updateViaChanges, since both read the stored match.
 */
using model;
using model.data.match;
using model.data.team;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using view.common;

namespace view.matchscreen
{
    public class MatchScreenVP : MonoBehaviour, IViewPresenter
    {
        public HighlightsPageVP highlightPage;
        public MatchDetailsPageVP detailsPage;
        public MatchStatisticPageVP statisticPage;
        public ScrollPaging pageView;
        public FlickShotVP flickShot;
        public InputField friendIdTxt;
        public Text homeNameTxt;
        public Text timeTxt;
        public Text visitorNameTxt;
        public Text speakerTxt;
        public Button startMatchBtn;
        public Toggle homeChallengeToggle;
        public Toggle visitorChallengeToggle;
        public Button changeTacticBtn;
        public Button friendlyMatchBtn;
        public Slider attackBar;
        public ClubLogo homeLogo;
        public ClubLogo visitorLogo;

        Match _match;

        public void init()
        {
                
        }

        void OnDestroy()
        {
            changeTacticBtn.onClick.RemoveAllListeners();
        }

        // update details page info, that doesnt need update
        public void updatePage(Match match, int myTeamId)
        {
            _match = match;

            // if this team created this match , challenge toggle make it not interactable
            if (_match.home == myTeamId)
                visitorChallengeToggle.interactable = false;
            else
                homeChallengeToggle.interactable = false;

            // match names
            homeNameTxt.text = match.homeTeamObj.clubObj.name;
            visitorNameTxt.text = match.visitorTeamObj.clubObj.name;

            // test club flags
            homeLogo.show(match.homeTeamObj.clubObj.kit);
            visitorLogo.show(match.visitorTeamObj.clubObj.kit);

            updateViaChanges();
        }

        // update these values when values get changed
        public void updateViaChanges(List<string> changes = null)
        {
            // The bar takes the match's home attack ratio as given, with no scaling.
            attackBar.value = _match.home_team_attack_ratio;
            homeChallengeToggle.isOn = _match.home_challenge;
            visitorChallengeToggle.isOn = _match.visitor_challenge;
        }

        /// <summary>
        /// The minute is shown even when no line follows. An empty group, or a last event that
        /// lacks either player (id -1), keeps the previous commentary.
        /// </summary>
        public void speakerTalk(MatchEventGroup eventGroup)
        {
            timeTxt.text = eventGroup.minute + "'";

            string talkTxt = string.Empty;
            if(eventGroup.events.Count > 0)
            {
                MatchEvent matchEvent = eventGroup.events[eventGroup.events.Count - 1]; // get last (most important)
                if (matchEvent.from == -1 || matchEvent.to == -1)
                    return;

                Player fromPlayer= GameManager.instance.playerProxy.getDataById(matchEvent.from);
                Player toPlayer = GameManager.instance.playerProxy.getDataById(matchEvent.to);

                // The translated text for the event type holds alternative lines separated by 'œ',
                // with the two player names filled in; one of them is picked at random.
                string[] dialogues = LocalizationManager.instance.translate("SPEAKER_" + matchEvent.type,
                            fromPlayer.name, toPlayer.name).Split('œ');
                
                // The int overload of Random.Range excludes its upper bound, so the index stays
                // inside the array.
                talkTxt += dialogues[UnityEngine.Random.Range(0, dialogues.Length)] + "  ";

                if(talkTxt != string.Empty)
                    speakerTxt.text = talkTxt;
            }
        }
    }
}

/*
 * Renders one highlight row for a match event on the home or visitor half of the row. A caller
 * sets matchEvent, minute and homeTeamId and then calls show. show picks the player tied to the
 * event, builds the label text and chooses an icon by event type. It then decides the side by
 * comparing that player's team id with homeTeamId. Player data comes from the player proxy and
 * labels from the localization manager.
 */
using model.data.match;
using model.data.team;
using UnityEngine;
using UnityEngine.UI;

namespace view.matchscreen
{
    public class MatchEventListItem : MonoBehaviour
    {
        public Sprite goal;
        public Sprite yellowCard;
        public Sprite redCard;
        public Sprite injury;
        public Sprite subtitute;
        public Sprite penalty;
        public Sprite corner;
        public Sprite whistle;
        public Text homePlayerTxt;
        public Text visitorPlayerTxt;
        public Image homeEventImg;
        public Image visitorEventImg;
        public Text timeTxt;
        public Image homeBack;
        public Image visitorBack;

        [HideInInspector]
        public MatchEvent matchEvent;
        [HideInInspector]
        public int minute;
        [HideInInspector]
        public int homeTeamId;

        public void show()
        {
            Player player = null;
            string playerName = string.Empty;
            Sprite eventSprite = null;

            // Goals, penalties and shots are credited to the from player.
            if(matchEvent.type == MatchEventTypes.GOAL 
                || matchEvent.type == MatchEventTypes.PENALTY
                || matchEvent.type == MatchEventTypes.SHOOT)
            {
                player = GameManager.instance.playerProxy.getDataById(matchEvent.from);
                playerName = player.name;
            }
            else if(matchEvent.type == MatchEventTypes.REPLACE_PROCESS)
            {
                // Substitutions use the from player for the side and show both players' names
                // joined by an arrow.
                player = GameManager.instance.playerProxy.getDataById(matchEvent.from);
                playerName = player.name + "->" + GameManager.instance.playerProxy.getDataById(matchEvent.to).name;
            }
            else if(matchEvent.type == MatchEventTypes.WHISTLE)
            {
                // The whistle's from player decides only the side; the label is a translated
                // period message, and a state not listed leaves it empty.
                player = GameManager.instance.playerProxy.getDataById(matchEvent.from); // whistle has just one player
                switch (matchEvent.state)
                {
                    case MatchEvent.STATE_TYPE_FIRST_HALF:
                        playerName = "MATCH_STARTS".Translate();
                        break;

                    case MatchEvent.STATE_TYPE_FIRST_HALF_BREAK:
                        playerName = "FIRST_HALF_ENDS".Translate();
                        break;

                    case MatchEvent.STATE_TYPE_SECOND_HALF:
                        playerName = "SECOND_HALF_STARTS".Translate();
                        break;

                    case MatchEvent.STATE_TYPE_SECOND_HALF_BREAK:
                        playerName = "SECOND_HALF_ENDS".Translate();
                        break;

                    case MatchEvent.STATE_TYPE_ADDITIONAL_FIRST_HALF:
                        playerName = "FIRST_HALF_ADDITIONAL_STARTS".Translate();
                        break;

                    case MatchEvent.STATE_TYPE_ADDITIONAL_FIRST_HALF_BREAK:
                        playerName = "FIRST_HALF_ADDITIONAL_ENDS".Translate();
                        break;

                    case MatchEvent.STATE_TYPE_ADDITIONAL_SECOND_HALF:
                        playerName = "SECOND_HALF_ADDITIONAL_STARTS".Translate();
                        break;

                    case MatchEvent.STATE_TYPE_ADDITIONAL_SECOND_HALF_BREAK:
                        playerName = "SECOND_HALF_ADDITIONAL_ENDS".Translate();
                        break;

                    case MatchEvent.STATE_TYPE_PENALTY_KICKS:
                        playerName = "PENALTY_KICKS_STARTS".Translate();
                        break;

                    case MatchEvent.STATE_TYPE_END_OF_MATCH:
                        playerName = "MATCH_ENDS".Translate();
                        break;
                }
            }
            else {
                // Every other type, such as cards and injuries, is credited to the to player.
                player = GameManager.instance.playerProxy.getDataById(matchEvent.to);
                playerName = player.name;
            }

            // Types with no case here, such as shots, leave the sprite null, which hides the icon
            // below.
            switch (matchEvent.type)
            {
                case MatchEventTypes.GOAL:
                    eventSprite = goal;
                break;

                case MatchEventTypes.INJURY:
                    eventSprite = injury;
                break;

                case MatchEventTypes.RED_CARD:
                    eventSprite = redCard;
                break;

                case MatchEventTypes.YELLOW_CARD:
                    eventSprite = yellowCard;
                break;

                case MatchEventTypes.REPLACE_PROCESS:
                    eventSprite = subtitute;
                break;

                case MatchEventTypes.WHISTLE:
                    eventSprite = whistle;
                break;

                case MatchEventTypes.CORNER: // not used for now
                    eventSprite = corner;
                break;

                case MatchEventTypes.PENALTY:
                    eventSprite = penalty;
                break;
            }

            // The minute gets an apostrophe, so 23 becomes 23'.
            timeTxt.text = minute + "'";

            // The player lookup must succeed for every type, since the player's team decides the
            // side. The other side's background, text and icon are only deactivated here, never
            // reactivated, so show suits a freshly instantiated item.
            if (player.teamObj.id == homeTeamId)
            {
                visitorBack.gameObject.SetActive(false);
                visitorPlayerTxt.gameObject.SetActive(false);
                visitorEventImg.gameObject.SetActive(false);
                // The label is the translated event type followed by the player name, the names of
                // a substitution, or the period message.
                homePlayerTxt.text = LocalizationManager.instance.translate(matchEvent.type) + " : " + playerName;
                if (eventSprite != null)
                    homeEventImg.sprite = eventSprite;
                else
                    homeEventImg.gameObject.SetActive(false);
            }
            else
            {
                homeBack.gameObject.SetActive(false);
                homePlayerTxt.gameObject.SetActive(false);
                homeEventImg.gameObject.SetActive(false);
                visitorPlayerTxt.text = LocalizationManager.instance.translate(matchEvent.type) + " : " + playerName;
                if (eventSprite != null)
                    visitorEventImg.sprite = eventSprite;
                else
                    visitorEventImg.gameObject.SetActive(false);
            }
        }
    }
}

/*
 * Draws one squad player's card: refresh looks the player up by playerId through the
 * SquadFormationPageVP in the scene and sets name, health, card, morale, availability, condition,
 * rating and jersey.
 */
using UnityEngine;
using UnityEngine.UI;
using view.common;
using model.data.team;

namespace view.squadscreen
{
    public class SquadPlayer : MonoBehaviour
    {
        #region Public Variables
        [HideInInspector] public Text numberTxt;
        public ClubJersey jersey;
        public Image moraleImg;
        public Image warningImg;
        public Image healthImg;
        public Image platformImg;
        public Image unableImg;
        public Sprite moraleHigh;
        public Sprite moraleSemiHigh;
        public Sprite moraleLow;
        public Sprite moraleNormal;
        public Sprite yellowCard;
        public Sprite redCard;
        public Text nameTxt;
        public Slider conditionSlider;
        public OverallQualityStar overallStar;

        [HideInInspector] public int playerId = -1;
        #endregion

        #region MonoBehaviour Methods
        private void Awake()
        {
            // Caches the jersey's number text, so numberTxt is only set once Awake has run.
            numberTxt = jersey.numberTxt;
        }
        #endregion

        #region Useful Methods
        public void refresh()
        {
            // FindObjectOfType searches the scene on each call, so a SquadFormationPageVP must
            // exist and its updatePage must have loaded this id; playerId must be set before
            // refresh.
            Player player = FindObjectOfType<SquadFormationPageVP>().getPlayerById(playerId);
            nameTxt.text = player.name.ToShortPersonName();

            // Any health below 100 shows the health icon.
            if (player.health < 100)
            {
                healthImg.gameObject.SetActive(true);
            }
            else
            {
                healthImg.gameObject.SetActive(false);
            }
            // cardStat 1 shows a yellow card, 2 a red one, and any other value hides the icon.
            if (player.cardStat == 1)
            {
                warningImg.gameObject.SetActive(true);
                warningImg.sprite = yellowCard;
            }
            else if (player.cardStat == 2)
            {
                warningImg.gameObject.SetActive(true);
                warningImg.sprite = redCard;
            }
            else
            {
                warningImg.gameObject.SetActive(false);
            }
            // Morale bands: below 25 low, 25 to 49 normal, 50 to 74 semi-high, 75 and up high; a
            // morale of 60 gets moraleSemiHigh.
            if (player.morale < 25)
            {
                moraleImg.sprite = moraleLow;
            }
            else if (player.morale < 50)
            {
                moraleImg.sprite = moraleNormal;
            }
            else if (player.morale < 75)
            {
                moraleImg.sprite = moraleSemiHigh;
            }
            else
            {
                moraleImg.sprite = moraleHigh;
            }
            unableImg.gameObject.SetActive(player.unable);
            conditionSlider.value = player.condition;
            // The slider's fill image is tinted from the condition value truncated to an int.
            conditionSlider.transform.Find("Fill Area/Fill").GetComponent<Image>().updateValueColor((int)conditionSlider.value);

            overallStar.show(player.overall, player.quality);
            jersey.show(player.teamObj.clubObj.kit, player.number);
        }
        #endregion
    }
}

/*
 * Fills a player's statistics texts from the player's stats on each updatePage; init and OnDestroy
 * do nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using model.data.team;
using model.data;

namespace view.popup.playerdetail
{
	public class PlayerDetailStatsPageVP : MonoBehaviour 
	{
		public Text totalAppTxt, goalsTxt, asistsTxt, manOfMatchTxt, yellowCardsTxt, redCardsTxt, matchRatingTxt;

		Player _player;

		public void init()
		{
		}

		void OnDestroy()
		{
		}

		public void updatePage(Player player)
		{
			this._player = player;

			// Appearances use the localized TOTAL_APPERANCES template with the match count as its
			// argument; the other counts are shown as plain numbers.
			totalAppTxt.text = LocalizationManager.instance.translate("TOTAL_APPERANCES", _player.stats.match_played.ToString());
			goalsTxt.text = _player.stats.goals.ToString();
			asistsTxt.text = _player.stats.assists.ToString();
			manOfMatchTxt.text = _player.stats.player_of_match.ToString();
			yellowCardsTxt.text = _player.stats.yellow_cards.ToString();
			redCardsTxt.text = _player.stats.red_cards.ToString();
			// The rating is stored scaled by 100; 745 is shown as 7.45.
			matchRatingTxt.text = (_player.stats.match_rating / 100f).ToString();
		}
	}
}

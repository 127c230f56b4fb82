/*
 * Shows a player's achievement page: one four-column grid of every team reward, one of every
 * player reward, and the latest reward earned by the player and by the team. init must run first:
 * it fetches the achievement proxy and wires both ItemList instances to this handler under ids 0
 * and 1. updatePage then reloads the reward catalogues, fills the two headers, asks both lists to
 * build their items and places the player section under the team grid. getListItem clones a hidden
 * sample for each reward and dims rewards not yet earned, while loadImg, a coroutine run on this
 * component, fills in each icon.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using view.common;
using model.data.team;
using model.data;
using model;
using BestHTTP;
using System;

namespace view.popup.playerdetail
{
	public class PlayerDetailRewardsPageVP : MonoBehaviour, IItemListHandler
	{
		public ItemList teamRewardList;
		public ItemList playerRewardList;
		public GameObject teamListItemSample;
		public GameObject playerListItemSample;
		public Image lastTeamRewardImg;
		public Image lastPlayerRewardImg;
		public Text lastTeamRewardTxt;
		public Text lastPlayerRewardTxt;

		/// <summary>
		/// Full catalogue of rewards of each type, replaced on every updatePage; list counts and
		/// index lookups read these.
		/// </summary>
		List<Achivement> _playerRewards = new List<Achivement>();
		List<Achivement> _teamRewards = new List<Achivement>();

		/// <summary>
		/// Set by updatePage; getListItem reads its earned entries to decide dimming, so updatePage
		/// must come before any list build.
		/// </summary>
		Player _player;
		AchivementProxy _achivProxy;

		public Transform playerRewardsBar;

		public void init()
		{
			_achivProxy = GameManager.instance.achivementProxy;
			// The samples stay hidden; only their clones are activated in getListItem.
			teamListItemSample.gameObject.SetActive (false);
			playerListItemSample.gameObject.SetActive( false);


			// The id comes back as listId in getListItemCount and getListItem; 0 selects team
			// rewards and any other value selects player rewards.
			teamRewardList.id = 0;
			teamRewardList.colmCount = 4;
			teamRewardList.listDelegate = this;
			teamRewardList.fixedItemSize = new Vector2 (309f, 340f);


			playerRewardList.id = 1;
			playerRewardList.colmCount = 4;
			playerRewardList.listDelegate = this;
			playerRewardList.fixedItemSize = new Vector2 (309f, 340f);
		}

		void OnDestroy()
		{
			// Ends any icon downloads this component still has running.
			StopAllCoroutines ();

			GameObject.Destroy (teamListItemSample.gameObject);
			GameObject.Destroy (playerListItemSample.gameObject);
		}

		public void updatePage(Player player)
		{
			_player = player;
			_playerRewards = _achivProxy.getAchivementsByType (AchivementType.PlayerReward);
			_teamRewards = _achivProxy.getAchivementsByType (AchivementType.TeamReward);

			// The last entry of the player's achievement list counts as the latest reward; its id
			// is looked up in the catalogue for title and image.
			if (player.achievements.Count > 0) {
				
				Achivement lastReward = _achivProxy.getDataById (player.achievements [player.achievements.Count - 1].achievement_id);
				lastPlayerRewardTxt.text = lastReward.title;
				lastPlayerRewardImg.gameObject.SetActive (true);
				StartCoroutine (loadImg (lastReward.image_url, lastPlayerRewardImg));
			} else {
				lastPlayerRewardTxt.text = string.Empty;
				lastPlayerRewardImg.gameObject.SetActive (false);
			}

			if (player.teamObj.achievements.Count > 0) {
				Achivement lastReward = _achivProxy.getDataById (player.teamObj.achievements [player.teamObj.achievements.Count - 1].achievement_id);
				lastTeamRewardTxt.text = lastReward.title;
				lastTeamRewardImg.gameObject.SetActive (true);
				StartCoroutine (loadImg (lastReward.image_url, lastTeamRewardImg));
			} else {
				lastTeamRewardTxt.text = string.Empty;
				lastTeamRewardImg.gameObject.SetActive (false);
			}


			teamRewardList.showItems (0f,-1f);

			playerRewardList.showItems (0f,-1f);


			// Grid height is rows times item height: 9 team rewards over 4 columns gives
			// ceil(2.25) = 3 rows, and 3 * 340 = 1020 units.
			float teamListHeight = Mathf.CeilToInt (_teamRewards.Count / (float)teamRewardList.colmCount) * teamRewardList.fixedItemSize.y;
			float playerListHeight = Mathf.CeilToInt (_playerRewards.Count / (float)playerRewardList.colmCount) * playerRewardList.fixedItemSize.y;

			// Puts the player-rewards header 50 units below the bottom of the team grid and the
			// player grid 50 units below that header, so the sections follow the team count
			// without overlapping.
			playerRewardsBar.transform.localPosition = new Vector3( playerRewardsBar.transform.localPosition.x , teamRewardList.transform.localPosition.y - teamListHeight - 50f, 0f);
			playerRewardList.transform.localPosition = new Vector3( playerRewardList.transform.localPosition.x , playerRewardsBar.transform.localPosition.y - 50f, 0f);

			ScrollRect parentScrollRect = GetComponent<ScrollRect> ();
			// Moves the scroll content's bottom edge to 20 units below the player grid so the
			// whole page can scroll; this needs a ScrollRect on this same GameObject.
			parentScrollRect.content.offsetMin = new Vector2 (parentScrollRect.content.offsetMin.x, playerRewardList.transform.localPosition.y - playerListHeight - 20f);
		}

		public int getListItemCount(int listId)
		{
			if (listId == 0) {
				return _teamRewards.Count;
			}
			return _playerRewards.Count;
		}

		public GameObject getListItem(int listId, int index)
		{
			GameObject go;
			Achivement reward;
			if (listId == 0) {
				go = GameObject.Instantiate (teamListItemSample);
				reward = _teamRewards [index];
				// A reward counts as earned when its id appears among the team's (or player's)
				// achievement entries; the rest stay visible at 30% opacity.
				if (_player.teamObj.achievements.Find (info => info.achievement_id == reward.id) == null) {
					go.GetComponent<CanvasGroup> ().alpha = 0.3f;
				} 
			} else {
				go = GameObject.Instantiate (playerListItemSample);
				reward = _playerRewards [index];
				if (_player.achievements.Find (info => info.achievement_id == reward.id) == null) {
					go.GetComponent<CanvasGroup> ().alpha = 0.3f;
				}
			}
			go.SetActive (true);
			// The clone needs a child named img with an Image; its sprite is set later, when the
			// download completes.
			StartCoroutine (loadImg (reward.image_url, go.transform.Find ("img").GetComponent<Image> ()));
			return go;
		}

		IEnumerator loadImg(string thumUrl, Image img)
		{
			// Icons come from the settings' asset URL plus the shared achievement folder plus the
			// reward's image path.
			HTTPRequest req = new HTTPRequest (new Uri (GameManager.instance.settingsProxy.data.asset_url + "shared/achievement/" + thumUrl));
			req.Send ();
			yield return StartCoroutine (req);
			// An unfinished request, a missing response or an unsuccessful status logs a warning
			// and leaves the image unchanged.
			if (req.State != HTTPRequestStates.Finished || req.Response == null || req.Response.IsSuccess == false) {
				DebugUtil.LogJS ("loadImg could not load: " + req.Uri.AbsoluteUri, DebugTags.WARNING);
				req.Dispose ();
				yield break;
			}
			// The image may have been destroyed during the wait; Unity's null check skips it in
			// that case.
			if (img != null && req.Response.DataAsTexture2D != null) {
				// The sprite takes a fixed 260x320 region from the texture's bottom-left corner,
				// pivoted at bottom-left.
				img.sprite = Sprite.Create (req.Response.DataAsTexture2D, new Rect (0, 0, 260, 320), Vector2.zero);
			}
			req.Dispose ();
			yield break;
		}
	}
}

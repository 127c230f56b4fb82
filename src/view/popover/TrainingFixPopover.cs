/*
 * Popover offering to restore condition, health or morale for one player, or for every teammate
 * below 100 in that stat. Start reads type, player and isSingleFix, so they must be set before its
 * first frame. It picks icons and text, computes prices and hides buttons that do not apply. Each
 * button checks the requirement, logs a resource sink, sends the boost request and closes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using model.data.team;
using model;
using System.Linq;


namespace view.popover
{
	public class TrainingFixPopover : BasePopover
	{
		public Button 	fixBtn, closeBtn, fixAllBtn;
		public Text 	descTxt, fixTxt, fixAllTxt;
		public Image 	fixIconImg, fixAllIconImg;
		public Sprite 	tokenSpr, healthSpr, condSpr, moraleSpr;

		[HideInInspector]
		public PlayerBoostType type;
		[HideInInspector]
		public Player player;
		/// <summary>
		/// When set, the fix-all button is hidden even if teammates need the boost.
		/// </summary>
		[HideInInspector]
		public bool isSingleFix;


		private List<Player> _needyPlayers;
		private int _boostPrice;
		private string _boostName;
		private model.data.Requirement _oneFixRequire = new model.data.Requirement();
		private model.data.Requirement _allFixRequire = new model.data.Requirement();

		void Start()
		{

			_boostPrice = GameManager.instance.settingsProxy.data.price_for_player_boost;
			_boostName = Player.getBoostItemTypeName(type);

			switch (type)
			{
				case PlayerBoostType.Condition:
					descTxt.text = "CONDITION".Translate();
					fixIconImg.sprite = condSpr;
					fixAllIconImg.sprite = condSpr;
					// Needy players are teammates below 100 in the stat. The all-fix price is the
					// unit price times their count; for example, a price of 5 and four players
					// give 20.
					_needyPlayers = player.teamObj.playersObjs.Values.ToList().Where(p => p.condition < 100).ToList();
					_oneFixRequire.condition = _boostPrice;
					_allFixRequire.condition = _boostPrice * _needyPlayers.Count;

					// A player already at 100 gets no single-fix button.
					if (player.condition == 100)
					{
						fixBtn.gameObject.SetActive(false);
					}
					break;
				case PlayerBoostType.Health:
					descTxt.text = "HEALTH".Translate();
					fixIconImg.sprite = healthSpr;
					fixAllIconImg.sprite = healthSpr;
					_needyPlayers = player.teamObj.playersObjs.Values.ToList().Where(p => p.health < 100).ToList();
					_oneFixRequire.health = _boostPrice;
					_allFixRequire.health = _boostPrice * _needyPlayers.Count;
					if (player.health == 100)
					{
						fixBtn.gameObject.SetActive(false);
					}
					break;
				case PlayerBoostType.Morale:
					descTxt.text = "MORALE".Translate();
					fixIconImg.sprite = moraleSpr;
					fixAllIconImg.sprite = moraleSpr;
					_needyPlayers = player.teamObj.playersObjs.Values.ToList().Where(p => p.morale < 100).ToList();
					_oneFixRequire.morale = _boostPrice;
					_allFixRequire.morale = _boostPrice * _needyPlayers.Count;
					if (player.morale == 100)
					{
						fixBtn.gameObject.SetActive(false);
					}
					break;

			}
			fixTxt.text = _boostPrice.ToString();
			fixAllTxt.text = (_boostPrice * _needyPlayers.Count).ToString();
			if (isSingleFix || _needyPlayers.Count == 0)
			{
				fixAllBtn.gameObject.SetActive(false);
			}

			fixBtn.onClick.AddListener(
				() =>
				{
					// A failed requirement check returns early, leaving the popover open and
					// sending nothing.
					if (!ClubProxy.requirementControl(_oneFixRequire))
					{
						return;
					}


					GameAnalyticsSDK.GameAnalytics.NewResourceEvent(GameAnalyticsSDK.GAResourceFlowType.Sink, _boostName +"Boost", _boostPrice ,"Heal", _boostName);
			
					GameManager.instance.serverConnector.useBoostReq(new List<int>() { player.id }, type);
					this.close();
				}
			);

			fixAllBtn.onClick.AddListener(
				() =>
				{

					if (!ClubProxy.requirementControl(_allFixRequire))
					{
						return;
					}


					// Collects the id of every needy player, so the request and the logged amount
					// cover the same players.
					var playerIds = new List<int>();
					for (int i = 0; i < _needyPlayers.Count; i++)
					{
						playerIds.Add(_needyPlayers[i].id);
					}

					GameAnalyticsSDK.GameAnalytics.NewResourceEvent(GameAnalyticsSDK.GAResourceFlowType.Sink, _boostName + "Boost", _boostPrice * playerIds.Count, "Heal", _boostName);
		
					GameManager.instance.serverConnector.useBoostReq(playerIds, type);
					this.close();
				}
			);
			closeBtn.onClick.AddListener(
				() =>
				{
					close();
				}
			);

			// With neither button shown there is nothing to offer, so the popover closes at once.
			if (!fixAllBtn.isActiveAndEnabled && !fixBtn.isActiveAndEnabled)
			{
				close();
			}

		}
		void OnDestroy()
		{
			// Start added these listeners, so they are removed here.
			fixAllBtn.onClick.RemoveAllListeners();
			fixBtn.onClick.RemoveAllListeners();
			closeBtn.onClick.RemoveAllListeners();
		}


	}
}

/*
 * Hosts the tabbed player detail popup: a row of toggle tabs above a paging scroll view whose
 * pages are the overview, rewards, stats, contract, offer and auction pages. update fills the
 * header from the player. alignMenuByType then picks the visible tabs and pages from whether the
 * player is in the user's club, a club whose user is -1, or another user's club, and from transfer
 * and auction state. Visible tabs and pages sit in two parallel lists whose indices equal
 * page-view indices, and tab handlers and changeMenuByPage translate through them.
 */
using UnityEngine;
using UnityEngine.UI;
using view.common;
using model.data.team;
using System.Collections.Generic;

namespace view.popup.playerdetail {
    public class PlayerDetailPopupVP : MonoBehaviour, IViewPresenter {
        [HideInInspector]
        public bool isFollowing;
        [HideInInspector]
        public GameObject welcomePage;
        [HideInInspector]
        public Button closeBtn;
        [HideInInspector]
        public bool isScoutPlayer;
        public PlayerDetailOverviewPageVP overviewPage;
        public PlayerDetailStatsPageVP statPage;
        public PlayerDetailMakeOfferPageVP makeOfferPage;
        public PlayerDetailSeeOffersPageVP seeOffersPage;
        public PlayerDetailContractPageVP contractPage;
        public PlayerDetailAuctionPageVP auctionPage;
        public PlayerDetailRewardsPageVP rewardPage;
        public ScrollPaging pageView;
        public Toggle overviewBtn;
        public Toggle rewardBtn;
        public Toggle statsBtn;
        public Toggle contractBtn;
        public Toggle offersBtn;
        public Toggle auctionBtn;
        public ClubLogo teamLogo;
        public Image nationImg;
        public Text teamNameTxt;
        public Text playerNameTxt;
        public Text playerDevTxt;
        public Text seasonWageTxt;
        public Text marketValueTxt;
        public Button editBtn;
        public ClubJersey jersey;
        public PopupBack popupBack;
        public PlayerPositionIndicator positionIndicator;
        public OverallQualityStar overallStar;
        public Transform contractWarningPanel;
        public Image leftFootImg;
        public Image rightFootImg;
		private Player _player;
        /// <summary>
        /// _menuBtns fixes the tab order; _pages maps each tab to the page it opens.
        /// </summary>
        private List<Toggle> _menuBtns;
        private Dictionary<Toggle, GameObject> _pages;
        /// <summary>
        /// The visible subset of tabs and their pages, in the same order and rebuilt by
        /// alignMenuByType; an index in either list is a page index of pageView.
        /// </summary>
        private List<Toggle> _activeMenuBtns;
        private List<GameObject> _activePages;

        /// <summary>
        /// Copies the back panel's close button so closeBtn is available before init or update run.
        /// </summary>
        void Awake () {
            closeBtn = popupBack.closeBtn;
        }

        /// <summary>
        /// Sets up every page and joins the tabs and the contract warning to the page view. The
        /// page view itself is joined on the first update, once the visible tabs are known.
        /// </summary>
        public void init () {
            overviewPage.init();
            statPage.init();
            rewardPage.init();
            contractPage.init();
            makeOfferPage.init();
            seeOffersPage.init();
            auctionPage.init();
            overviewBtn.onValueChanged.AddListener(onOverviewBtnChanged);
            rewardBtn.onValueChanged.AddListener(onRewardBtnChanged);
            statsBtn.onValueChanged.AddListener(onStatsBtnChanged);
            contractBtn.onValueChanged.AddListener(onContractBtnChanged);
            offersBtn.onValueChanged.AddListener(onOffersBtnChanged);
            auctionBtn.onValueChanged.AddListener(onAuctionBtnChanged);
            contractWarningPanel.GetComponent<Button>().onClick.AddListener(onContractWarningClick);
        }

		void OnDestroy() {
			editBtn.onClick.RemoveAllListeners ();
            overviewBtn.onValueChanged.RemoveAllListeners();
            statsBtn.onValueChanged.RemoveAllListeners();
            contractBtn.onValueChanged.RemoveAllListeners();
            offersBtn.onValueChanged.RemoveAllListeners();
            auctionBtn.onValueChanged.RemoveAllListeners();
            contractWarningPanel.GetComponent<Button>().onClick.RemoveAllListeners();
        }

		public void update(Player player) {
            _player = player;
            // The warning appears for a player with under one contract year left whose club is the
            // user's current team's club; clicking it jumps to the contract tab.
            if (_player.contract_remaining < 1 && player.teamObj.club_id == GameManager.instance.teamProxy.myCurrentTeam.club_id) {
                contractWarningPanel.gameObject.SetActive(true);
            } else {
                contractWarningPanel.gameObject.SetActive(false);
            }
            // These controls are switched back on before the ownership branches below, so hiding
            // done for a previous player does not carry over.
            overviewPage.gotoTrainingBtn.gameObject.SetActive(true);
            overviewPage.followBtn.gameObject.SetActive(true);
            makeOfferPage.offerSlider.gameObject.SetActive(true);
            makeOfferPage.offerPanel.gameObject.SetActive(true);
            editBtn.gameObject.SetActive(true);
            teamLogo.show(player.teamObj.clubObj.kit);
            overallStar.show(_player.overall, _player.quality);
            // With no cached flag for the nationality, the previous sprite stays.
            if (CachedImages.flags.ContainsKey(player.nationality)) {
                nationImg.sprite = CachedImages.flags[player.nationality];
            }
            teamNameTxt.text = _player.teamObj.clubObj.name;
            jersey.show(player.teamObj.clubObj.kit, _player.number);
            // The user's own club uses layout 2 and hides the follow button. A club whose user is
            // -1 uses layout 0 and another user's club uses layout 1, both without the edit and
            // training buttons.
            if (_player.teamObj.club_id == GameManager.instance.clubProxy.myClub.id) {
                overviewPage.followBtn.gameObject.SetActive(false);
                alignMenuByType (2);
            } else {
                if (player.teamObj.clubObj.user == -1) {
                    editBtn.gameObject.SetActive(false);
                    overviewPage.gotoTrainingBtn.gameObject.SetActive(false);
                    alignMenuByType(0);
                    if (isScoutPlayer) {
                        makeOfferPage.offerSlider.gameObject.SetActive(false);
                        makeOfferPage.offerPanel.gameObject.SetActive(false);
                    }
                } else {
                    editBtn.gameObject.SetActive(false);
                    overviewPage.gotoTrainingBtn.gameObject.SetActive(false);
                    alignMenuByType (1);
                }
            }
            // The player counts as followed when its id appears in the transfer proxy's following
            // list, and the follow button label switches to match.
            if (GameManager.instance.transferProxy.transfer.following_players.FindIndex (delegate (int itemId) {
                return itemId == player.id;
            })>-1) {
                isFollowing = true;
                overviewPage.followBtn.GetComponentInChildren<Text>(true).text = "UNFOLLOW".Translate().ToUpper();
            } else {
                isFollowing = false;
                overviewPage.followBtn.GetComponentInChildren<Text>(true).text = "FOLLOW".Translate().ToUpper();
            }
            // Late and any peak value not listed here show the late-peak text.
            switch (_player.peak) {
                case (int)PlayerPeakTypeEnum.Young:
                    playerDevTxt.text = "PLAYER_PEAK_EARLY".Translate();
                    break;
                case (int)PlayerPeakTypeEnum.Middle:
                    playerDevTxt.text = "PLAYER_PEAK_MID".Translate();
                    break;
                case (int)PlayerPeakTypeEnum.Late:
                default:
                    playerDevTxt.text = "PLAYER_PEAK_LATE".Translate();
                    break;
            }            
            playerNameTxt.text = _player.name;
            jersey.numberTxt.text = _player.number.ToString();            
            seasonWageTxt.text = _player.wage.ToString().ToFormatedDigit();
            marketValueTxt.text = _player.value.ToString().ToFormatedDigit();
            // Both foot images are hidden first; a left or right foot shows one, and any other
            // value shows both.
            leftFootImg.gameObject.SetActive(false);
            rightFootImg.gameObject.SetActive(false);
            if (_player.foot == (int)PlayerPreferredFootEnum.Left) {
                leftFootImg.gameObject.SetActive(true);                
            } else if(_player.foot == (int)PlayerPreferredFootEnum.Right) {
                rightFootImg.gameObject.SetActive(true);
            } else {
                leftFootImg.gameObject.SetActive(true);
                rightFootImg.gameObject.SetActive(true);
            }
            positionIndicator.show(_player.positions);
            
            // The page view gets activated and receives its page-change callback only while still
            // inactive, so later updates keep the current page. This relies on alignMenuByType
            // having built _activePages in the branches above.
            if (!pageView.gameObject.activeInHierarchy) {
                pageView.gameObject.SetActive(true);
                pageView.onPageChanged = changeMenuByPage;
                if (welcomePage != null) {
                    pageView.changeCurrentPage(_activePages.IndexOf(welcomePage), true);
                } else {
                    pageView.changeCurrentPage(0, false);
                }
            }
		}

        /// <summary>
        /// Called by pageView on a page change: every visible tab becomes clickable again, then the
        /// tab at the page index is made non-interactable and switched on. If that tab is not
        /// active and enabled, the first visible tab is used instead. For example, with visible
        /// tabs overview, rewards, stats and auction, page 3 selects auction.
        /// </summary>
        private void changeMenuByPage (int page, int totalPage) {            
            for(int i=0;i<_activeMenuBtns.Count;i++) {
                _activeMenuBtns[i].interactable = true;
            }
            var currBtn = _activeMenuBtns[page];
            if(!currBtn.isActiveAndEnabled) {
                currBtn = _activeMenuBtns[0];
            }
            currBtn.interactable = false;
            // Setting isOn raises the tab's onValueChanged, whose handler moves pageView to the
            // same index; the check skips this when the tab is already on.
            if (!currBtn.isOn) {
                currBtn.isOn = true;
            }
        }

        private void alignMenuByType (int type) {
            int fixedWidth = 1370;
            _menuBtns = new List<Toggle>();
            _menuBtns.Add(overviewBtn);
            _menuBtns.Add(rewardBtn);
            _menuBtns.Add(statsBtn);
            _menuBtns.Add(contractBtn);
            _menuBtns.Add(offersBtn);
            _menuBtns.Add(auctionBtn);
            
            _pages = new Dictionary<Toggle, GameObject>();
            _pages.Add(overviewBtn, overviewPage.gameObject);
            _pages.Add(statsBtn, statPage.gameObject);
            _pages.Add(rewardBtn, rewardPage.gameObject);
            _pages.Add(contractBtn, contractPage.gameObject);
            _pages.Add(offersBtn, seeOffersPage.gameObject);
            _pages.Add(auctionBtn, auctionPage.gameObject);


            // All pages and tabs are switched on before filtering so those hidden for a previous
            // state of the player can come back.
            _menuBtns.ForEach(btn => btn.gameObject.SetActive(true));
            overviewPage.gameObject.SetActive(true);
            statPage.gameObject.SetActive(true);
            rewardPage.gameObject.SetActive(true);
            contractPage.gameObject.SetActive(true);
            seeOffersPage.gameObject.SetActive(true);
            auctionPage.gameObject.SetActive(true);
            makeOfferPage.gameObject.SetActive(true);

            // Types 0 and 1 act the same here: the contract tab goes and the offers tab is pointed
            // at the make-offer page. Type 2 keeps the see-offers page and drops the make-offer
            // page, and any other type changes nothing.
            switch (type) {
                case 0:
                    contractBtn.gameObject.SetActive(false);
                    seeOffersPage.gameObject.SetActive(false);
                    // Remove comes before Add because Dictionary.Add throws on an existing key.
                    _pages.Remove(offersBtn);
                    _pages.Add(offersBtn, makeOfferPage.gameObject);
                    break;
                case 1:
                    seeOffersPage.gameObject.SetActive(false);
                    contractBtn.gameObject.SetActive(false);
                    _pages.Remove(offersBtn);
                    _pages.Add(offersBtn, makeOfferPage.gameObject);
                    break;
                case 2:
                    makeOfferPage.gameObject.SetActive(false);                    
                    break;
            }
            // A player waiting for transfer keeps only the overview, rewards and stats tabs, and
            // the page view moves to the overview's index in _menuBtns. A positive auction end
            // time hides the offers tab and both offer pages; otherwise the auction tab is hidden.
            if (_player.waiting_for_transfer) {
                offersBtn.gameObject.SetActive(false);
                makeOfferPage.gameObject.SetActive(false);
                seeOffersPage.gameObject.SetActive(false);
                auctionBtn.gameObject.SetActive(false);
                contractBtn.gameObject.SetActive(false);
                pageView.changeCurrentPage(_menuBtns.IndexOf(overviewBtn), false);                
            } else if(_player.auction_end_time > 0) {
                offersBtn.gameObject.SetActive(false);
                makeOfferPage.gameObject.SetActive(false);
                seeOffersPage.gameObject.SetActive(false);                
            } else {
                auctionBtn.gameObject.SetActive(false);
            }
            _activeMenuBtns = new List<Toggle>();
            _activePages = new List<GameObject>();
            int totalPages = 0;
            GameObject currGO;
            // A tab counts as visible through isActiveAndEnabled, which also needs its parents
            // active. Each hidden tab's page is switched off and each visible tab's page switched
            // on, overriding the page states set above; unmapped pages keep the state set above.
            for (int i = 0; i < _menuBtns.Count; i++) {
                currGO = _pages[_menuBtns[i]].gameObject;
                if (!_menuBtns[i].isActiveAndEnabled) {
                    currGO.SetActive(false);
                } else {
                    totalPages++;
                    _activeMenuBtns.Add(_menuBtns[i]);
                    _activePages.Add(currGO);
                    currGO.SetActive(true);
                }
            }
            // The container width is the page count times fixedWidth, so 5 visible pages give 6850
            // by 962; calcPageCount runs after the resize.
            RectTransform containerRT = pageView.content.GetComponent<RectTransform>();
            containerRT.sizeDelta = new Vector2(totalPages * fixedWidth, 962);            
            pageView.calcPageCount();
        }

        private void onContractWarningClick () {            
            // The contract tab's index among visible pages, as the tab itself uses.
            pageView.changeCurrentPage(_activeMenuBtns.IndexOf(contractBtn), false);
        }

        /// <summary>
        /// Tab handlers ignore false, so a tab switching off does not move the page; IndexOf uses
        /// the visible-tab list, matching the page indices of pageView.
        /// </summary>
        private void onOverviewBtnChanged (bool value) {
            if (!value) {
                return;
            }
            pageView.changeCurrentPage(_activeMenuBtns.IndexOf(overviewBtn), false);
        }

        private void onRewardBtnChanged (bool value) {
            if (!value) {
                return;
            }
            pageView.changeCurrentPage(_activeMenuBtns.IndexOf(rewardBtn), false);
        }

        private void onStatsBtnChanged (bool value) {
            if (!value) {
                return;
            }
            pageView.changeCurrentPage(_activeMenuBtns.IndexOf(statsBtn), false);
        }

        private void onContractBtnChanged (bool value) {
            if (!value) {
                return;
            }
            pageView.changeCurrentPage(_activeMenuBtns.IndexOf(contractBtn), false);
        }
        private void onOffersBtnChanged (bool value) {
            if (!value) {
                return;
            }
            pageView.changeCurrentPage(_activeMenuBtns.IndexOf(offersBtn), false);
        }
        private void onAuctionBtnChanged (bool value) {
            if (!value) {
                return;
            }
            pageView.changeCurrentPage(_activeMenuBtns.IndexOf(auctionBtn), false);
        }
    }
}

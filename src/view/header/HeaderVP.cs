/*
 * Runs the persistent header bar: a sliding menu panel, left and right panel sets, a stat strip, a
 * tutorial button and popup, an inbox badge and a live-match bar. Each button click goes through
 * menuButtonClick, then showMenu, which tweens headerContent, then onMoveComplete, which passes
 * the clicked button to onMenuButtonClicked and then calls fnMoveComplete. changePanels keeps one
 * level of panel history, which showPreviousPanels restores when the menu closes. Awake records
 * the tween positions before anything moves. showMenu does not animate until init has run.
 * updateStats and inboxControl refresh the content from GameManager's proxies when called.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using model.data;
using model.data.inbox;
using Facebook.Unity;

namespace view.header
{
    public class HeaderVP : MonoBehaviour, IViewPresenter
    {
        /// <summary>
        /// Receives the button whose click started the finished menu move, or null when the move
        /// had no pending click.
        /// </summary>
        public delegate void MenuButtonClickDelegate(Button btn);
        public MenuButtonClickDelegate onMenuButtonClicked;

        public GameObject headerMenu;
        public GameObject headerContent;
        public RectTransform liveMatchBar;

        public Transform leftTitlePanel;
        public Transform leftSavePanel;
        public Transform leftClosePanel;
        public Transform rightStatPanel;
        public Transform rightLoginPanel;
        public Transform leftGoBackPanel;
        public Transform leftDropDownPanel;

        public Button menuBtn;
        public Button overviewBtn;
        public Button squadBtn;
        public Button matchBtn;
        public Button leagueBtn;
        public Button groundBtn;
        public Button trainingBtn;
        public Button cupBtn;
        public Button champBtn;
        public Button staffBtn;
        public Button gotoMatchBtn;
        public Button hideMatchBarBtn;
        public Button standardTeamBtn;
        public Button u21TeamBtn;
        public Button transferBtn;
        public Button clubBtn;
        public Button financeBtn;
        public Button fixtureBtn;

        public Button closeMenuBtn;
        public Button loginBtn;
        public Button settingsBtn;
        public Button goBackBtn;

        public Button tokenBtn;
        public Button moneyBtn;
        public Button healthBtn;
        public Button moraleBtn;
        public Button condionBtn;

        public Button saveBtn;
        public Button cancelBtn;

        public Button prevScreenBtn;
        public Button nextScreenBtn;

        public Button offlineStatBtn;
        public Button inboxBtn;

        public Text tutorStepsAt;
        public Text tutorSpeech;
        public Button tutorBtn;
        public Button tutorPopup;
        public Button tutorContinue;
        public Sprite tutorOn;
        public Sprite tutorOff;
        public GameObject tutorPopupItemPrefab;
        public GameObject tutorPopupContainer;

        public view.common.PageIndicator pageIndicator;

        public Image onlineStatImg;
        public Image syncStatImg;

        public Image groundBtnStadImg;
        public common.ClubJersey[] squadJerseys = new common.ClubJersey[3];

        public Button dropdownTitleBtn;
        public Text dropdownTitleTxt;

        public Sprite inboxAlert;
        public Sprite inboxDefault;

        public Sprite menuItemSelectedSpr;
        public Sprite menuItemNormalSpr;

        public Transform backLocker;
        public Transform frontLocker;

        public Text titleTxt;
        public Text inboxMessageCountTxt;

        public view.notification.NotificationVP notifcationBar;
        public view.common.ClubLogo overviewBtnLogo;
        public view.common.ClubLogo clubBtnLogo;

        public Text clubNameTxt;
        public Text matchBtnScoreTxt;
        public Text fixtureBtnDateTxt;
        public Text scoreTxt;

        /// <summary>
        /// Set only through scrollArrowsEnable and scrollArrowsDisable; it lets showMenu hide the
        /// arrows temporarily without losing whether they are wanted.
        /// </summary>
        bool scrollArrowsEnabled;
        public ScrollArrows scrollArrows;

        [HideInInspector]
        public HeaderLeftPanelTypes prevLeftPanel;
        [HideInInspector]
        public HeaderLeftPanelTypes currentLeftPanel;
        [HideInInspector]
        public HeaderRightPanelTypes prevRightPanel;
        [HideInInspector]
        public HeaderRightPanelTypes currentRightPanel;

        /// <summary>
        /// Starts true even though Awake parks the content off screen, so the first showMenu(true)
        /// returns early and only a showMenu(false) after init actually moves the panel.
        /// </summary>
        bool _isMenuShown = true;
        public bool isMenuShown { get { return _isMenuShown; } }
        /// <summary>
        /// Pending button to dispatch once the close tween finishes; onMoveComplete clears it after
        /// each dispatch.
        /// </summary>
        Button _clickedBtn;
        /// <summary>
        /// Set by init; until then showMenu returns early without tweening, but still calls
        /// fnMoveComplete.
        /// </summary>
        bool _isInitialized;
        bool _isLiveMatchShown;

        float _startPosY;
        /// <summary>
        /// Vertical travel between the open position (_startPosY) and the closed position
        /// (_startPosY + _menuHeight).
        /// </summary>
        float _menuHeight;
        /// <summary>
        /// Despite the name, this is the bar's x position as laid out in the scene, which
        /// showLiveMatchBar uses as the hidden position.
        /// </summary>
        float _liveMatchBarOpenPos;
        Button _selectedMenuButton;

        /// <summary>
        /// Multicast callback run after every showMenu call, whether it tweened or returned early;
        /// showMenuWithScroll adds to it with +=.
        /// </summary>
        public System.Action fnMoveComplete;

        void Awake()
        {
            // Keeps the header alive across scene loads, so the positions captured below stay
            // valid for the whole session.
            DontDestroyOnLoad(gameObject);

            _liveMatchBarOpenPos = liveMatchBar.localPosition.x;
            // Subtracts 130 units, presumably the part of the header that stays visible; for a
            // 530-unit content rect, _menuHeight is 400.
            _menuHeight = headerContent.GetComponent<RectTransform>().rect.height - 130f;
            _startPosY = headerContent.transform.localPosition.y;
            // Parks the content at twice the travel above the start; with _startPosY 0 and
            // _menuHeight 400 it sits at 800, beyond the closed position of 400.
            headerContent.transform.localPosition = new Vector3(headerContent.transform.localPosition.x, _startPosY + _menuHeight * 2f, 0f);

        }


        public void init()
        {
            changePanels(HeaderLeftPanelTypes.leftClosePanel, HeaderRightPanelTypes.rightStatPanel);
            _isInitialized = true;
        }

        /// <summary>
        /// cur is zero-based while the arrows count from 1, so cur 0 shows position 1, and a click
        /// on arrow position 2 calls fn(1).
        /// </summary>
        public void scrollArrowsEnable(int cur, int max, System.Action<int> fn) {
            scrollArrows.gameObject.SetActive(scrollArrowsEnabled = true);
            scrollArrows.setDirectionOnly(true, cur + 1, 3);
            scrollArrows.onNaviBtnClicked = (hori, at) => fn(at - 1);
        }

        public void scrollArrowsDisable() {
            scrollArrows.removeArrows();
            scrollArrows.gameObject.SetActive(scrollArrowsEnabled = false);
        }

        /// <summary>
        /// The arrows appear only when they are both enabled and requested; showMenu passes !show,
        /// so they are hidden while the menu is open.
        /// </summary>
        public void scrollArrowsShowIfEnabled(bool yes) {
            scrollArrows.gameObject.SetActive(scrollArrowsEnabled ? yes : false);
        }

        void Start()
        {
            setSelectedMenuBtn(overviewBtn);
            setCurrTeamBtn(standardTeamBtn);
            prevScreenBtn.onClick.AddListener(delegate { menuButtonClick(prevScreenBtn); });
            nextScreenBtn.onClick.AddListener(delegate { menuButtonClick(nextScreenBtn); });
            overviewBtn.onClick.AddListener(delegate { menuButtonClick(overviewBtn); });
            squadBtn.onClick.AddListener(delegate { menuButtonClick(squadBtn); });
            matchBtn.onClick.AddListener(delegate { menuButtonClick(matchBtn); });
            leagueBtn.onClick.AddListener(delegate { menuButtonClick(leagueBtn); });
            groundBtn.onClick.AddListener(delegate { menuButtonClick(groundBtn); });
            trainingBtn.onClick.AddListener(delegate { menuButtonClick(trainingBtn); });
            saveBtn.onClick.AddListener(delegate { menuButtonClick(saveBtn); });
            cancelBtn.onClick.AddListener(delegate { menuButtonClick(cancelBtn); });
            offlineStatBtn.onClick.AddListener(delegate { menuButtonClick(offlineStatBtn); });
            cupBtn.onClick.AddListener(delegate { menuButtonClick(cupBtn); });
            champBtn.onClick.AddListener(delegate { menuButtonClick(champBtn); });
            gotoMatchBtn.onClick.AddListener(delegate { menuButtonClick(gotoMatchBtn); });
            standardTeamBtn.onClick.AddListener(delegate { menuButtonClick(standardTeamBtn); });
            u21TeamBtn.onClick.AddListener(delegate { menuButtonClick(u21TeamBtn); });
            staffBtn.onClick.AddListener(delegate { menuButtonClick(staffBtn); });
            transferBtn.onClick.AddListener(delegate { menuButtonClick(transferBtn); });
            clubBtn.onClick.AddListener(delegate { menuButtonClick(clubBtn); });
            financeBtn.onClick.AddListener(delegate { menuButtonClick(financeBtn); });
            fixtureBtn.onClick.AddListener(delegate { menuButtonClick(fixtureBtn); });
            loginBtn.onClick.AddListener(delegate { menuButtonClick(loginBtn); });
            goBackBtn.onClick.AddListener(delegate { menuButtonClick(goBackBtn); });
            settingsBtn.onClick.AddListener(delegate { menuButtonClick(settingsBtn); });

            closeMenuBtn.onClick.AddListener(delegate { showMenu(false, true); });
            menuBtn.onClick.AddListener(delegate { showMenu(!_isMenuShown, true); });
            hideMatchBarBtn.onClick.AddListener(delegate { showLiveMatchBar(!_isLiveMatchShown); });

            tokenBtn.onClick.AddListener(delegate { menuButtonClick(tokenBtn); });
            moneyBtn.onClick.AddListener(delegate { menuButtonClick(moneyBtn); });
            healthBtn.onClick.AddListener(delegate { menuButtonClick(healthBtn); });
            moraleBtn.onClick.AddListener(delegate { menuButtonClick(moraleBtn); });
            condionBtn.onClick.AddListener(delegate { menuButtonClick(condionBtn); });
            inboxBtn.onClick.AddListener(delegate { menuButtonClick(inboxBtn); });

            // The back locker is a full-area button active only while the menu is open, so tapping
            // outside the menu closes it.
            backLocker.GetComponent<Button>().onClick.AddListener(delegate { showMenu(false, true); });

            // Shows the day of the month above the short month name, for example 7 on the first
            // line and the month on the second.
            fixtureBtnDateTxt.text = (System.DateTime.Today.Day) + "\n" + System.DateTime.Now.ToShortMonthName();

            // Replaces the close-panel layout that init sets with the title layout, which also
            // makes the init layout the previous panel pair.
            changePanels(HeaderLeftPanelTypes.leftTitlePanel, HeaderRightPanelTypes.rightStatPanel);

            tutorBtn.onClick.AddListener(() => tutorShowPopup(true));
            tutorContinue.onClick.AddListener(() => tutorLaunch());
            tutorPopup.onClick.AddListener(() => tutorShowPopup(false));
            // The count follows the steps that apply, which the game state decides.
            GameManager.instance.viewManager.onViewChanged += (next, prev) => { if (GameManager.instance.gameStateReady) tutorNotify(); };

            // Sets the inbox badge once at start; later updates depend on callers invoking
            // inboxControl again.
            inboxControl();
        }

        /// <summary>
        /// Rebuilds the step list each time it opens, so the rows always reflect the current Tutor
        /// progress.
        /// </summary>
        void tutorShowPopup(bool yes = true) {
            // Shown first: the rows' text and icon are looked up among active objects.
            tutorPopup.gameObject.SetActive(yes);

            if (yes) {
                var steps = Tutor.gatherTutorialStepInfo();
                var count = steps.Count;
                var idxStep = Tutor.prefsIdxStep;
                // Clears the rows from the previous opening so they do not pile up.
                meow.destroyChildren(tutorPopupContainer);
                for (int i = 0; i < count; i++) {
                    var row = Instantiate(tutorPopupItemPrefab);
                    row.transform.SetParent(tutorPopupContainer.transform, false);
                    var step = row.GetComponentInChildren<Text>();
                    var icon = row.GetComponentInChildren<Image>();
                    step.text = string.Format("{0}. {1}", 1 + i, steps[i]);
                    // Steps at or after the stored index are not done yet: they lose their icon
                    // and fade to 40% alpha. With idxStep 2, rows 1 and 2 stay full and rows 3 and
                    // later are faded.
                    if (idxStep <= i) {
                        icon.gameObject.SetActive(false);
                        var c = step.color;
                        c.a = .4f;
                        step.color = c;
                    }
                    meow.note(string.Format("tutor pop item {0} {1}", steps[i], i > idxStep));
                }
            }

            meow.note(string.Format("tutor popup {0}", yes));
        }
        /// <summary>
        /// Closes the popup before launching, so it does not stay over the tutorial.
        /// </summary>
        void tutorLaunch() {
            tutorPopup.gameObject.SetActive(false);
            Tutor.launchTutor();
        }
        /// <summary>
        /// max 0 means the step count is gathered here; a caller that already knows it can pass it
        /// in. With 8 steps and idxStep 3, the badge reads 5.
        /// </summary>
        public void tutorNotify(int max = 0) {
            var tutorBtnImg = tutorBtn.GetComponent<Image>();
            if (Tutor.isNotPresented) {
                var idxStep = Tutor.prefsIdxStep;
                if (max == 0) {
                    max = Tutor.gatherTutorialStepInfo().Count;
                }
                var remain = max - idxStep;
                tutorStepsAt.text = "" + remain;
                tutorBtnImg.sprite = tutorOn;
            }
            else {
                // Once Tutor reports that the tutorial is presented, the button and the counter
                // are hidden rather than just greyed.
                tutorBtn.gameObject.SetActive(false);
                tutorStepsAt.gameObject.SetActive(false);
                tutorBtnImg.sprite = tutorOff;
            }
        }
        public void showMenu(bool show, bool changingPanels = true)
        {
            scrollArrowsShowIfEnabled(!show);

            // Nothing animates when the state is unchanged or before init, but waiting callers
            // still get fnMoveComplete so their flow continues. onMenuButtonClicked is not called
            // on this path.
            if (_isMenuShown == show || !_isInitialized)
            {
                if (fnMoveComplete != null)
                {
                    fnMoveComplete();
                }

                return;
            }

            _isMenuShown = show;

            float moveToY;

            if (_isMenuShown)
            {
                moveToY = _startPosY;

                // Opening shows the close panel with stats. Because changePanels records history,
                // the panels in place before opening become the previous pair that closing
                // restores.
                if (changingPanels)
                {
                    changePanels(HeaderLeftPanelTypes.leftClosePanel, HeaderRightPanelTypes.rightStatPanel);
                }

            }
            else
            {
                moveToY = _startPosY + _menuHeight;

                if (changingPanels)
                {
                    showPreviousPanels();
                }

                // Blocks input on the header while the close tween runs; onMoveComplete turns it
                // off.
                frontLocker.gameObject.SetActive(true);
            }

            backLocker.gameObject.SetActive(_isMenuShown);

            // Both directions take 0.2 s, and onMoveComplete runs when the tween ends, so the
            // button dispatch waits for the menu to finish sliding away.
            headerContent.transform.DOLocalMoveY(moveToY, 0.2f).OnComplete(onMoveComplete);

        }

        /// <summary>
        /// Opens the menu and scrolls it horizontally so the group holding btn is visible (0 is the
        /// left end, 1 the right end); any button not listed leaves the scroll at 0.
        /// </summary>
        public void showMenuWithScroll(Button btn, System.Action fn)
        {
            fnMoveComplete += fn;

            showMenu(true);

            float horNormPosition = 0f;
            if (btn == overviewBtn)
            {
                horNormPosition = 0f;
            }
            else if (btn == squadBtn)
            {
                horNormPosition = 0f;
            }
            else if (btn == trainingBtn)
            {
                horNormPosition = 0.2f;
            }
            else if (btn == fixtureBtn)
            {
                horNormPosition = 0.2f;
            }
            else if (btn == leagueBtn)
            {
                horNormPosition = 0.3f;
            }
            else if (btn == cupBtn)
            {
                horNormPosition = 0.3f;
            }
            else if (btn == champBtn)
            {
                horNormPosition = 0.3f;
            }
            else if (btn == matchBtn)
            {
                horNormPosition = 0.6f;
            }
            else if (btn == groundBtn)
            {
                horNormPosition = 0.6f;
            }
            else if (btn == transferBtn)
            {
                horNormPosition = 0.6f;
            }
            else if (btn == financeBtn)
            {
                horNormPosition = 1f;
            }
            else if (btn == clubBtn)
            {
                horNormPosition = 1f;
            }
            else if (btn == staffBtn)
            {
                horNormPosition = 1f;
            }

            ScrollRect scrollRect = headerMenu.GetComponent<ScrollRect>();
            scrollRect.horizontalNormalizedPosition = horNormPosition;
        }

        /// <summary>
        /// Called at the end of each tween and directly by menuButtonClick when the menu is already
        /// closed; it forwards _clickedBtn, which is null for moves with no pending click.
        /// </summary>
        void onMoveComplete()
        {
            frontLocker.gameObject.SetActive(false);

            onMenuButtonClicked(_clickedBtn);
            _clickedBtn = null;

            if (fnMoveComplete != null)
            {
                fnMoveComplete();
            }
        }

        /// <summary>
        /// A click on the selected button only closes the menu, with no pending button, so the
        /// listener receives null if a tween runs. Any other button is stored and dispatched after
        /// the close tween, or at once if the menu is already closed. This method does not change
        /// the selection; setSelectedMenuBtn does.
        /// </summary>
        void menuButtonClick(Button btn)
        {
            if (_selectedMenuButton == btn)
            {
                showMenu(false);
                return;
            }

            _clickedBtn = btn;
            if (_isMenuShown)
            {
                showMenu(false, true);
            }
            else
            {
                onMoveComplete();

            }
        }

        public void changePanels(HeaderLeftPanelTypes left, HeaderRightPanelTypes right)
        {

            // Hides every panel first so that exactly the requested set stays visible whatever was
            // shown before.
            leftClosePanel.gameObject.SetActive(false);
            leftSavePanel.gameObject.SetActive(false);
            leftTitlePanel.gameObject.SetActive(false);
            leftGoBackPanel.gameObject.SetActive(false);

            rightLoginPanel.gameObject.SetActive(false);
            rightStatPanel.gameObject.SetActive(false);

            leftDropDownPanel.gameObject.SetActive(false);

            switch (left)
            {
                case HeaderLeftPanelTypes.leftClosePanel:
                    leftClosePanel.gameObject.SetActive(true);
                    break;
                case HeaderLeftPanelTypes.leftSavePanel:
                    leftSavePanel.gameObject.SetActive(true);
                    break;
                case HeaderLeftPanelTypes.leftTitlePanel:
                    leftTitlePanel.gameObject.SetActive(true);
                    break;
                case HeaderLeftPanelTypes.leftGoBackPanel:
                    leftGoBackPanel.gameObject.SetActive(true);
                    break;
                case HeaderLeftPanelTypes.leftDropDownPanel:
                    leftDropDownPanel.gameObject.SetActive(true);
                    // The dropdown panel is drawn alongside the title panel, so both are turned
                    // on.
                    leftTitlePanel.gameObject.SetActive(true);

                    break;
                default:
                    break;
            }

            // Only the stat panel has a case; any other right value, including the login type,
            // leaves the right side empty.
            switch (right)
            {
                case HeaderRightPanelTypes.rightStatPanel:
                    rightStatPanel.gameObject.SetActive(true);
                    break;
                default:
                    break;
            }

            // History changes only when the pair differs, so repeating the same call keeps the
            // older previous pair. From (title, stat), calling (close, stat) sets previous to
            // (title, stat).
            if (currentLeftPanel != left || currentRightPanel != right)
            {
                prevLeftPanel = currentLeftPanel;
                prevRightPanel = currentRightPanel;

                currentLeftPanel = left;
                currentRightPanel = right;
            }

        }

        /// <summary>
        /// Goes through changePanels, so current and previous swap; calling it twice in a row
        /// returns to the starting pair.
        /// </summary>
        public void showPreviousPanels()
        {
            changePanels(prevLeftPanel, prevRightPanel);
        }

        /// <summary>
        /// Restores the old selection to white text and the normal sprite, then marks the new one
        /// with black text and the selected sprite; selected must not be null.
        /// </summary>
        public void setSelectedMenuBtn(Button selected)
        {
            Color menuTextColor;
            if (_selectedMenuButton != null)
            {
                ColorUtility.TryParseHtmlString("#FFFFFF", out menuTextColor);
                _selectedMenuButton.GetComponent<Image>().sprite = menuItemNormalSpr;
                _selectedMenuButton.GetComponentInChildren<Text>().color = menuTextColor;
            }

            ColorUtility.TryParseHtmlString("#000000", out menuTextColor);
            _selectedMenuButton = selected;
            _selectedMenuButton.GetComponentInChildren<Text>().color = menuTextColor;
            _selectedMenuButton.GetComponent<Image>().sprite = menuItemSelectedSpr;
        }

        /// <summary>
        /// Resets both team buttons to white and clickable, then tints the chosen one amber and
        /// disables it so the current team cannot be clicked again.
        /// </summary>
        public void setCurrTeamBtn(Button selected)
        {
            Color color;
            ColorUtility.TryParseHtmlString("#FFFFFF", out color);
            standardTeamBtn.GetComponentInChildren<Text>().color = color;
            u21TeamBtn.GetComponentInChildren<Text>().color = color;
            standardTeamBtn.GetComponentInChildren<Image>().color = color;
            u21TeamBtn.GetComponentInChildren<Image>().color = color;
            standardTeamBtn.interactable = true;
            u21TeamBtn.interactable = true;

            ColorUtility.TryParseHtmlString("#FFBC2CFF", out color);
            selected.GetComponentInChildren<Text>().color = color;
            selected.GetComponentInChildren<Image>().color = color;
            selected.interactable = false;
        }

        public void updateStats()
        {
            // Reads every value from the current club at call time; nothing refreshes these texts
            // automatically.
            model.data.Club club = GameManager.instance.clubProxy.myClub;

            tokenBtn.GetComponentInChildren<Text>().text = club.token.ToString().ToFormatedDigit();
            moneyBtn.GetComponentInChildren<Text>().text = club.money.ToString().ToFormatedDigit();
            healthBtn.GetComponentInChildren<Text>().text = club.health.ToString().ToFormatedDigit();
            moraleBtn.GetComponentInChildren<Text>().text = club.morale.ToString().ToFormatedDigit();
            condionBtn.GetComponentInChildren<Text>().text = club.condition.ToString().ToFormatedDigit();

            standardTeamBtn.GetComponentInChildren<Text>().text = "A Team";
            u21TeamBtn.GetComponentInChildren<Text>().text = "U21 Team";

            overviewBtnLogo.show(GameManager.instance.clubProxy.myClub.kit);
            clubBtnLogo.show(GameManager.instance.clubProxy.myClub.kit);
            squadJerseys[0].show(GameManager.instance.clubProxy.myClub.kit, 10); //default number 10
            squadJerseys[1].show(GameManager.instance.clubProxy.myClub.kit, 10);
            squadJerseys[2].show(GameManager.instance.clubProxy.myClub.kit, 10);

            clubNameTxt.text = GameManager.instance.clubProxy.myClub.name;

            SocialManager socialManager = GameManager.instance.socialManager;

            Color loginColor;
            // The user counts as logged in through either the Google flag or an active Facebook
            // session; both cases set the button's text and colour.
            if (GameManager.instance.userProxy.myUser.google_auth 
                || socialManager.facebookConnector.isLoggedIn())
            {
                ColorUtility.TryParseHtmlString("#232833FF", out loginColor);
                loginBtn.transform.Find("Text").GetComponent<Text>().text = "LOGGED_IN".Translate();
            }
            else
            {
                ColorUtility.TryParseHtmlString("#3EA149FF", out loginColor);
                loginBtn.transform.Find("Text").GetComponent<Text>().text = "LOGIN".Translate();
            }
            
            loginBtn.GetComponent<Image>().color = loginColor;
            // The stadium thumbnail loads in a coroutine, so groundBtnStadImg may update after
            // this method returns.
            StartCoroutine(UIHelper.instance.loadStadThumb(GameManager.instance.groundProxy.getDataById(GameManager.instance.clubProxy.myClub.stadium_id), groundBtnStadImg));
        }

        public void showLiveMatchBar(bool show)
        {
            _isLiveMatchShown = show;

            float moveToX;

            if (_isLiveMatchShown)
            {
                // Shown means 600 units to the right of the position captured in Awake, which is
                // the hidden position; both moves take 0.4 s.
                moveToX = _liveMatchBarOpenPos + 600f;
            }
            else
            {
                moveToX = _liveMatchBarOpenPos;
            }

            liveMatchBar.transform.DOLocalMoveX(moveToX, 0.4f);
        }

        public void inboxControl()
        {
            int count = 0;
            // Counts by enumerating getNewMessages, so the result is the number of new messages it
            // yields.
            foreach(MessageData msg in GameManager.instance.inboxProxy.getNewMessages())
            {
                count++;
            }
            var img = inboxBtn.GetComponent<Image>();
            // With no new messages the count text is blanked and the default sprite is shown; with
            // one or more, the number and the alert sprite are shown.
            if (count>0)
            {
                inboxMessageCountTxt.text = count.ToString();
                img.sprite = inboxAlert;
            }
            else
            {
                inboxMessageCountTxt.text = string.Empty;
                img.sprite = inboxDefault;
            }
        }
    }

}

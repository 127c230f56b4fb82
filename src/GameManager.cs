using UnityEngine;
using SimpleJSON;
using model;

/// <summary>
/// The MonoBehaviour the player starts: it holds the stores, settings, connectors and managers,
/// runs every coroutine of the non-MonoBehaviour controllers, and handles the server's replies on
/// the main thread. The start shows the loading screen and logs in; the first game state opens the
/// Overview.
/// </summary>
public class GameManager : MonoBehaviour
{
	public static GameManager instance;

	//CLASS PROPERTIES
	public UserProxy userProxy;
	public ClubProxy clubProxy;
	public TeamProxy teamProxy;
	public PlayerProxy playerProxy;
	public StaffProxy staffProxy;
	public GroundProxy groundProxy;
	public LeagueProxy leagueProxy;
	public FixtureProxy fixtureProxy;
	public StandingProxy standingProxy;
	public SettingsProxy settingsProxy;
	public SponsorProxy sponsorProxy;
	public StoreProxy storeProxy;
	public ThemeProxy themeProxy;
	public TrainingProxy trainingProxy;
	public TransferProxy transferProxy;
	public InboxProxy inboxProxy;
	public AchivementProxy achivementProxy;
	public MatchProxy matchProxy;

	public Config config;
	public UserSettings userSettings;
	public SocialManager socialManager;
	public FacebookConnector facebook;
	public ServerConnector serverConnector;
	public PopupManager popupManager;
	public ViewManager viewManager;

	/// <summary>
	/// Set once the first game state (the login reply) has been applied.
	/// </summary>
	public bool gameStateReady;


	//UNITY EVENTS

	void Awake ()
	{
		instance = this;
		DontDestroyOnLoad (gameObject);

		DebugUtil.init ();
		config = new Config ();

		// Single-record stores need init, or they hand out a fresh record on every read.
		userProxy = new UserProxy ();
		userProxy.init ();
		clubProxy = new ClubProxy ();
		clubProxy.init ();
		teamProxy = new TeamProxy ();
		playerProxy = new PlayerProxy ();
		staffProxy = new StaffProxy ();
		groundProxy = new GroundProxy ();
		leagueProxy = new LeagueProxy ();
		fixtureProxy = new FixtureProxy ();
		standingProxy = new StandingProxy ();
		settingsProxy = new SettingsProxy ();
		settingsProxy.init ();
		sponsorProxy = new SponsorProxy ();
		storeProxy = new StoreProxy ();
		themeProxy = new ThemeProxy ();
		trainingProxy = new TrainingProxy ();
		transferProxy = new TransferProxy ();
		transferProxy.init ();
		inboxProxy = new InboxProxy ();
		achivementProxy = new AchivementProxy ();
		matchProxy = new MatchProxy ();
		matchProxy.init ();

		userSettings = new UserSettings ();
		userSettings.init ();

		DebugUtil.LogJS ("GameManager language: " + LocalizationManager.instance.currentLocal.title, DebugTags.CHECK_POINT);
		CachedImages.loadImages ();

		socialManager = new SocialManager ();
		socialManager.init ();
		facebook = socialManager.facebookConnector;

		serverConnector = new ServerConnector ();
		popupManager = new PopupManager ();

		// The header subscribes to viewManager during init, so it is assigned first.
		viewManager = new ViewManager ();
		viewManager.init ();

		new GameObject ("MessengerHelper").AddComponent<MessengerHelper> ();

		Messenger.AddListener<JSONClass> (server.ServerRequests.LOGIN, onGameState);
	}

	void Start ()
	{
		viewManager.changeView (ViewType.Loading);
		serverConnector.loginReq ();
	}

	void Update ()
	{
		serverConnector.processQueue ();
	}


	//CALLBACKS

	private void onGameState (JSONClass data)
	{
		if (gameStateReady) {
			return;
		}
		gameStateReady = true;
		// The language follows the user's choice that the server keeps (change_lang sends the culture code).
		LocalizationData lang = System.Array.Find (LocalizationManager.instance.localizationList, l => l.cultureCode == userProxy.myUser.lang_code);
		if (lang != null && lang != LocalizationManager.instance.currentLocal) {
			LocalizationManager.instance.currentLocal = lang;
		}
		viewManager.changeView (ViewType.Overview);
	}
}

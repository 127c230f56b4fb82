/*
 * Keeps one WebSocket to the server and turns every request into a message. Socket threads only
 * add closures to _queue, which processQueue drains each frame. State that the host and screens
 * read is changed only inside those closures or on the main thread: _connecting, the connection
 * flags and _pendingReplies. connect queues a step that marks the socket connected and then sends
 * the login. After that, each reply or push updates every proxy and is broadcast under its command
 * name. Failures (offline, socket closed, server error) are broadcast under EventRequestFailed
 * with "cmd" and "error".
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using SimpleJSON;
using model.data.team;
using server;

/// <summary>
/// The game's link to its server: one WebSocket to the config's server URL. A request is one text
/// message {"cmd": NAME, "data": {...}}; a reply or push is {"cmd": NAME, "data": {...}} (with "error"
/// when a request failed). Socket callbacks run on other threads, so they only queue work;
/// GameManager.Update calls processQueue, which handles it on the main thread.
/// </summary>
public class ServerConnector
{
	/// <summary>
	/// The first flag tells whether the socket is open; the second tells whether a LOGIN or
	/// GET_GAME_STATE reply has been applied since then.
	/// </summary>
	public delegate void ConnStatChangedDelegate(bool isSocketConnected, bool isSynced);

	/// <summary>
	/// The Messenger event name for failed requests; its data always carries "cmd" and "error".
	/// </summary>
	public const string EventRequestFailed = "eventrequestfailed";

	//CLASS PROPERTIES
	public event ConnStatChangedDelegate onConnStatChanged;

	public bool isSocketConnected { get; private set; }
	public bool isSynced { get; private set; }
	/// <summary>
	/// True only after a LOGIN or GET_GAME_STATE reply, as connecting alone sets synced to false.
	/// </summary>
	public bool isOnline { get { return isSocketConnected && isSynced; } }

	/// <summary>
	/// True while a connect is running, a sent request has no reply yet or received work waits for
	/// the main thread (the host steps frames until it is false).
	/// </summary>
	public bool isWaitingForReplies { get { return _connecting || _pendingReplies.Count > 0 || !_queue.IsEmpty; } }

	/// <summary>
	/// The latest socket made by connect. Older sockets are told apart from it, so their late close
	/// is ignored.
	/// </summary>
	private ClientWebSocket _socket;
	/// <summary>
	/// Set on the main thread before ConnectAsync and cleared only in a queued step. While it is
	/// set, loginReq starts no second connect.
	/// </summary>
	private bool _connecting;
	/// <summary>
	/// The tail of all sends so far; each new send is chained after it.
	/// </summary>
	private Task _sendChain = Task.CompletedTask;
	private readonly object _sendLock = new object();
	/// <summary>
	/// Filled from socket threads and drained on the main thread.
	/// </summary>
	private readonly ConcurrentQueue<Action> _queue = new ConcurrentQueue<Action>();
	/// <summary>
	/// One entry per sent request not yet answered, duplicates included. A reply removes one entry
	/// with its name, so after two GET_PLAYER_DETAILS requests and one reply, one entry is still
	/// waiting.
	/// </summary>
	private readonly List<string> _pendingReplies = new List<string>();


	//PUBLIC METHODS

	public ServerConnector ()
	{
	}

	/// <summary>
	/// Runs the queued socket work (replies, pushes, connection changes) on the main thread.
	/// </summary>
	public void processQueue() {
		Action work;
		// Work queued while the loop runs is also handled in this call, because the loop stops
		// only when the queue is empty.
		while (_queue.TryDequeue (out work)) {
			try {
				work ();
			} catch (Exception e) {
				// A failing item is logged, and the items after it still run.
				Debug.LogException (e);
			}
		}
	}

	/// <summary>
	/// Connects first when the socket is down (asynchronously), then sends the login.
	/// </summary>
	public void loginReq() {
		if (isSocketConnected) {
			sendLogin ();
		} else if (!_connecting) {
			// A call made while a connect is running does nothing. The connect's own queued step
			// sends the login.
			connect ();
		}
	}

	public void syncTutorData() {
		JSONClass data = new JSONClass ();
		// 0 when the tutorial has not been presented, 1 otherwise.
		data ["tutor_presented"].AsInt = Tutor.isNotPresented ? 0 : 1;
		data ["tutor_step"].AsInt = Tutor.prefsIdxStep;
		send (ServerRequests.SYNC, data);
	}

	public void upgradeBuildingReq(string type) { send (ServerRequests.UPGRADE_BUILDING, obj ("type", type)); }
	public void quickCompleteReq(int orderId) { send (ServerRequests.QUICK_COMPLETE, obj ("order_id", orderId)); }
	public void upgradeStaffReq(string type) { send (ServerRequests.UPGRADE_STAFF, obj ("type", type)); }

	public void saveFormationReq(List<Formation> formations, Strategy strategy, bool isLive, List<int> penaltyTakers, List<int> freekickTakers, List<int> cornerTakers) {
		JSONClass data = new JSONClass ();
		JSONArray formationArr = new JSONArray ();
		foreach (Formation formation in formations) {
			// Each formation is serialized on its own, so the server gets an array in list order.
			formationArr.Add (SimpleJSONSerializer.serialize (formation));
		}
		data ["formation"] = formationArr;
		data ["strategy"] = SimpleJSONSerializer.serialize (strategy);
		data ["is_live"].AsBool = isLive;
		data ["takers_penalty"] = ints (penaltyTakers);
		data ["takers_freekick"] = ints (freekickTakers);
		data ["takers_corner"] = ints (cornerTakers);
		send (ServerRequests.SAVE_FORMATION, data);
	}

	public void startMatchReq() { send (ServerRequests.START_MATCH, new JSONClass ()); }

	public void changeChallenge(bool challenge) {
		JSONClass data = new JSONClass ();
		data ["challenge"].AsBool = challenge;
		send (ServerRequests.CHANGE_CHALLENGE, data);
	}

	public void friendlyMatchReq(int clubId, int minutes) {
		JSONClass data = obj ("club_id", clubId);
		data ["minutes"].AsInt = minutes;
		send (ServerRequests.FRIENDLY_MATCH, data);
	}

	public void useBoostReq(List<int> playerIds, PlayerBoostType type) {
		JSONClass data = new JSONClass ();
		data ["player_ids"] = ints (playerIds);
		data ["type"].AsInt = (int)type;
		send (ServerRequests.USE_BOOST, data);
	}

	public void applyTraining(List<int> playerIds, int trainingId, int level) {
		JSONClass data = obj ("training_id", trainingId);
		data ["player_ids"] = ints (playerIds);
		data ["level"].AsInt = level;
		send (ServerRequests.APPLY_TRAINING, data);
	}

	public void specialTrainingReq(int playerId, int specialType, bool isGoal, int score) {
		JSONClass data = obj ("player_id", playerId);
		data ["special_type"].AsInt = specialType;
		data ["is_goal"].AsBool = isGoal;
		data ["score"].AsInt = score;
		send (ServerRequests.SPECIAL_TRAINING, data);
	}

	public void changePlayerInfoReq(int playerId, string name, int number, string nationality) {
		JSONClass data = obj ("player_id", playerId);
		data ["name"] = name;
		data ["number"].AsInt = number;
		data ["nationality"] = nationality;
		send (ServerRequests.CHANGE_PLAYER_INFO, data);
	}

	public void changeClubInfoReq(string managerName, string clubName, string stadium, string nationality) {
		JSONClass data = obj ("manager_name", managerName);
		data ["name"] = clubName;
		data ["stadium"] = stadium;
		data ["nationality"] = nationality;
		send (ServerRequests.CHANGE_CLUB_INFO, data);
	}

	public void saveClubKitReq(ClubKit kit) {
		JSONClass data = new JSONClass ();
		data ["kit"] = SimpleJSONSerializer.serialize (kit);
		send (ServerRequests.SAVE_CLUB_KIT, data);
	}

	public void getPlayerDetailsReq(int playerId) { send (ServerRequests.GET_PLAYER_DETAILS, obj ("player_id", playerId)); }
	public void getTeamDetailsReq(int teamId) { send (ServerRequests.GET_TEAM_DETAILS, obj ("team_id", teamId)); }
	public void getMatchHistoryReq(int matchId) { send (ServerRequests.GET_MATCH_HISTORY, obj ("match_id", matchId)); }
	public void getTransferListsReq() { send (ServerRequests.GET_TRANSFER_LISTS, new JSONClass ()); }
	public void getFacebookFriends() { send (ServerRequests.GET_FACEBOOK_FRIENDS, new JSONClass ()); }
	public void logoutGoogle() { send (ServerRequests.LOGOUT_GOOGLE, new JSONClass ()); }

	public void followPlayerReq(int playerId, bool follow) {
		JSONClass data = obj ("player_id", playerId);
		data ["follow"].AsBool = follow;
		send (ServerRequests.FOLLOW_PLAYER, data);
	}

	public void extendContractReq(int playerId) { send (ServerRequests.EXTEND_CONTRACT, obj ("player_id", playerId)); }
	public void sendToAuctionReq(int playerId) { send (ServerRequests.SEND_TO_AUCTION, obj ("player_id", playerId)); }
	public void sellToAgentReq(int playerId) { send (ServerRequests.SELL_TO_AGENT, obj ("player_id", playerId)); }
	public void bidToAuctionReq(int playerId) { send (ServerRequests.BID_TO_AUCTION, obj ("player_id", playerId)); }

	public void makeOfferReq(int playerId, int money) {
		JSONClass data = obj ("player_id", playerId);
		data ["money"].AsInt = money;
		send (ServerRequests.MAKE_OFFER, data);
	}

	public void acceptOfferReq(int offerId) { send (ServerRequests.ACCEPT_OFFER, obj ("offer_id", offerId)); }
	public void deleteOfferReq(int offerId) { send (ServerRequests.DELETE_OFFER, obj ("offer_id", offerId)); }
	public void signForSponsorship(int sponsorshipId) { send (ServerRequests.SIGN_FOR_SPONSORSHIP, obj ("sponsorship_id", sponsorshipId)); }
	public void buyStoreItem(int storeItemId) { send (ServerRequests.BUY_STORE_ITEM, obj ("store_item_id", storeItemId)); }

	public void validateTransaction(string receipt, string crossStoreId) {
		JSONClass data = obj ("receipt", receipt);
		data ["cross_store_id"] = crossStoreId;
		send (ServerRequests.VALIDATE_TRANSACTION, data);
	}

	public void loginGoogle(string googleId, string token, string googleName) {
		JSONClass data = obj ("google_id", googleId);
		data ["token"] = token;
		data ["google_name"] = googleName;
		send (ServerRequests.LOGIN_GOOGLE, data);
	}

	public void loginFacebook(string token) { send (ServerRequests.LOGIN_FACEBOOK, obj ("token", token)); }

	public void loginEmail(string mail, string password) { send (ServerRequests.LOGIN_EMAIL, mailData (mail, password)); }
	public void registerEmail(string mail, string password) { send (ServerRequests.REGISTER_EMAIL, mailData (mail, password)); }
	public void resetEmailPassword(string mail) { send (ServerRequests.RESET_EMAIL_PASSWORD, obj ("email", mail)); }
	public void chooseAccount(int user) { send (ServerRequests.CHOOSE_ACCOUNT, obj ("user", user)); }
	public void changeLangReq(string langCode) { send (ServerRequests.CHANGE_LANG, obj ("lang_code", langCode)); }

	public void userReportReq(int teamId, string issue) {
		JSONClass data = obj ("team_id", teamId);
		data ["issue"] = issue;
		send (ServerRequests.USER_REPORT, data);
	}


	//CONNECTION

	private void connect() {
		_connecting = true;
		// Read at every connect, so it is the config file's URL or the GAME_SERVER_URL override.
		string url = GameManager.instance.config.current.serverUrl;
		ClientWebSocket socket = new ClientWebSocket ();
		_socket = socket;

		// The continuation runs off the main thread, so it only queues main-thread work.
		socket.ConnectAsync (new Uri (url), CancellationToken.None).ContinueWith (task => {
			if (task.IsFaulted || task.IsCanceled) {
				DebugUtil.LogJS ("ServerConnector connect failed: " + url, DebugTags.WARNING);
				_queue.Enqueue (() => {
					_connecting = false;
					// Neither flag is set, and no login is sent.
					setStatus (false, false);
				});
				return;
			}
			_queue.Enqueue (() => {
				_connecting = false;
				setStatus (true, false);
				sendLogin ();
			});
			// The receive loop starts only after the connected step is queued. That step therefore
			// runs before any message from this socket.
			receiveLoop (socket);
		});
	}

	private async void receiveLoop(ClientWebSocket socket) {
		// Frames are collected in message up to EndOfMessage, so replies longer than 64 KB are
		// joined. UTF-8 text is decoded only once the message is whole, so a character split
		// across frames still decodes.
		byte[] buffer = new byte[64 * 1024];
		List<byte> message = new List<byte> ();
		try {
			while (socket.State == WebSocketState.Open) {
				WebSocketReceiveResult result = await socket.ReceiveAsync (new ArraySegment<byte> (buffer), CancellationToken.None);
				if (result.MessageType == WebSocketMessageType.Close) {
					break;
				}
				message.AddRange (new ArraySegment<byte> (buffer, 0, result.Count));
				if (result.EndOfMessage) {
					string text = Encoding.UTF8.GetString (message.ToArray ());
					message.Clear ();
					_queue.Enqueue (() => onMessage (text));
				}
			}
		} catch (Exception) {
			// A broken socket ends the loop like a close.
		}
		// Queued however the loop ended: a close frame, a state other than Open, or an exception.
		_queue.Enqueue (() => onSocketClosed (socket));
	}

	private void onSocketClosed(ClientWebSocket socket) {
		if (socket != _socket) {
			return;
		}
		DebugUtil.LogJS ("ServerConnector socket closed", DebugTags.SERVER);
		// The list is copied before it is cleared. Each unanswered request, duplicates included,
		// then gets one "socket closed" failure, after the status already shows offline.
		List<string> unanswered = new List<string> (_pendingReplies);
		_pendingReplies.Clear ();
		setStatus (false, false);
		foreach (string cmd in unanswered) {
			Messenger.Broadcast<JSONClass> (EventRequestFailed, failure (cmd, "socket closed"));
		}
	}

	private void setStatus(bool socketConnected, bool synced) {
		isSocketConnected = socketConnected;
		isSynced = synced;
		// Listeners are told on every call, even when neither flag changed.
		if (onConnStatChanged != null) {
			onConnStatChanged (isSocketConnected, isSynced);
		}
	}


	//MESSAGES

	private void sendLogin() {
		JSONClass data = new JSONClass ();
		data ["device_id"] = SystemInfo.deviceUniqueIdentifier;
		data ["device"] = DebugUtil.getDeviceInfo ();
		send (ServerRequests.LOGIN, data);
	}

	/// <summary>
	/// A request while the socket is down fails at once (handled on the next frame).
	/// </summary>
	private void send(string cmd, JSONClass data) {
		// The request is not added to _pendingReplies. Its failure is queued, so the caller
		// returns before any listener runs.
		if (!isSocketConnected || _socket == null || _socket.State != WebSocketState.Open) {
			_queue.Enqueue (() => Messenger.Broadcast<JSONClass> (EventRequestFailed, failure (cmd, "offline")));
			return;
		}

		JSONClass message = new JSONClass ();
		message ["cmd"] = cmd;
		message ["data"] = data;
		byte[] bytes = Encoding.UTF8.GetBytes (message.ToString ());
		DebugUtil.LogJS ("ServerConnector send " + cmd, DebugTags.SERVER);

		// Added before the bytes leave, so isWaitingForReplies is true from here until the reply
		// is handled.
		_pendingReplies.Add (cmd);
		// The local copy keeps this send on the socket that was current when it was queued.
		ClientWebSocket socket = _socket;
		// Sends go one after the other, as a WebSocket takes one send at a time.
		lock (_sendLock) {
			// ContinueWith runs even after an earlier send faulted, and Unwrap makes the chain
			// wait for this SendAsync to finish.
			_sendChain = _sendChain.ContinueWith (_ => socket.SendAsync (new ArraySegment<byte> (bytes), WebSocketMessageType.Text, true, CancellationToken.None)).Unwrap ();
		}
	}

	/// <summary>
	/// Every proxy takes its key first; then match event groups, the login state and the broadcast
	/// under the message's name.
	/// </summary>
	private void onMessage(string text) {
		JSONClass message = JSONNode.Parse (text).AsObject;
		string cmd = message ["cmd"];
		// When "data" gives no object, an empty one is used, so the proxies and listeners always
		// get an object.
		JSONClass data = message ["data"].AsObject ?? new JSONClass ();
		// For a push that was never requested, Remove finds nothing and the list is unchanged.
		_pendingReplies.Remove (cmd);

		DebugUtil.LogJS ("ServerConnector received " + cmd, DebugTags.SERVER);

		// On an error, no proxy is updated and nothing is broadcast under the command's name.
		// Listeners get the reply's data with "cmd" and "error" added.
		if (message ["error"] != null) {
			DebugUtil.LogJS ("ServerConnector " + cmd + " failed: " + message ["error"], DebugTags.WARNING);
			data ["cmd"] = cmd;
			data ["error"] = message ["error"];
			Messenger.Broadcast<JSONClass> (EventRequestFailed, data);
			return;
		}

		// The order lets each proxy's listeners find what they read (my club needs the user,
		// the header the ground, the match the teams and clubs).
		GameManager gm = GameManager.instance;
		gm.userProxy.update (data);
		gm.settingsProxy.update (data);
		gm.groundProxy.update (data);
		gm.staffProxy.update (data);
		gm.leagueProxy.update (data);
		gm.fixtureProxy.update (data);
		gm.standingProxy.update (data);
		gm.playerProxy.update (data);
		gm.teamProxy.update (data);
		gm.clubProxy.update (data);
		gm.sponsorProxy.update (data);
		gm.storeProxy.update (data);
		gm.themeProxy.update (data);
		gm.trainingProxy.update (data);
		gm.transferProxy.update (data);
		gm.inboxProxy.update (data);
		gm.achivementProxy.update (data);
		gm.matchProxy.update (data);

		if (cmd == ServerRequests.NEW_MATCH_EVENT_GROUP) {
			// Runs after matchProxy.update, so the group is added to the updated match state.
			gm.matchProxy.addNewMatchEventGroup (data);
		}

		// A link to an account that already exists: the player keeps one of the two ("user_id" is the other's).
		if (cmd == ServerRequests.ACCOUNT_CONFLICT) {
			controller.popup.ChooseAccountPopupVC chooseAccount = new controller.popup.ChooseAccountPopupVC ();
			gm.popupManager.show (chooseAccount, true);
			// The popup is shown first, then filled with the club of the other account's user.
			chooseAccount.updateView (gm.clubProxy.getClubByUserId (data ["user_id"].AsInt));
		}

		if (cmd == ServerRequests.LOGIN || cmd == ServerRequests.GET_GAME_STATE) {
			// Set before the broadcast, so the LOGIN listener in GameManager already sees isOnline
			// true.
			setStatus (true, true);
		}

		// Last, so listeners read proxies and status that this message has already updated.
		Messenger.Broadcast<JSONClass> (cmd, data);
	}


	//HELPERS

	private static JSONClass failure(string cmd, string reason) {
		// The same shape as a server error's data, so failure listeners handle both alike.
		JSONClass data = new JSONClass ();
		data ["cmd"] = cmd;
		data ["error"] = reason;
		return data;
	}

	private static JSONClass obj(string key, string value) {
		JSONClass data = new JSONClass ();
		data [key] = value;
		return data;
	}

	private static JSONClass obj(string key, int value) {
		JSONClass data = new JSONClass ();
		data [key].AsInt = value;
		return data;
	}

	private static JSONClass mailData(string mail, string password) {
		JSONClass data = obj ("email", mail);
		data ["password"] = password;
		return data;
	}

	private static JSONArray ints(List<int> values) {
		// An empty list gives an empty array.
		JSONArray array = new JSONArray ();
		foreach (int value in values) {
			array.Add (new JSONData (value));
		}
		return array;
	}
}

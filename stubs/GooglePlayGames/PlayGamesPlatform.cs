// Stand-in for the Google Play Games plugin (namespace GooglePlayGames): PlayGamesPlatform, the social platform
// that Activate() makes UnityEngine.Social.Active, with DebugLogEnabled and SignOut. This machine has no Google
// account, so its local user is not signed in and Authenticate(cb) answers cb(false) - unless a test puts an
// account on the "device" through the one test hook, signInForTest.
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
	public class PlayGamesPlatform : ISocialPlatform
	{
		//CLASS PROPERTIES
		private static PlayGamesPlatform _instance;
		private static string _accountId;        // the device's Google account (null: none)
		private static string _accountName;

		private readonly PlayGamesLocalUser _localUser = new PlayGamesLocalUser();


		//PUBLIC METHODS

		/// <summary>When true, sign-in steps are written to the log.</summary>
		public static bool DebugLogEnabled { get; set; }

		/// <summary>Makes the Play Games platform the active one (Social.Active) and returns it.</summary>
		public static PlayGamesPlatform Activate()
		{
			if (_instance == null)
				_instance = new PlayGamesPlatform();
			Social.Active = _instance;
			log("activated");
			return _instance;
		}

		public ILocalUser localUser
		{
			get { return _localUser; }
		}

		public void SignOut()
		{
			_localUser.signedIn = false;
			log("signed out");
		}

		/// <summary>
		/// TEST HOOK (not part of the plugin; nothing in the game or the example may call it): puts a Google account
		/// with this id and name on the device and signs it in, so Authenticate answers true with it. A null id
		/// removes the account and signs out.
		/// </summary>
		public static void signInForTest(string id, string userName)
		{
			_accountId = id;
			_accountName = id == null ? null : userName;
			if (_instance != null)
				_instance._localUser.signedIn = id != null;
		}


		//HELPERS

		private static void log(string message)
		{
			if (DebugLogEnabled)
				Debug.Log("PlayGamesPlatform: " + message);
		}

		/// <summary>The player on this device: signed in only when the device has an account.</summary>
		private sealed class PlayGamesLocalUser : ILocalUser
		{
			internal bool signedIn;

			public void Authenticate(Action<bool> callback)
			{
				signedIn = _accountId != null;
				log(signedIn ? "authenticated " + _accountId : "authentication failed: no Google account on this device");
				if (callback != null)
					callback(signedIn);
			}

			public bool authenticated
			{
				get { return signedIn && _accountId != null; }
			}

			public string userName
			{
				get { return authenticated ? _accountName ?? string.Empty : string.Empty; }
			}

			public string id
			{
				get { return authenticated ? _accountId : string.Empty; }
			}

			public Texture2D image
			{
				get { return null; }
			}
		}
	}
}

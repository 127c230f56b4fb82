using System;
using UnityEngine;
using SimpleJSON;
using cmd;

namespace cmd {
	/// <summary>
	/// Static helpers that build JSON in the shape the data stores parse, then push it straight
	/// into the stores on GameManager.instance.
	/// </summary>
	public class CreateMockData {
		public CreateMockData () {
		}

		/// <summary>
		/// To make Team0 in match0
		/// </summary>
		public static void forMatchProxy () {
			JSONClass obj = new JSONClass ();
			// A match id of -1 keeps this mock match apart from any real match id.
			obj ["match_id"].AsInt = -1;
			obj ["home"] = createTeam ();
			obj ["visitor"] = createTeam ();
			obj ["home_players"] = createPlayers ();
			obj ["visitor_players"] = createPlayers ();

			GameManager.instance.matchProxy.update (obj);
		}

		/// <summary>
		/// To make User0
		/// </summary>
		public static void forUserProxy () {
			JSONClass obj = new JSONClass ();
			obj ["id"].AsInt = 0;
			obj ["username"] = "Mock User";
			obj ["coins"].AsInt = 1232;

			// The log below reads the name back from the store after update, confirming the object
			// was parsed.
			GameManager.instance.userProxy.update (obj);

			DebugUtil.LogJS ("username:: " + GameManager.instance.userProxy.myUser.username, DebugTags.CHECK_POINT);
		}

		/// <summary>
		/// To make Team for TeamProxy
		/// </summary>
		public static void forTeamProxy () {
			JSONArray obj = new JSONArray ();
			obj.Add (createTeam ());
			GameManager.instance.teamProxy.update (obj);
		}

		/// <summary>
		/// To make mock team object
		/// </summary>
		/// <returns>JSONClass</returns>
		public static JSONClass createTeam () {
			JSONClass obj = new JSONClass ();
			JSONArray formation = new JSONArray ();

			// Eleven slots with playerId 0 to 10, all placed at (0, 0).
			for (int i = 0; i < 11; i++) {
				JSONClass slot = new JSONClass ();
				slot ["playerId"].AsInt = i; 
				slot ["x"].AsInt = 0; 
				slot ["y"].AsInt = 0;

				formation.Add (slot);
			}

			// The upper bound of the int Range is exclusive, so ids run 0 to 999998. An id of 4211
			// gives the name "Mock Team 4211".
			obj ["id"].AsInt = UnityEngine.Random.Range (0, 999999);
			obj ["name"] = "Mock Team " + obj ["id"].AsInt;  
			obj ["user"].AsInt = 0;
			obj ["type"] = "standard";
			obj ["formation"] = formation;

			return obj;
		}

		/// <summary>
		/// To make mock players object
		/// </summary>
		/// <returns>JSONClass</returns>
		public static JSONArray createPlayers () {
			JSONArray obj = new JSONArray ();

			// Twenty players, each id drawn on its own, so two players can draw the same id.
			for (int i = 0; i < 20; i++) {
				JSONClass player = new JSONClass ();
				player ["id"].AsInt = UnityEngine.Random.Range (0, 999999);
				player ["name"] = "name " + player ["id"].AsInt;
				obj.Add (player);
			}
			return obj;
		}

		/// <summary>
		/// To make club0 in ClubProxy
		/// </summary>
		public static void forClubProxy () {
			JSONArray obj = new JSONArray ();
			JSONClass club = new JSONClass ();
			JSONClass ground = new JSONClass ();

			ground ["0"].AsInt = 0;

			club ["id"].AsInt = 0;
			club ["name"] = "Mock Club";
			club ["user"].AsInt = 0;
			// SimpleJSON creates the missing "ground" node as an array on this Add. The club then
			// holds one ground entry {"0": 0}.
			club ["ground"].Add (ground);

			obj.Add (club);

			GameManager.instance.clubProxy.update (obj);
		}

		/// <summary>
		/// To make building in mySever.user.club.ground
		/// </summary>
		public static void forGroundProxy () {
			JSONArray obj = new JSONArray ();

			// Two carpark buildings, with ids and levels 0 and 1.
			for (int i = 0; i < 2; i++) {
				JSONClass building = new JSONClass ();
				building ["id"].AsInt = i;
				building ["type"] = "carpark";
				building ["level"].AsInt = i;
				building ["asset"] = "PitchLevel0";
				building ["upgrade_needs_time"].AsInt = 5;
				JSONClass requireHash = new JSONClass();
				requireHash ["coin"].AsInt = 5;
				requireHash ["cash"].AsInt = 10;
				building ["require"] = requireHash;
				// require and quick_require point at the same node, so editing one edits both.
				building ["quick_require"] = requireHash;
				obj.Add ("building", building);
			}
			GameManager.instance.groundProxy.update (obj);
		}

		public static void forThemeProxy () {
			
		}

		/// <summary>
		/// To make mock fixtures
		/// </summary>
		public static void forFixtureProxy () {
			JSONArray obj = new JSONArray ();
			for (int i = 0; i < 5; i++) {
				JSONClass fixture = new JSONClass ();
				fixture ["id"].AsInt = i;
				obj.Add ("fixtures", fixture);
			}
			GameManager.instance.themeProxy.update (obj);
		}
	}
}

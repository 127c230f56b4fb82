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
			obj ["match_state"] ["match_id"].AsInt = -1;
			obj ["teams"].Add (createTeam ());
			obj ["teams"].Add (createTeam ());
			obj ["match_state"] ["home"].AsInt = obj ["teams"] [0] ["id"].AsInt;
			obj ["match_state"] ["visitor"].AsInt = obj ["teams"] [1] ["id"].AsInt;
			obj ["home_players"] = createPlayers ();
			obj ["visitor_players"] = createPlayers ();

			GameManager.instance.teamProxy.update (obj);
			GameManager.instance.matchProxy.update (obj);
		}

		/// <summary>
		/// To make User0
		/// </summary>
		public static void forUserProxy () {
			JSONClass obj = new JSONClass ();
			obj ["user"] ["id"].AsInt = 0;
			obj ["user"] ["username"] = "Mock User";

			// The log below reads the name back from the store after update, confirming the object
			// was parsed.
			GameManager.instance.userProxy.update (obj);

			DebugUtil.LogJS ("username:: " + GameManager.instance.userProxy.myUser.username, DebugTags.CHECK_POINT);
		}

		/// <summary>
		/// To make Team for TeamProxy
		/// </summary>
		public static void forTeamProxy () {
			JSONClass obj = new JSONClass ();
			obj ["teams"].Add (createTeam ());
			GameManager.instance.teamProxy.update (obj);
		}

		/// <summary>
		/// To make mock team object
		/// </summary>
		/// <returns>JSONClass</returns>
		public static JSONClass createTeam () {
			JSONClass obj = new JSONClass ();
			JSONArray formation = new JSONArray ();

			// Eleven slots with player_id 0 to 10, all placed at (0, 0).
			for (int i = 0; i < 11; i++) {
				JSONClass slot = new JSONClass ();
				slot ["player_id"].AsInt = i; 
				slot ["x"].AsInt = 0; 
				slot ["y"].AsInt = 0;

				formation.Add (slot);
			}

			// The upper bound of the int Range is exclusive, so ids run 0 to 999998. An id of 4211
			// gives the name "Mock Team 4211".
			obj ["id"].AsInt = UnityEngine.Random.Range (0, 999999);
			obj ["name"] = "Mock Team " + obj ["id"].AsInt;  
			obj ["club_id"].AsInt = 0;
			obj ["type"] = "standard";
			obj ["formation"] = formation;

			return obj;
		}

		/// <summary>
		/// To make mock players object
		/// </summary>
		/// <returns>JSONClass</returns>
		public static JSONArray createPlayers () {
			JSONArray players = new JSONArray ();

			// Twenty players, each id drawn on its own, so two players can draw the same id.
			for (int i = 0; i < 20; i++) {
				JSONClass player = new JSONClass ();
				player ["id"].AsInt = UnityEngine.Random.Range (0, 999999);
				player ["name"] = "name " + player ["id"].AsInt;
				players.Add (player);
			}
			return players;
		}

		/// <summary>
		/// To make club0 in ClubProxy
		/// </summary>
		public static void forClubProxy () {
			JSONClass obj = new JSONClass ();
			JSONClass club = new JSONClass ();
			JSONClass ground = new JSONClass ();

			ground ["0"] ["id"].AsInt = 0;

			club ["id"].AsInt = 0;
			club ["name"] = "Mock Club";
			club ["user"].AsInt = 0;
			club ["token"].AsInt = 1232;
			// The header draws the club logo and jerseys from the kit, which needs three colours.
			club ["kit"] ["home_colors"].Add ("#FFFFFF");
			club ["kit"] ["home_colors"].Add ("#000000");
			club ["kit"] ["home_colors"].Add ("#FFFFFF");
			// The club holds building 0 (forGroundProxy) under the order {"id": 0}.
			club ["ground"] = ground;

			obj ["clubs"].Add (club);

			GameManager.instance.clubProxy.update (obj);
		}

		/// <summary>
		/// To make building in mySever.user.club.ground
		/// </summary>
		public static void forGroundProxy () {
			JSONClass obj = new JSONClass ();

			// Two carpark buildings, with ids and levels 0 and 1.
			for (int i = 0; i < 2; i++) {
				JSONClass building = new JSONClass ();
				building ["id"].AsInt = i;
				building ["type"] = "carpark";
				building ["level"].AsInt = i;
				building ["asset_name"] = "PitchLevel0";
				building ["upgrade_needs_time"].AsInt = 5;
				JSONClass requireHash = new JSONClass();
				requireHash ["token"].AsInt = 5;
				requireHash ["money"].AsInt = 10;
				building ["require"] = requireHash;
				// require and quick_require point at the same node, so editing one edits both.
				building ["quick_require"] = requireHash;
				obj ["ground"].Add (building);
			}
			GameManager.instance.groundProxy.update (obj);
		}

		public static void forThemeProxy () {
			
		}

		/// <summary>
		/// To make mock fixtures
		/// </summary>
		public static void forFixtureProxy () {
			JSONClass obj = new JSONClass ();
			for (int i = 0; i < 5; i++) {
				JSONClass fixture = new JSONClass ();
				fixture ["id"].AsInt = i;
				obj ["fixtures"].Add (fixture);
			}
			GameManager.instance.fixtureProxy.update (obj);
		}
	}
}

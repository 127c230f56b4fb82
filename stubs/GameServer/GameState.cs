// Stand-in for the game's server: the game state. It is loaded from the data file (gamestate.json)
// and kept as JSON records under the proxy keys the game reads (user, clubs, teams, players, ...).
// The file's conventions, applied at load: a string "now", "now+N" or "now-N" is a time (epoch
// seconds); "_defaults" fills missing fields of every record of a key; keys starting with "_" are
// the server's own and never sent; missing attributes, fixture line-ups and played matches' histories
// are made from the data that is there.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class Server
	{
		private static readonly string[] ProxyKeys = {
			"user", "clubs", "teams", "players", "staff", "ground", "leagues", "fixtures", "standings", "settings",
			"sponsorships", "store", "training", "transfer", "messages", "achievements", "theme", "match_state"
		};

		private static readonly string[] Abilities = { "attack", "speed", "dribbling", "shoot", "defense", "pass", "physical", "set", "gk" };

		// attribute prefix -> ability it is made from
		private static readonly string[][] AttributeNames = {
			new[] { "attack", "attack_prowess", "attack_teamwork", "attack_vision" },
			new[] { "defense", "defense_aggression", "defense_marking", "defense_prowess", "defense_slide_tackle", "defense_stand_tackle", "defense_teamwork" },
			new[] { "dribbling", "dribbling_agility", "dribbling_balance", "dribbling_ball_controll" },
			new[] { "gk", "gk_coverage", "gk_handling", "gk_kicking", "gk_punching", "gk_reflexes", "gk_throwing" },
			new[] { "pass", "pass_cross", "pass_long", "pass_short" },
			new[] { "physical", "physical_heading", "physical_jumping", "physical_stamina", "physical_strength" },
			new[] { "set", "set_corners", "set_freekick_taking", "set_penalty_taking" },
			new[] { "shoot", "shoot_curve", "shoot_finishing", "shoot_long_shots", "shoot_power" },
			new[] { "speed", "speed_acceleration", "speed_sprint" },
		};

		private JsonObject _state;
		private JsonObject _types;
		private int _nextId = 100000;

		private static int now()
		{
			return (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		}

		//LOAD

		private void load(string json)
		{
			_state = (JsonObject)JsonNode.Parse(json);
			_types = _state["_types"] as JsonObject ?? new JsonObject();

			JsonObject defaults = _state["_defaults"] as JsonObject;
			if (defaults != null)
				foreach (KeyValuePair<string, JsonNode> d in defaults)
					foreach (JsonObject record in arr(d.Key))
						foreach (KeyValuePair<string, JsonNode> field in (JsonObject)d.Value)
							if (!record.ContainsKey(field.Key))
								record[field.Key] = field.Value.DeepClone();

			resolveTimes(_state, now());

			foreach (JsonObject player in arr("players"))
				if (player["attributes"] == null) player["attributes"] = attributesFrom(player);
			foreach (JsonObject team in arr("teams"))
				if (team["attributes"] == null) team["attributes"] = attributesFrom(team);
			foreach (JsonObject fixture in arr("fixtures"))
			{
				fillLineups(fixture);
				if (I(fixture, "status") == 2 && fixture["match_history"] == null)
					fixture["match_history"] = playedMatch(fixture, I(fixture, "score_home"), I(fixture, "score_visitor"));
			}
		}

		/// <summary>Replaces, in place, every "now", "now+N", "now-N" string with the epoch time.</summary>
		private static void resolveTimes(JsonNode node, int time)
		{
			if (node is JsonObject o)
			{
				foreach (string key in keysOf(o))
				{
					int t;
					if (timeValue(o[key], time, out t)) o[key] = t;
					else resolveTimes(o[key], time);
				}
			}
			else if (node is JsonArray a)
			{
				for (int i = 0; i < a.Count; i++)
				{
					int t;
					if (timeValue(a[i], time, out t)) a[i] = t;
					else resolveTimes(a[i], time);
				}
			}
		}

		private static bool timeValue(JsonNode node, int time, out int result)
		{
			result = 0;
			string s;
			if (!(node is JsonValue v) || !v.TryGetValue(out s) || !s.StartsWith("now")) return false;
			int offset = 0;
			if (s != "now" && !int.TryParse(s.Substring(3), NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out offset))
				return false;
			result = time + offset;
			return true;
		}

		private static List<string> keysOf(JsonObject o)
		{
			List<string> keys = new List<string>();
			foreach (KeyValuePair<string, JsonNode> p in o) keys.Add(p.Key);
			return keys;
		}

		/// <summary>The AttributesData of a player or team: each sub-attribute takes its ability's value.</summary>
		private static JsonObject attributesFrom(JsonObject record)
		{
			JsonObject attributes = new JsonObject();
			foreach (string[] group in AttributeNames)
			{
				int value = record[group[0]] != null ? I(record, group[0]) : I(record, "defense");
				for (int i = 1; i < group.Length; i++)
				{
					attributes[group[i]] = value;
					attributes[group[i] + "_xp"] = 0;
				}
			}
			return attributes;
		}

		/// <summary>A fixture without line-ups, strategies or takers gets its teams' ones.</summary>
		private void fillLineups(JsonObject fixture)
		{
			foreach (string side in new[] { "home", "visitor" })
			{
				JsonObject team = find("teams", I(fixture, side));
				if (team == null) continue;
				if (fixture[side + "_formation"] == null) fixture[side + "_formation"] = team["formation"].DeepClone();
				if (fixture[side + "_strategy"] == null) fixture[side + "_strategy"] = team["strategy"].DeepClone();
				foreach (string t in new[] { "penalty", "freekick", "corner" })
					if (fixture[side + "_takers_" + t] == null) fixture[side + "_takers_" + t] = team["takers_" + t].DeepClone();
			}
			if (fixture["cards"] == null) fixture["cards"] = new JsonObject();
		}

		//ACCESS

		private JsonArray arr(string key)
		{
			JsonArray a = _state[key] as JsonArray;
			if (a == null)
			{
				a = new JsonArray();
				_state[key] = a;
			}
			return a;
		}

		private JsonObject find(string key, int id)
		{
			foreach (JsonObject record in arr(key))
				if (I(record, "id") == id) return record;
			return null;
		}

		private JsonObject need(string key, int id)
		{
			JsonObject record = find(key, id);
			if (record == null) throw new RequestFailed("no " + key + " record with id " + id);
			return record;
		}

		private JsonObject user { get { return (JsonObject)_state["user"]; } }
		private JsonObject settings { get { return (JsonObject)_state["settings"]; } }
		private JsonObject matchState { get { return (JsonObject)_state["match_state"]; } }
		private JsonObject transfer { get { return (JsonObject)_state["transfer"]; } }

		private JsonObject myClub
		{
			get
			{
				foreach (JsonObject club in arr("clubs"))
					if (I(club, "user") == I(user, "id")) return club;
				throw new RequestFailed("the account has no club");
			}
		}

		private JsonObject teamOf(int clubId, string type)
		{
			foreach (JsonObject team in arr("teams"))
				if (I(team, "club_id") == clubId && S(team, "type") == type) return team;
			return null;
		}

		private List<JsonObject> playersOf(int teamId)
		{
			List<JsonObject> list = new List<JsonObject>();
			foreach (JsonObject player in arr("players"))
				if (I(player, "team_id") == teamId) list.Add(player);
			return list;
		}

		private JsonObject clubOfTeam(int teamId)
		{
			JsonObject team = find("teams", teamId);
			return team == null ? null : find("clubs", I(team, "club_id"));
		}

		private bool isMine(JsonObject player)
		{
			JsonObject club = clubOfTeam(I(player, "team_id"));
			return club != null && I(club, "id") == I(myClub, "id");
		}

		private int newId()
		{
			return _nextId++;
		}

		//REPLIES

		/// <summary>A copy for sending: keys starting with "_" are left out.</summary>
		private static JsonNode outgoing(JsonNode node)
		{
			if (node is JsonObject o)
			{
				JsonObject copy = new JsonObject();
				foreach (KeyValuePair<string, JsonNode> p in o)
					if (!p.Key.StartsWith("_")) copy[p.Key] = outgoing(p.Value);
				return copy;
			}
			if (node is JsonArray a)
			{
				JsonArray copy = new JsonArray();
				foreach (JsonNode item in a) copy.Add(outgoing(item));
				return copy;
			}
			return node == null ? null : node.DeepClone();
		}

		/// <summary>Adds full records under a proxy key of a reply (an array, without doubles).</summary>
		private static void put(JsonObject reply, string key, IEnumerable<JsonObject> records)
		{
			JsonArray list = reply[key] as JsonArray;
			if (list == null)
			{
				list = new JsonArray();
				reply[key] = list;
			}
			foreach (JsonObject record in records)
			{
				if (record == null) continue;
				bool present = false;
				foreach (JsonNode r in list)
					if (I(r, "id") == I(record, "id")) present = true;
				if (!present) list.Add(outgoing(record));
			}
		}

		private static void put(JsonObject reply, string key, params JsonObject[] records)
		{
			put(reply, key, (IEnumerable<JsonObject>)records);
		}

		private JsonObject wholeState()
		{
			settings["time"] = now();
			JsonObject reply = new JsonObject();
			foreach (string key in ProxyKeys)
				reply[key] = outgoing(_state[key]);
			return reply;
		}

		//VALUES

		internal static int I(JsonNode node, string key, int fallback = 0)
		{
			return toInt(node?[key], fallback);
		}

		private static int toInt(JsonNode n, int fallback = 0)
		{
			if (n is JsonValue v)
			{
				int i; double d; string s; bool b;
				if (v.TryGetValue(out i)) return i;
				if (v.TryGetValue(out d)) return (int)Math.Round(d);
				if (v.TryGetValue(out s) && double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out d)) return (int)Math.Round(d);
				if (v.TryGetValue(out b)) return b ? 1 : 0;
				JsonElement e;
				if (v.TryGetValue(out e))
				{
					if (e.ValueKind == JsonValueKind.Number) return (int)Math.Round(e.GetDouble());
					if (e.ValueKind == JsonValueKind.True) return 1;
					if (e.ValueKind == JsonValueKind.False) return 0;
					if (e.ValueKind == JsonValueKind.String && double.TryParse(e.GetString(), NumberStyles.Float, CultureInfo.InvariantCulture, out d)) return (int)Math.Round(d);
				}
			}
			return fallback;
		}

		internal static double D(JsonNode node, string key)
		{
			JsonNode n = node?[key];
			double d; string s;
			if (n is JsonValue v)
			{
				if (v.TryGetValue(out d)) return d;
				if (v.TryGetValue(out s) && double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out d)) return d;
			}
			return toInt(n);
		}

		internal static bool B(JsonNode node, string key)
		{
			JsonNode n = node?[key];
			if (n is JsonValue v)
			{
				bool b; string s;
				if (v.TryGetValue(out b)) return b;
				if (v.TryGetValue(out s)) return s == "true" || s == "True" || s == "1";
				JsonElement e;
				if (v.TryGetValue(out e))
				{
					if (e.ValueKind == JsonValueKind.True) return true;
					if (e.ValueKind == JsonValueKind.False) return false;
				}
				return toInt(n) != 0;
			}
			return false;
		}

		internal static string S(JsonNode node, string key)
		{
			JsonNode n = node?[key];
			if (n is JsonValue v)
			{
				string s;
				if (v.TryGetValue(out s)) return s;
				return v.ToJsonString();
			}
			return null;
		}

		private static List<int> ints(JsonNode node)
		{
			List<int> list = new List<int>();
			if (node is JsonArray a)
				foreach (JsonNode n in a) list.Add(toInt(n));
			return list;
		}

		private static JsonArray intArray(IEnumerable<int> values)
		{
			JsonArray a = new JsonArray();
			foreach (int v in values) a.Add(v);
			return a;
		}
	}
}

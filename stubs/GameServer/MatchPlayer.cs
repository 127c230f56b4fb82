// Stand-in for the game's server: the played match. A match is a fixed script made from the two
// line-ups (kick-off, shots, saves, a corner, a foul with a yellow card, goals, a substitution, half
// time, the end); the score comes from the teams' overall values. start_match plays it live: one
// event group is pushed as "new_match_events_group" every eventIntervalMs, the match state follows
// the events, and at the end the final "match_state" is pushed with the fixture, teams and standings,
// then a new inbox message with the score as "show_notif". The finished match stays the match state
// until the next login reply, which hands my next coming fixture's match, not started.
// A played fixture of the data file without a match_history gets the same script at once.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;

namespace GameServer
{
	public partial class Server
	{
		private CancellationTokenSource _matchCts;
		private List<JsonObject> _pendingGroups;
		private JsonObject _liveFixture;
		private int _liveHomeGoals, _liveVisitorGoals, _liveMinute;

		//MATCH RECORDS

		private JsonObject newMatch(JsonObject fixture)
		{
			JsonObject homeClub = clubOfTeam(I(fixture, "home"));
			JsonObject stadium = homeClub == null ? null : find("ground", I(homeClub, "stadium_id"));
			int capacity = I(stadium, "capacity");
			JsonObject match = new JsonObject
			{
				["match_id"] = I(fixture, "id"),
				["status"] = 0,
				["home"] = I(fixture, "home"),
				["visitor"] = I(fixture, "visitor"),
				["home_team_attack_ratio"] = 50,
				["home_score"] = 0,
				["visitor_score"] = 0,
				["attendance"] = capacity * 3 / 4,
				["stadium_capacity"] = capacity,
				["stadium_name"] = homeClub == null ? "" : S(homeClub, "stadium"),
				["weather_type"] = 0,
				["weather_temp"] = 18,
				["home_challenge"] = false,
				["visitor_challenge"] = false,
				["event_groups"] = new JsonArray(),
			};
			foreach (string key in new[] { "home_substitutions", "visitor_substitutions", "home_unavailable", "visitor_unavailable" })
				match[key] = new JsonArray();
			foreach (string key in new[] { "stats_goals", "stats_yellow", "stats_red", "stats_shoots", "stats_corners", "stats_fouls", "stats_saves" })
				match[key] = intArray(new[] { 0, 0 });
			return match;
		}

		/// <summary>A finished match of the fixture with the given score, all events applied.</summary>
		private JsonObject playedMatch(JsonObject fixture, int homeGoals, int visitorGoals)
		{
			JsonObject match = newMatch(fixture);
			foreach (JsonObject group in matchEvents(fixture, homeGoals, visitorGoals))
				applyGroup(match, fixture, group);
			match["status"] = 2;
			return match;
		}

		//EVENTS

		private int eventState(string name, int fallback)
		{
			return I(_types["match_event_state"], name, fallback);
		}

		/// <summary>The event groups of a match with this score, ordered by minute.</summary>
		private List<JsonObject> matchEvents(JsonObject fixture, int homeGoals, int visitorGoals)
		{
			SortedDictionary<int, JsonArray> groups = new SortedDictionary<int, JsonArray>();
			Action<int, JsonObject> add = (minute, e) =>
			{
				if (!groups.ContainsKey(minute)) groups[minute] = new JsonArray();
				groups[minute].Add(e);
			};
			JsonObject match = fixture == _liveFixture ? matchState : null;
			Side home = new Side(this, fixture, "home", match);
			Side visitor = new Side(this, fixture, "visitor", match);
			if (home.lineup.Count == 0 || visitor.lineup.Count == 0)
				return new List<JsonObject>();

			int kickOff = home.lineup[0];
			add(0, ev("WHISTLE", eventState("FIRST_HALF", 1), kickOff, kickOff));
			add(8, ev("SHOOT", 0, home.striker, visitor.keeper));
			add(8, ev("CATCH", 0, visitor.keeper, home.striker));
			add(15, ev("CORNER", 0, visitor.midfielder, visitor.striker));
			add(31, ev("FOUL", 0, visitor.defender, home.striker));
			add(31, ev("YELLOW_CARD", 0, visitor.defender, visitor.defender));
			add(45, ev("WHISTLE", eventState("FIRST_HALF_BREAK", 2), kickOff, kickOff));
			add(46, ev("WHISTLE", eventState("SECOND_HALF", 3), kickOff, kickOff));
			add(52, ev("SHOOT", 0, visitor.striker, home.keeper));
			add(52, ev("CATCH", 0, home.keeper, visitor.striker));
			if (home.bench.Count > 0)
				add(58, ev("REPLACE_PROCESS", 0, home.wide, home.bench[0]));
			if (visitor.bench.Count > 0)
				add(61, ev("REPLACE_PROCESS", 0, visitor.wide, visitor.bench[0]));

			int[] homeMinutes = { 23, 71, 84, 12, 55, 67 };
			int[] visitorMinutes = { 38, 64, 88, 27, 49, 79 };
			for (int i = 0; i < Math.Min(homeGoals, homeMinutes.Length); i++)
			{
				add(homeMinutes[i], ev("ASSIST", 0, home.midfielder, home.striker));
				add(homeMinutes[i], ev("GOAL", 0, home.striker, visitor.keeper));
			}
			for (int i = 0; i < Math.Min(visitorGoals, visitorMinutes.Length); i++)
			{
				add(visitorMinutes[i], ev("ASSIST", 0, visitor.midfielder, visitor.striker));
				add(visitorMinutes[i], ev("GOAL", 0, visitor.striker, home.keeper));
			}
			add(90, ev("WHISTLE", eventState("SECOND_HALF_BREAK", 4), kickOff, kickOff));
			add(90, ev("WHISTLE", eventState("END_OF_MATCH", 10), kickOff, kickOff));

			List<JsonObject> list = new List<JsonObject>();
			foreach (KeyValuePair<int, JsonArray> g in groups)
				list.Add(new JsonObject { ["minute"] = g.Key, ["events"] = g.Value });
			return list;
		}

		private JsonObject ev(string type, int state, int from, int to)
		{
			JsonObject fromPlayer = find("players", from);
			JsonObject toPlayer = find("players", to);
			return new JsonObject
			{
				["type"] = type,
				["state"] = state,
				["from"] = from,
				["to"] = to,
				["from_name"] = S(fromPlayer, "name") ?? "",
				["to_name"] = S(toPlayer, "name") ?? "",
				["from_team_id"] = I(fromPlayer, "team_id", -1),
				["to_team_id"] = I(toPlayer, "team_id", -1),
			};
		}

		/// <summary>One side's line-up (from the fixture) and the players the script uses; the bench
		/// leaves out the players taken off in the live match, and is empty once the side has made three
		/// substitutions.</summary>
		private class Side
		{
			public List<int> lineup = new List<int>();
			public List<int> bench = new List<int>();
			public int keeper, defender, midfielder, wide, striker;

			public Side(Server server, JsonObject fixture, string side, JsonObject match)
			{
				List<JsonObject> slots = new List<JsonObject>();
				if (fixture[side + "_formation"] is JsonArray formation)
					foreach (JsonObject slot in formation)
						if (I(slot, "player_id", -1) != -1)
						{
							slots.Add(slot);
							lineup.Add(I(slot, "player_id"));
						}
				foreach (JsonObject player in server.playersOf(I(fixture, side)))
					if (!lineup.Contains(I(player, "id")) && !ints(match?[side + "_unavailable"]).Contains(I(player, "id"))) bench.Add(I(player, "id"));
				if (ints(match?[side + "_substitutions"]).Count >= 3) bench.Clear();
				if (slots.Count == 0) return;
				slots.Sort((a, b) => I(a, "y") != I(b, "y") ? I(a, "y").CompareTo(I(b, "y")) : I(a, "x").CompareTo(I(b, "x")));
				keeper = I(slots[0], "player_id");
				defender = I(slots[Math.Min(1, slots.Count - 1)], "player_id");
				striker = I(slots[slots.Count - 1], "player_id");
				midfielder = I(slots[slots.Count / 2 + 1 < slots.Count ? slots.Count / 2 + 1 : slots.Count - 1], "player_id");
				wide = I(slots[slots.Count / 2], "player_id");
			}
		}

		/// <summary>Adds an event group to the match and updates its score and statistics.</summary>
		private void applyGroup(JsonObject match, JsonObject fixture, JsonObject group)
		{
			foreach (JsonObject e in (JsonArray)group["events"])
			{
				int side = I(e, "from_team_id") == I(match, "home") ? 0 : 1;
				string sideName = side == 0 ? "home" : "visitor";
				switch (S(e, "type"))
				{
				case "GOAL":
					match[sideName + "_score"] = I(match, sideName + "_score") + 1;
					count(match, "stats_goals", side);
					count(match, "stats_shoots", side);
					break;
				case "SHOOT": count(match, "stats_shoots", side); break;
				case "CATCH": count(match, "stats_saves", side); break;
				case "CORNER": count(match, "stats_corners", side); break;
				case "FOUL": count(match, "stats_fouls", side); break;
				case "YELLOW_CARD": count(match, "stats_yellow", side); break;
				case "RED_CARD": count(match, "stats_red", side); break;
				case "REPLACE_PROCESS":
					((JsonArray)match[sideName + "_substitutions"]).Add(I(e, "to"));
					((JsonArray)match[sideName + "_unavailable"]).Add(I(e, "from"));
					if (fixture[sideName + "_formation"] is JsonArray formation)
						foreach (JsonObject slot in formation)
							if (I(slot, "player_id") == I(e, "from")) slot["player_id"] = I(e, "to");
					break;
				}
			}
			((JsonArray)match["event_groups"]).Add(group.DeepClone());
		}

		private static void count(JsonObject match, string key, int side)
		{
			JsonArray stat = (JsonArray)match[key];
			stat[side] = toInt(stat[side]) + 1;
		}

		//LIVE MATCH

		/// <summary>The fixture start_match plays: the match state's, or else my next coming one.</summary>
		private JsonObject fixtureToPlay()
		{
			JsonObject fixture = find("fixtures", I(matchState, "match_id", -1));
			if (fixture != null && I(fixture, "status") == 0) return fixture;
			List<int> myTeams = new List<int>();
			foreach (JsonObject team in arr("teams"))
				if (I(team, "club_id") == I(myClub, "id")) myTeams.Add(I(team, "id"));
			fixture = null;
			foreach (JsonObject f in arr("fixtures"))
				if (I(f, "status") == 0 && (myTeams.Contains(I(f, "home")) || myTeams.Contains(I(f, "visitor"))))
					if (fixture == null || I(f, "match_time") < I(fixture, "match_time")) fixture = f;
			return fixture;
		}

		/// <summary>A finished match state gives way to my next coming fixture's, not started.</summary>
		private void nextMatchState()
		{
			JsonObject next = I(matchState, "status") == 2 ? fixtureToPlay() : null;
			if (next != null) _state["match_state"] = newMatch(next);
		}

		private JsonObject startMatch(JsonObject fixture)
		{
			JsonObject homeTeam = need("teams", I(fixture, "home"));
			JsonObject visitorTeam = need("teams", I(fixture, "visitor"));
			int homeGoals = I(homeTeam, "overall") >= I(visitorTeam, "overall") ? 2 : 1;
			int visitorGoals = I(visitorTeam, "overall") >= I(homeTeam, "overall") ? 2 : 1;
			fillLineups(fixture);

			JsonObject match = newMatch(fixture);
			match["status"] = 1;
			match["home_challenge"] = B(matchState, "home_challenge") && I(matchState, "match_id") == I(fixture, "id");
			match["visitor_challenge"] = B(matchState, "visitor_challenge") && I(matchState, "match_id") == I(fixture, "id");
			_state["match_state"] = match;
			fixture["status"] = 1;
			_liveFixture = fixture;
			_liveHomeGoals = homeGoals;
			_liveVisitorGoals = visitorGoals;
			_liveMinute = -1;
			_pendingGroups = matchEvents(fixture, homeGoals, visitorGoals);

			_matchCts = new CancellationTokenSource();
			CancellationToken token = _matchCts.Token;
			Task.Run(async () =>
			{
				try
				{
					bool finished = false;
					while (!finished)
					{
						await Task.Delay(eventIntervalMs, token);
						finished = tick();
					}
				}
				catch (OperationCanceledException) { }
			});
			return fixture;
		}

		/// <summary>Plays the next event group; returns true when the match is over.</summary>
		private bool tick()
		{
			JsonObject groupMessage = null, finalMessage = null, notifMessage = null;
			lock (_lock)
			{
				if (_pendingGroups == null) return true;
				JsonObject match = matchState;
				if (_pendingGroups.Count > 0)
				{
					JsonObject group = _pendingGroups[0];
					_pendingGroups.RemoveAt(0);
					_liveMinute = I(group, "minute");
					applyGroup(match, _liveFixture, group);
					groupMessage = new JsonObject { ["event_group"] = group.DeepClone(), ["match_state"] = matchWithoutEvents(match) };
				}
				if (_pendingGroups.Count == 0)
				{
					finalMessage = finishMatch(match, _liveFixture);
					notifMessage = resultMessage(_liveFixture);
					_pendingGroups = null;
					_liveFixture = null;
				}
			}
			if (groupMessage != null) push("new_match_events_group", groupMessage);
			if (finalMessage != null) push("match_state", finalMessage);
			if (notifMessage != null) push("show_notif", notifMessage);
			return finalMessage != null;
		}

		/// <summary>The match state for a push: without event_groups, which the client adds one by one.</summary>
		private static JsonObject matchWithoutEvents(JsonObject match)
		{
			JsonObject copy = (JsonObject)match.DeepClone();
			copy.Remove("event_groups");
			return copy;
		}

		private JsonObject finishMatch(JsonObject match, JsonObject fixture)
		{
			match["status"] = 2;
			int homeScore = I(match, "home_score"), visitorScore = I(match, "visitor_score");
			fixture["score_home"] = homeScore;
			fixture["score_visitor"] = visitorScore;
			fixture["status"] = 2;
			fixture["match_history"] = match.DeepClone();

			JsonObject reply = new JsonObject { ["match_state"] = matchWithoutEvents(match) };
			put(reply, "fixtures", fixture);
			List<JsonObject> rows = new List<JsonObject>();
			foreach (string side in new[] { "home", "visitor" })
			{
				int scored = side == "home" ? homeScore : visitorScore;
				int conceded = side == "home" ? visitorScore : homeScore;
				int result = scored > conceded ? 2 : scored == conceded ? 1 : 0;
				JsonObject team = find("teams", I(fixture, side));
				if (team != null)
				{
					((JsonArray)team["match_history"]).Add(result);
					put(reply, "teams", team);
				}
				if (I(fixture, "group_no", -1) < 0) continue;
				foreach (JsonObject row in arr("standings"))
					if (I(row, "league") == I(fixture, "league") && I(row, "group") == I(fixture, "group_no") && I(row, "team") == I(fixture, side))
					{
						row["played"] = I(row, "played") + 1;
						string outcome = result == 2 ? "win" : result == 1 ? "draw" : "loss";
						row[outcome] = I(row, outcome) + 1;
						row["goalsfor"] = I(row, "goalsfor") + scored;
						row["goalsagainst"] = I(row, "goalsagainst") + conceded;
						row["goaldifference"] = I(row, "goalsfor") - I(row, "goalsagainst");
						row["points"] = I(row, "win") * 3 + I(row, "draw");
						((JsonArray)row["last_matches"]).Add(result);
						rows.Add(row);
					}
			}
			if (rows.Count > 0)
			{
				List<JsonObject> table = new List<JsonObject>();
				foreach (JsonObject row in arr("standings"))
					if (I(row, "league") == I(fixture, "league") && I(row, "group") == I(fixture, "group_no")) table.Add(row);
				table.Sort((a, b) => I(a, "points") != I(b, "points") ? I(b, "points").CompareTo(I(a, "points"))
					: I(a, "goaldifference") != I(b, "goaldifference") ? I(b, "goaldifference").CompareTo(I(a, "goaldifference"))
					: I(b, "goalsfor").CompareTo(I(a, "goalsfor")));
				for (int i = 0; i < table.Count; i++) table[i]["order"] = i + 1;
				put(reply, "standings", table);
			}
			return reply;
		}

		/// <summary>A new inbox message telling the final score (its action opens the fixtures), for the
		/// "show_notif" push: the message under "messages" and its id as "message_id".</summary>
		private JsonObject resultMessage(JsonObject fixture)
		{
			JsonObject home = clubOfTeam(I(fixture, "home")), visitor = clubOfTeam(I(fixture, "visitor"));
			JsonObject message = new JsonObject
			{
				["id"] = newId(),
				["date"] = now(),
				["title"] = "Full time: " + S(home, "name") + " " + I(fixture, "score_home") + " - " + I(fixture, "score_visitor") + " " + S(visitor, "name"),
				["message"] = "The match is over. The result is in your fixtures.",
				["action_type"] = 3,
				["image_type"] = 0,
				["is_popup"] = 0,
				["param"] = new JsonObject(),
			};
			arr("messages").Add(message);
			JsonObject reply = new JsonObject { ["message_id"] = I(message, "id") };
			put(reply, "messages", message);
			return reply;
		}

		/// <summary>After a line-up change in a live match the rest of the script is made again from
		/// the new line-up (same final score).</summary>
		private void replanMatch()
		{
			if (_pendingGroups == null) return;
			List<JsonObject> rest = new List<JsonObject>();
			foreach (JsonObject group in matchEvents(_liveFixture, _liveHomeGoals, _liveVisitorGoals))
				if (I(group, "minute") > _liveMinute) rest.Add(group);
			_pendingGroups = rest;
		}

		private void stopMatch()
		{
			if (_matchCts != null) _matchCts.Cancel();
			_matchCts = null;
			_pendingGroups = null;
			_liveFixture = null;
		}
	}
}

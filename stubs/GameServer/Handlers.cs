// Stand-in for the game's server: one handler per request (cmd -> handler). Each stores what the
// request sends, makes the plain change it names (a level up, a cost taken, a list changed) and
// returns the reply's data: the full records it touched under their proxy keys plus any echo field.
// "success": true is added by the dispatcher unless the handler set it; a RequestFailed answers with
// an error. Costs are taken from my club (the club whose user is the account's user).
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
	public partial class Server
	{
		private Dictionary<string, Func<JsonObject, JsonObject>> _handlers;

		private void initHandlers()
		{
			_handlers = new Dictionary<string, Func<JsonObject, JsonObject>>
			{
				["login"] = d => { nextMatchState(); return wholeState(); },
				["get_gamestate"] = d => wholeState(),
				["choose_account"] = chooseAccount,
				["change_lang"] = changeLang,
				["user_report"] = d => { need("teams", I(d, "team_id")); return new JsonObject(); },
				["sync"] = sync,
				["login_email"] = loginEmail,
				["register_email"] = registerEmail,
				["reset_email_password"] = d => new JsonObject(),
				["login_google"] = loginGoogle,
				["login_facebook"] = loginFacebook,
				["logout_google"] = logoutGoogle,
				["upgrade_building"] = upgradeBuilding,
				["quick_complete"] = quickComplete,
				["upgrade_staff"] = upgradeStaff,
				["save_formation"] = saveFormation,
				["start_match"] = startMatchReq,
				["change_challenge"] = changeChallenge,
				["friendly_match"] = friendlyMatch,
				["use_boost"] = useBoost,
				["apply_training"] = applyTraining,
				["special_training"] = specialTraining,
				["change_player_info"] = changePlayerInfo,
				["change_club_info"] = changeClubInfo,
				["save_club_kit"] = saveClubKit,
				["get_player_details"] = getPlayerDetails,
				["get_team_details"] = getTeamDetails,
				["get_match_history"] = getMatchHistory,
				["get_transfer_lists"] = getTransferLists,
				["get_facebook_friends"] = getFacebookFriends,
				["follow_player"] = followPlayer,
				["extend_contract"] = extendContract,
				["send_to_auction"] = sendToAuction,
				["sell_to_agent"] = sellToAgent,
				["bid_to_auction"] = bidToAuction,
				["make_offer"] = makeOffer,
				["accept_offer"] = acceptOffer,
				["delete_offer"] = deleteOffer,
				["sign_for_sponsorship"] = signForSponsorship,
				["buy_store_item"] = buyStoreItem,
				["validate_transaction"] = validateTransaction,
			};
		}

		//COSTS

		private static readonly string[] Resources = { "token", "money", "health", "morale", "condition" };

		/// <summary>Takes amount of a club resource, or fails if the club has less.</summary>
		private static void pay(JsonObject club, string resource, int amount)
		{
			if (I(club, resource) < amount) throw new RequestFailed("not enough " + resource);
			club[resource] = I(club, resource) - amount;
		}

		/// <summary>Takes a Requirement's resources (all or nothing).</summary>
		private static void payRequirement(JsonObject club, JsonNode requirement)
		{
			foreach (string r in Resources)
				if (I(club, r) < I(requirement, r)) throw new RequestFailed("not enough " + r);
			foreach (string r in Resources)
				club[r] = I(club, r) - I(requirement, r);
		}

		private static void addFinance(JsonObject club, string key, int amount)
		{
			JsonArray list = club["finance"]?[key] as JsonArray;
			if (list == null) return;
			for (int i = 0; i < list.Count; i++) list[i] = toInt(list[i]) + amount;
		}

		private JsonObject clubsReply()
		{
			JsonObject reply = new JsonObject();
			put(reply, "clubs", myClub);
			return reply;
		}

		//ACCOUNT

		private JsonObject sync(JsonObject d)
		{
			user["_tutor_presented"] = I(d, "tutor_presented");
			user["_tutor_step"] = I(d, "tutor_step");
			JsonObject reply = clubsReply();
			reply["user"] = outgoing(user);
			return reply;
		}

		/// <summary>
		/// A link to another registered account (the data file's "_accounts") is not made: the server
		/// pushes account_conflict with that account's user id and club, and the player picks one.
		/// </summary>
		private JsonObject accountConflict(JsonObject other)
		{
			JsonObject conflict = new JsonObject { ["user_id"] = I(other, "id") };
			foreach (JsonObject club in arr("clubs"))
				if (I(club, "user") == I(other, "id")) put(conflict, "clubs", club);
			push("account_conflict", conflict);
			return new JsonObject();
		}

		private JsonObject otherAccount(string key, string value)
		{
			foreach (JsonObject account in arr("_accounts"))
				if (!string.IsNullOrEmpty(value) && S(account, key) == value) return account;
			return null;
		}

		/// <summary>Makes the chosen account (this one or one of "_accounts") the logged-in one.</summary>
		private JsonObject chooseAccount(JsonObject d)
		{
			JsonObject chosen = otherAccount("id", I(d, "user").ToString());
			if (chosen == null && I(d, "user") != I(user, "id")) throw new RequestFailed("no account " + I(d, "user"));
			if (chosen != null)
			{
				JsonObject current = user;
				_state.Remove("user");
				arr("_accounts").Remove(chosen);
				_state["user"] = chosen;
				arr("_accounts").Add(current);
			}
			return wholeState();
		}

		private JsonObject changeLang(JsonObject d)
		{
			user["lang_code"] = S(d, "lang_code") ?? "";
			return new JsonObject { ["user"] = outgoing(user) };
		}

		private JsonObject loginEmail(JsonObject d)
		{
			JsonObject other = otherAccount("email", S(d, "email"));
			if (other != null && S(d, "password") == S(other, "_password")) return accountConflict(other);
			if (S(d, "email") != S(user, "email") || S(d, "password") != S(user, "_password"))
				return new JsonObject { ["success"] = false };
			return wholeState();
		}

		private JsonObject registerEmail(JsonObject d)
		{
			user["email"] = S(d, "email") ?? "";
			user["_password"] = S(d, "password") ?? "";
			return new JsonObject { ["user"] = outgoing(user) };
		}

		private JsonObject loginGoogle(JsonObject d)
		{
			JsonObject other = otherAccount("google_id", S(d, "google_id"));
			if (other != null) return accountConflict(other);
			user["google_id"] = S(d, "google_id") ?? "";
			user["google_name"] = S(d, "google_name") ?? "";
			user["google_auth"] = true;
			return new JsonObject { ["user"] = outgoing(user) };
		}

		private JsonObject loginFacebook(JsonObject d)
		{
			myClub["fb_id"] = "fb" + I(user, "id");
			JsonObject reply = clubsReply();
			reply["user"] = outgoing(user);
			return reply;
		}

		private JsonObject logoutGoogle(JsonObject d)
		{
			user["google_auth"] = false;
			return new JsonObject { ["user"] = outgoing(user) };
		}

		//GROUND AND STAFF

		/// <summary>The id of my club's entry (building or staff) of a type in its ground/staff map.</summary>
		private int myEntryOfType(string map, string catalogue, string type)
		{
			foreach (KeyValuePair<string, JsonNode> entry in (JsonObject)myClub[map])
			{
				JsonObject record = find(catalogue, int.Parse(entry.Key));
				if (record != null && S(record, "type") == type) return I(record, "id");
			}
			throw new RequestFailed("my club has no " + type);
		}

		private JsonObject catalogueEntry(string catalogue, string type, int level)
		{
			foreach (JsonObject record in arr(catalogue))
				if (S(record, "type") == type && I(record, "level") == level) return record;
			return null;
		}

		private JsonObject upgradeBuilding(JsonObject d)
		{
			string type = S(d, "type");
			JsonObject club = myClub;
			JsonObject current = need("ground", myEntryOfType("ground", "ground", type));
			JsonObject next = catalogueEntry("ground", type, I(current, "level") + 1);
			if (next == null) throw new RequestFailed(type + " is at its last level");
			payRequirement(club, next["require"]);
			addFinance(club, "construction", I(next["require"], "money"));
			JsonObject ground = (JsonObject)club["ground"];
			ground.Remove(I(current, "id").ToString());
			ground[I(next, "id").ToString()] = new JsonObject { ["id"] = newId(), ["start_time"] = now(), ["end_time"] = now() + I(next, "upgrade_needs_time") };
			if (type == "stadium") club["stadium_id"] = I(next, "id");
			JsonObject reply = clubsReply();
			put(reply, "ground", next);
			reply["building_id"] = I(next, "id");
			return reply;
		}

		private JsonObject quickComplete(JsonObject d)
		{
			int orderId = I(d, "order_id");
			JsonObject club = myClub;
			foreach (KeyValuePair<string, JsonNode> entry in (JsonObject)club["ground"])
			{
				if (I(entry.Value, "id") != orderId) continue;
				if (I(entry.Value, "end_time") <= now()) throw new RequestFailed("order " + orderId + " is finished");
				JsonObject building = need("ground", int.Parse(entry.Key));
				payRequirement(club, building["quick_require"]);
				entry.Value["start_time"] = now() - I(building, "upgrade_needs_time");
				entry.Value["end_time"] = now();
				JsonObject reply = clubsReply();
				put(reply, "ground", building);
				reply["building_id"] = I(building, "id");
				return reply;
			}
			throw new RequestFailed("no order " + orderId);
		}

		/// <summary>The next level's token price is taken (its money is the staff's salary).</summary>
		private JsonObject upgradeStaff(JsonObject d)
		{
			string type = S(d, "type");
			JsonObject club = myClub;
			JsonObject current = need("staff", myEntryOfType("staff", "staff", type));
			JsonObject next = catalogueEntry("staff", type, I(current, "level") + 1);
			if (next == null) throw new RequestFailed(type + " is at its last level");
			pay(club, "token", I(next["require"], "token"));
			JsonObject staff = (JsonObject)club["staff"];
			staff.Remove(I(current, "id").ToString());
			staff[I(next, "id").ToString()] = new JsonObject { ["id"] = newId(), ["start_time"] = now(), ["end_time"] = now() };
			JsonObject reply = clubsReply();
			put(reply, "staff", next);
			return reply;
		}

		//SQUAD AND MATCH

		private JsonObject saveFormation(JsonObject d)
		{
			JsonArray formation = d["formation"] as JsonArray;
			if (formation == null) throw new RequestFailed("formation needed");
			JsonArray slots = new JsonArray();
			foreach (JsonNode slot in formation)
				slots.Add(new JsonObject { ["x"] = I(slot, "x"), ["y"] = I(slot, "y"), ["attack"] = I(slot, "attack"), ["player_id"] = I(slot, "player_id", -1) });
			JsonObject strategy = new JsonObject();
			if (d["strategy"] is JsonObject s)
			{
				foreach (string key in new[] { "attack", "passing", "passing_style", "pressing", "tackling", "marking" })
					strategy[key] = I(s, key, 1);
				strategy["counter"] = B(s, "counter");
				strategy["offside"] = B(s, "offside");
			}

			JsonObject club = myClub;
			JsonObject team = teamOf(I(club, "id"), "standard");
			bool live = B(d, "is_live");
			JsonObject fixture = null;
			string side = null;
			if (live)
			{
				fixture = need("fixtures", I(matchState, "match_id", -1));
				side = clubOfTeam(I(fixture, "home")) == club ? "home" : "visitor";
				team = need("teams", I(fixture, side));
			}
			else if (slots.Count > 0)
			{
				JsonObject first = find("players", I(slots[0], "player_id"));
				JsonObject u21 = teamOf(I(club, "id"), "u21");
				if (first != null && u21 != null && I(first, "team_id") == I(u21, "id")) team = u21;
			}

			JsonObject reply = new JsonObject();
			if (live)
			{
				List<int> before = new List<int>();
				foreach (JsonNode slot in (JsonArray)fixture[side + "_formation"]) before.Add(I(slot, "player_id"));
				JsonArray subs = (JsonArray)matchState[side + "_substitutions"];
				foreach (JsonNode slot in slots)
					if (I(slot, "player_id") != -1 && !before.Remove(I(slot, "player_id"))) subs.Add(I(slot, "player_id"));
				// the players left in before were taken off: they may not come back
				foreach (int id in before)
					if (id != -1) ((JsonArray)matchState[side + "_unavailable"]).Add(id);
				fixture[side + "_formation"] = slots.DeepClone();
				if (strategy.Count > 0) fixture[side + "_strategy"] = strategy.DeepClone();
				foreach (string t in new[] { "penalty", "freekick", "corner" })
					fixture[side + "_takers_" + t] = intArray(ints(d["takers_" + t]));
				if (fixture == _liveFixture) replanMatch();
				put(reply, "fixtures", fixture);
				reply["match_state"] = matchWithoutEvents(matchState);
			}
			team["formation"] = slots;
			if (strategy.Count > 0) team["strategy"] = strategy;
			foreach (string t in new[] { "penalty", "freekick", "corner" })
				team["takers_" + t] = intArray(ints(d["takers_" + t]));
			put(reply, "teams", team);
			return reply;
		}

		private JsonObject startMatchReq(JsonObject d)
		{
			if (_pendingGroups != null) throw new RequestFailed("a match is being played");
			JsonObject fixture = fixtureToPlay();
			if (fixture == null) throw new RequestFailed("no coming match");
			startMatch(fixture);
			JsonObject reply = new JsonObject { ["match_state"] = outgoing(matchState) };
			put(reply, "fixtures", fixture);
			putSides(reply, fixture);
			return reply;
		}

		private JsonObject changeChallenge(JsonObject d)
		{
			JsonObject match = matchState;
			if (I(match, "match_id", -1) == -1) throw new RequestFailed("no match");
			bool mineIsHome = clubOfTeam(I(match, "home")) == myClub;
			match[mineIsHome ? "home_challenge" : "visitor_challenge"] = B(d, "challenge");
			return new JsonObject { ["match_state"] = matchWithoutEvents(match) };
		}

		/// <summary>A friendly (league -1) at now + minutes against the club's standard team; success
		/// false when the time is outside the settings' range or clashes with another of my matches.</summary>
		private JsonObject friendlyMatch(JsonObject d)
		{
			JsonObject club = need("clubs", I(d, "club_id"));
			int minutes = I(d, "minutes");
			JsonObject mine = teamOf(I(myClub, "id"), "standard");
			JsonObject theirs = teamOf(I(club, "id"), "standard");
			if (theirs == null || club == myClub) throw new RequestFailed("club has no team to play");
			int time = now() + minutes * 60;
			bool ok = minutes >= I(settings, "friendly_match_min_minutes") && minutes <= I(settings, "friendly_match_max_hours") * 60;
			foreach (JsonObject f in arr("fixtures"))
				if (I(f, "status") != 2 && (I(f, "home") == I(mine, "id") || I(f, "visitor") == I(mine, "id"))
					&& Math.Abs(I(f, "match_time") - time) < I(settings, "friendly_match_min_minutes") * 60)
					ok = false;
			if (!ok) return new JsonObject { ["success"] = false };

			JsonObject fixture = new JsonObject
			{
				["id"] = newId(), ["home"] = I(mine, "id"), ["visitor"] = I(theirs, "id"), ["match_time"] = time, ["round_no"] = 0,
				["score_home"] = 0, ["score_visitor"] = 0, ["status"] = 0, ["league"] = -1, ["order_no"] = 0, ["week_no"] = 0, ["group_no"] = -1,
			};
			fillLineups(fixture);
			arr("fixtures").Add(fixture);
			JsonObject reply = new JsonObject();
			put(reply, "fixtures", fixture);
			put(reply, "teams", theirs);
			put(reply, "clubs", club);
			return reply;
		}

		//PLAYERS

		private JsonObject useBoost(JsonObject d)
		{
			string resource = S(_types["player_boost_type"], I(d, "type").ToString());
			if (resource == null) throw new RequestFailed("unknown boost type");
			List<JsonObject> players = new List<JsonObject>();
			foreach (int id in ints(d["player_ids"])) players.Add(need("players", id));
			JsonObject club = myClub;
			pay(club, resource, I(settings, "price_for_player_boost") * players.Count);
			foreach (JsonObject p in players) p[resource] = 100;
			JsonObject reply = clubsReply();
			put(reply, "players", players);
			return reply;
		}

		/// <summary>Each player loses require.condition x level and gains the training's xp x level;
		/// 100 xp of an ability raise it by one. A position training is paid by my club and adds the
		/// position to the player at once, with its order running for needs_time.</summary>
		private JsonObject applyTraining(JsonObject d)
		{
			JsonObject training = need("training", I(d, "training_id"));
			int level = Math.Max(1, I(d, "level", 1));
			List<JsonObject> players = new List<JsonObject>();
			foreach (int id in ints(d["player_ids"])) players.Add(need("players", id));
			string position = S(training, "type") == "position" ? S(training, "position_type") : null;
			if (position != null) payRequirement(myClub, training["require"]);
			foreach (JsonObject p in players)
			{
				p["condition"] = Math.Max(0, I(p, "condition") - I(training["require"], "condition") * level);
				foreach (string a in Abilities)
				{
					int xp = I(p, a + "_xp") + I(training, a + "_xp") * level;
					p[a] = I(p, a) + xp / 100;
					p[a + "_xp"] = xp % 100;
				}
				if (position == null) continue;
				JsonArray positions = (JsonArray)p["positions"];
				bool has = false;
				foreach (JsonNode n in positions) has |= (string)n == position;
				if (!has) positions.Add(position);
				((JsonObject)p["position_training"])[position] = new JsonObject { ["id"] = newId(), ["start_time"] = now(), ["end_time"] = now() + I(training, "needs_time") };
			}
			JsonObject reply = clubsReply();
			put(reply, "players", players);
			return reply;
		}

		private JsonObject specialTraining(JsonObject d)
		{
			JsonObject player = need("players", I(d, "player_id"));
			int type = I(d, "special_type");
			JsonObject stats = player["special_training"] as JsonObject;
			if (stats == null) player["special_training"] = stats = new JsonObject();
			JsonObject stat = stats[type.ToString()] as JsonObject;
			if (stat == null) stats[type.ToString()] = stat = new JsonObject { ["special_type"] = type, ["total_score"] = 0, ["goal"] = 0, ["wasted"] = 0 };
			stat["total_score"] = I(stat, "total_score") + I(d, "score");
			if (B(d, "is_goal")) stat["goal"] = I(stat, "goal") + 1;
			else stat["wasted"] = I(stat, "wasted") + 1;
			foreach (JsonObject t in arr("training"))
				if (S(t, "type") == "special" && I(t, "special_type") == type)
					player["condition"] = Math.Max(0, I(player, "condition") - I(t["require"], "condition"));
			JsonObject reply = new JsonObject();
			put(reply, "players", player);
			return reply;
		}

		private JsonObject changePlayerInfo(JsonObject d)
		{
			JsonObject player = need("players", I(d, "player_id"));
			if (!isMine(player)) throw new RequestFailed("not my player");
			JsonObject club = myClub;
			pay(club, "token", I(settings, "price_for_player_save"));
			if (S(d, "name") != null) player["name"] = S(d, "name");
			if (d["number"] != null) player["number"] = I(d, "number");
			if (S(d, "nationality") != null) player["nationality"] = S(d, "nationality");
			JsonObject reply = clubsReply();
			put(reply, "players", player);
			return reply;
		}

		private JsonObject getPlayerDetails(JsonObject d)
		{
			JsonObject player = need("players", I(d, "player_id"));
			JsonObject reply = new JsonObject();
			put(reply, "players", player);
			put(reply, "teams", find("teams", I(player, "team_id")));
			put(reply, "clubs", clubOfTeam(I(player, "team_id")));
			return reply;
		}

		//CLUB

		private JsonObject changeClubInfo(JsonObject d)
		{
			JsonObject club = myClub;
			pay(club, "token", I(settings, "price_for_club_save"));
			if (S(d, "manager_name") != null) club["manager_name"] = S(d, "manager_name");
			if (S(d, "name") != null) club["name"] = S(d, "name");
			if (S(d, "stadium") != null) club["stadium"] = S(d, "stadium");
			if (S(d, "nationality") != null) club["nationality"] = S(d, "nationality");
			return clubsReply();
		}

		private JsonObject saveClubKit(JsonObject d)
		{
			JsonObject kit = d["kit"] as JsonObject;
			if (kit == null || !(kit["home_colors"] is JsonArray)) throw new RequestFailed("kit needed");
			JsonObject club = myClub;
			pay(club, "token", I(settings, "price_for_clubkit_save"));
			JsonArray colors = new JsonArray();
			foreach (JsonNode c in (JsonArray)kit["home_colors"]) colors.Add(c.GetValue<string>());
			club["kit"] = new JsonObject
			{
				["home_colors"] = colors, ["pattern"] = I(kit, "pattern"), ["mask_shape"] = I(kit, "mask_shape"),
				["symbol"] = I(kit, "symbol"), ["jersey"] = I(kit, "jersey"),
			};
			return clubsReply();
		}

		private JsonObject getTeamDetails(JsonObject d)
		{
			JsonObject team = need("teams", I(d, "team_id"));
			JsonObject reply = new JsonObject();
			put(reply, "teams", team);
			put(reply, "players", playersOf(I(team, "id")));
			put(reply, "clubs", clubOfTeam(I(team, "id")));
			return reply;
		}

		private JsonObject getMatchHistory(JsonObject d)
		{
			JsonObject fixture = need("fixtures", I(d, "match_id"));
			if (fixture["match_history"] == null) throw new RequestFailed("the match has not been played");
			JsonObject reply = new JsonObject();
			put(reply, "fixtures", fixture);
			putSides(reply, fixture);
			return reply;
		}

		/// <summary>Both sides of the fixture: their teams, clubs and players.</summary>
		private void putSides(JsonObject reply, JsonObject fixture)
		{
			foreach (string side in new[] { "home", "visitor" })
			{
				put(reply, "teams", find("teams", I(fixture, side)));
				put(reply, "clubs", clubOfTeam(I(fixture, side)));
				put(reply, "players", playersOf(I(fixture, side)));
			}
		}

		private JsonObject getFacebookFriends(JsonObject d)
		{
			JsonObject reply = new JsonObject { ["user"] = outgoing(user) };
			put(reply, "clubs", new List<JsonObject>());
			put(reply, "teams", new List<JsonObject>());
			put(reply, "fixtures", new List<JsonObject>());
			foreach (int clubId in ints(user["friend_club_list"]))
			{
				JsonObject club = find("clubs", clubId);
				JsonObject team = teamOf(clubId, "standard");
				put(reply, "clubs", club);
				if (team == null) continue;
				put(reply, "teams", team);
				put(reply, "players", playersOf(I(team, "id")));
				foreach (JsonObject f in arr("fixtures"))
					if (I(f, "home") == I(team, "id") || I(f, "visitor") == I(team, "id")) put(reply, "fixtures", f);
			}
			return reply;
		}

		//TRANSFERS

		private JsonObject transferReply()
		{
			JsonObject reply = new JsonObject { ["transfer"] = outgoing(transfer) };
			put(reply, "players", new List<JsonObject>());
			foreach (string list in new[] { "following_players", "auction_players", "scout_players" })
				foreach (int id in ints(transfer[list]))
				{
					JsonObject player = find("players", id);
					if (player == null) continue;
					put(reply, "players", player);
					put(reply, "teams", find("teams", I(player, "team_id")));
					put(reply, "clubs", clubOfTeam(I(player, "team_id")));
				}
			return reply;
		}

		private JsonObject getTransferLists(JsonObject d)
		{
			return transferReply();
		}

		private JsonObject followPlayer(JsonObject d)
		{
			int id = I(need("players", I(d, "player_id")), "id");
			List<int> following = ints(transfer["following_players"]);
			following.Remove(id);
			if (B(d, "follow")) following.Add(id);
			transfer["following_players"] = intArray(following);
			return new JsonObject { ["transfer"] = outgoing(transfer) };
		}

		private JsonObject myPlayer(JsonObject d)
		{
			JsonObject player = need("players", I(d, "player_id"));
			if (!isMine(player)) throw new RequestFailed("not my player");
			return player;
		}

		/// <summary>Two more seasons (the client's "renew for 2 years"): 1 token and wage x
		/// player_contract_renew_ratio of money.</summary>
		private JsonObject extendContract(JsonObject d)
		{
			JsonObject player = myPlayer(d);
			JsonObject club = myClub;
			int cost = (int)(I(player, "wage") * D(settings, "player_contract_renew_ratio"));
			if (I(club, "token") < 1 || I(club, "money") < cost) throw new RequestFailed("not enough resources");
			pay(club, "token", 1);
			pay(club, "money", cost);
			player["contract_remaining"] = I(player, "contract_remaining") + 2;
			player["contract_end_time"] = Math.Max(I(player, "contract_end_time"), now()) + 2 * 365 * 86400;
			JsonObject reply = clubsReply();
			put(reply, "players", player);
			return reply;
		}

		private JsonObject sendToAuction(JsonObject d)
		{
			JsonObject player = myPlayer(d);
			if (I(player, "auction_end_time") > now() || B(player, "waiting_for_transfer")) throw new RequestFailed("already on auction");
			JsonObject club = myClub;
			pay(club, "token", 1);
			player["auction_end_time"] = now() + I(settings, "auction_days") * 86400;
			player["auction_round"] = 0;
			player["price"] = (int)(I(player, "value") * D(settings, "player_auction_value_ratio"));
			player["auction_offers"] = new JsonArray();
			List<int> auction = ints(transfer["auction_players"]);
			if (!auction.Contains(I(player, "id"))) auction.Add(I(player, "id"));
			transfer["auction_players"] = intArray(auction);
			JsonObject reply = clubsReply();
			put(reply, "players", player);
			reply["transfer"] = outgoing(transfer);
			return reply;
		}

		/// <summary>The player leaves (team_id 0, the record stays) for value x player_agent_value_ratio.</summary>
		private JsonObject sellToAgent(JsonObject d)
		{
			JsonObject player = myPlayer(d);
			JsonObject club = myClub;
			JsonObject team = need("teams", I(player, "team_id"));
			pay(club, "token", 1);
			int amount = (int)(I(player, "value") * D(settings, "player_agent_value_ratio"));
			club["money"] = I(club, "money") + amount;
			addFinance(club, "transfers_out", amount);
			leaveTeam(player, team);
			JsonObject reply = clubsReply();
			put(reply, "players", player);
			put(reply, "teams", team);
			return reply;
		}

		/// <summary>Takes a player off its team: out of the formation, the takers and the transfer lists.</summary>
		private void leaveTeam(JsonObject player, JsonObject team)
		{
			int id = I(player, "id");
			JsonArray formation = (JsonArray)team["formation"];
			for (int i = formation.Count - 1; i >= 0; i--)
				if (I(formation[i], "player_id") == id) formation.RemoveAt(i);
			foreach (string t in new[] { "penalty", "freekick", "corner" })
			{
				List<int> takers = ints(team["takers_" + t]);
				takers.Remove(id);
				team["takers_" + t] = intArray(takers);
			}
			player["team_id"] = 0;
			player["waiting_for_transfer"] = false;
			player["auction_end_time"] = 0;
			player["offers"] = new JsonArray();
			player["auction_offers"] = new JsonArray();
			foreach (string list in new[] { "auction_players", "scout_players" })
			{
				List<int> ids = ints(transfer[list]);
				ids.Remove(id);
				transfer[list] = intArray(ids);
			}
		}

		/// <summary>My bid: the best offer (or the price) plus value x player_auction_bid_ratio; costs
		/// price_for_auction_bid tokens. The money is paid when the auction ends.</summary>
		private JsonObject bidToAuction(JsonObject d)
		{
			JsonObject player = need("players", I(d, "player_id"));
			if (isMine(player) || I(player, "auction_end_time") <= now()) throw new RequestFailed("not on auction");
			JsonObject club = myClub;
			int best = I(player, "price");
			JsonArray offers = (JsonArray)player["auction_offers"];
			foreach (JsonNode o in offers) best = Math.Max(best, I(o, "money"));
			int bid = best + (int)(I(player, "value") * D(settings, "player_auction_bid_ratio"));
			if (I(club, "money") < bid) throw new RequestFailed("not enough money");
			pay(club, "token", I(settings, "price_for_auction_bid"));
			putOffer(offers, club, bid, false);
			JsonObject reply = clubsReply();
			put(reply, "players", player);
			return reply;
		}

		/// <summary>An offer replaces my club's earlier one; a bid (replace false) is kept beside my earlier bids.</summary>
		private void putOffer(JsonArray offers, JsonObject club, int money, bool replace = true)
		{
			for (int i = offers.Count - 1; i >= 0 && replace; i--)
				if (I(offers[i], "club_id") == I(club, "id")) offers.RemoveAt(i);
			// the newest (for a bid, the best) offer first, where the client reads an auction's best bid
			offers.Insert(0, new JsonObject { ["id"] = newId(), ["club_id"] = I(club, "id"), ["club_name"] = S(club, "name"), ["money"] = money });
		}

		/// <summary>An offer for a player of an AI club (user -1) at or above its price buys him at
		/// once; any other offer is stored on the player. A scouted player is bought for his price in
		/// tokens (the client's "BUY" fee), with whatever money is offered.</summary>
		private JsonObject makeOffer(JsonObject d)
		{
			JsonObject player = need("players", I(d, "player_id"));
			if (isMine(player)) throw new RequestFailed("my own player");
			int money = I(d, "money");
			JsonObject club = myClub;
			bool scouted = ints(transfer["scout_players"]).Contains(I(player, "id"));
			if ((money <= 0 && !scouted) || money < 0 || money > I(settings, "player_max_offer", int.MaxValue)) throw new RequestFailed("bad offer");
			if (I(club, "money") < money) throw new RequestFailed("not enough money");
			pay(club, "token", scouted ? I(player, "price") : I(settings, "price_for_make_offer"));
			JsonObject reply = new JsonObject();
			JsonObject seller = clubOfTeam(I(player, "team_id"));
			if (seller != null && I(seller, "user") == -1 && (scouted || money >= I(player, "price")))
			{
				JsonObject from = need("teams", I(player, "team_id"));
				JsonObject to = teamOf(I(club, "id"), "standard");
				leaveTeam(player, from);
				player["team_id"] = I(to, "id");
				pay(club, "money", money);
				addFinance(club, "transfers_in", money);
				seller["money"] = I(seller, "money") + money;
				put(reply, "teams", from, to);
				put(reply, "clubs", seller);
				reply["transfer"] = outgoing(transfer);
			}
			else
			{
				if (!(player["offers"] is JsonArray)) player["offers"] = new JsonArray();
				putOffer((JsonArray)player["offers"], club, money);
			}
			put(reply, "clubs", club);
			put(reply, "players", player);
			return reply;
		}

		/// <summary>The offer's owner pointer: (player, offer) for an offer id on any player.</summary>
		private JsonObject findOffer(int offerId, out JsonObject offer)
		{
			foreach (JsonObject player in arr("players"))
				if (player["offers"] is JsonArray offers)
					foreach (JsonNode o in offers)
						if (I(o, "id") == offerId)
						{
							offer = (JsonObject)o;
							return player;
						}
			throw new RequestFailed("no offer " + offerId);
		}

		/// <summary>My player moves to the offering club's standard team for the offer's money.</summary>
		private JsonObject acceptOffer(JsonObject d)
		{
			JsonObject offer;
			JsonObject player = findOffer(I(d, "offer_id"), out offer);
			if (!isMine(player)) throw new RequestFailed("not my player");
			JsonObject club = myClub;
			JsonObject buyer = need("clubs", I(offer, "club_id"));
			JsonObject to = teamOf(I(buyer, "id"), "standard");
			JsonObject from = need("teams", I(player, "team_id"));
			int money = I(offer, "money");
			leaveTeam(player, from);
			player["team_id"] = to == null ? 0 : I(to, "id");
			club["money"] = I(club, "money") + money;
			addFinance(club, "transfers_out", money);
			buyer["money"] = I(buyer, "money") - money;
			JsonObject reply = clubsReply();
			put(reply, "clubs", buyer);
			put(reply, "players", player);
			put(reply, "teams", from, to);
			return reply;
		}

		private JsonObject deleteOffer(JsonObject d)
		{
			JsonObject offer;
			JsonObject player = findOffer(I(d, "offer_id"), out offer);
			if (!isMine(player) && I(offer, "club_id") != I(myClub, "id")) throw new RequestFailed("not my offer");
			((JsonArray)player["offers"]).Remove(offer);
			JsonObject reply = new JsonObject();
			put(reply, "players", player);
			return reply;
		}

		//FINANCE AND STORE

		private JsonObject signForSponsorship(JsonObject d)
		{
			JsonObject sponsorship = need("sponsorships", I(d, "sponsorship_id"));
			JsonObject club = myClub;
			List<int> signed = ints(club["signed_sponsorships"]);
			if (signed.Contains(I(sponsorship, "id"))) throw new RequestFailed("already signed");
			signed.Add(I(sponsorship, "id"));
			club["signed_sponsorships"] = intArray(signed);
			club["money"] = I(club, "money") + I(sponsorship, "benefit_money");
			club["token"] = I(club, "token") + I(sponsorship, "benefit_token");
			addFinance(club, "sponsorship", I(sponsorship, "benefit_money"));
			JsonObject reply = clubsReply();
			put(reply, "sponsorships", sponsorship);
			return reply;
		}

		/// <summary>An in-game item: its (discounted while the campaign runs) price in tokens for its
		/// amount of a resource (a bundle gives health, morale and condition); success false when the
		/// tokens are short.</summary>
		private JsonObject buyStoreItem(JsonObject d)
		{
			JsonObject item = need("store", I(d, "store_item_id"));
			string resource = S(_types["store_item_type"], I(item, "type").ToString());
			if (resource == null || resource == "token") throw new RequestFailed("not an in-game item");
			JsonObject club = myClub;
			int price = I(item, "price");
			if (I(item, "discount_end_time", -1) > now() && I(item, "discount_ratio", -1) > 0)
				price = (int)Math.Round(price * (1 - I(item, "discount_ratio") / 100.0));
			if (I(club, "token") < price)
			{
				JsonObject failed = clubsReply();
				failed["success"] = false;
				return failed;
			}
			pay(club, "token", price);
			foreach (string r in resource == "bundle" ? new[] { "health", "morale", "condition" } : new[] { resource })
				club[r] = I(club, r) + I(item, "amount");
			return clubsReply();
		}

		/// <summary>A token pack bought in the platform store: a non-empty receipt for a known
		/// cross_store_id is valid and adds the pack's tokens.</summary>
		private JsonObject validateTransaction(JsonObject d)
		{
			string crossStoreId = S(d, "cross_store_id") ?? "";
			JsonObject item = null;
			foreach (JsonObject s in arr("store"))
				if (S(s, "cross_store_id") == crossStoreId && S(_types["store_item_type"], I(s, "type").ToString()) == "token") item = s;
			bool valid = item != null && !string.IsNullOrEmpty(S(d, "receipt"));
			JsonObject club = myClub;
			if (valid) club["token"] = I(club, "token") + I(item, "amount");
			JsonObject reply = clubsReply();
			reply["cross_store_id"] = crossStoreId;
			reply["is_validated"] = valid;
			return reply;
		}
	}
}

/*
 * Holds one fixture between two teams: team and league ids, timing, round and week, scores,
 * status, and each side's strategy, formation and set-piece taker lists, plus a per-player card
 * map. homeTeamObj, visitorTeamObj and leagueObj hold no objects; they look the stored ids up
 * through GameManager.instance proxies on every read, so that singleton must be ready first.
 */
using System;
using System.Collections.Generic;
using model.data.match;
using model.data.team;
namespace model.data.league{
	[Serializable]
	public class Fixture {
		public int id;
		public int home;
		public int visitor;
		public int match_time;
		public int round_no;
		public int score_home;
		public int score_visitor;
		public int status;
		/// <summary>
		/// Named values for status; a new Fixture's status is 0 and so reads as Schedule until set
		/// to Result (2).
		/// </summary>
		public static class Status { public const int Schedule = 0, Result = 2; }
		public int league;
		public int order_no;
		public int week_no;
		public Match match_history;
		public int group_no;
		public Strategy home_strategy;
		public Strategy visitor_strategy;

		public List<Formation> home_formation = new List<Formation>();
		public List<Formation> visitor_formation = new List<Formation>();
		public List<int> home_takers_penalty = new List<int>();
		public List<int> home_takers_freekick = new List<int>();
		public List<int> home_takers_corner = new List<int>();
		public List<int> visitor_takers_penalty = new List<int>();
		public List<int> visitor_takers_freekick = new List<int>();
		public List<int> visitor_takers_corner = new List<int>();

		/// <summary>
		/// Player.cardStat reads this map with a player id as key, taking the next fixture of that
		/// player's team and returning 0 when the id is absent.
		/// </summary>
		public Dictionary<int, int> cards = new Dictionary<int, int>();

		public Team homeTeamObj {
			get {
				return GameManager.instance.teamProxy.getDataById (home);
			}
		}

		public Team visitorTeamObj {
			get {
				return GameManager.instance.teamProxy.getDataById (visitor);
			}
		}

		public League leagueObj {
			get {
				return GameManager.instance.leagueProxy.getLeagueById (this.league);
			}
		}
	}
}

/*
 * Holds one match as a whole: team ids, scores, crowd and stadium, weather, each side's challenge
 * flag, per-side substitution and unavailable id lists, seven stat lists and the minute-grouped
 * event log. homeTeamObj and visitorTeamObj look the team ids up through GameManager's team proxy
 * on every read, with no caching.
 */
using System;
using System.Collections.Generic;
using model.data.team;
namespace model.data.match{
	[Serializable]
	public class Match {
		/// <summary>
		/// Starts at -1, not 0, so an instance whose id was never assigned keeps -1.
		/// </summary>
		public int match_id = -1;
		public int status;
		public int home;
		public int visitor;
		public int home_team_attack_ratio;
		public int home_score;
		public int visitor_score;
		public int attendance;
		public int stadium_capacity;
		public string stadium_name;
		public int weather_type;
		/// <summary>
		/// Named values for weather_type, 0 to 5; an unassigned weather_type is 0, which reads as
		/// sunny.
		/// </summary>
		public const int TYPE_WEATHER_SUNNY = 0, TYPE_WEATHER_PARTIALLY_CLOUDY = 1, TYPE_WEATHER_CLOUDY = 2, TYPE_WEATHER_RAINY = 3, TYPE_WEATHER_HEAVY_RAINY = 4, TYPE_WEATHER_SNOWY = 5;
		public int weather_temp;
		public bool home_challenge;
		public bool visitor_challenge;

		public List<int> home_substitutions = new List<int>();
		public List<int> visitor_substitutions = new List<int>();
		public List<int> home_unavailable = new List<int>();
		public List<int> visitor_unavailable = new List<int>();						
		public List<int> stats_goals = new List<int>();
		public List<int> stats_yellow = new List<int>();
		public List<int> stats_red = new List<int>();
		public List<int> stats_shoots = new List<int>();
		public List<int> stats_corners = new List<int>();
		public List<int> stats_fouls = new List<int>();
		public List<int> stats_saves = new List<int>();
		public List<MatchEventGroup> event_groups = new List<MatchEventGroup> ();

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
	}
}

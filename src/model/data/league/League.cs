/*
 * Holds a league's id, level, type string and winner team id, and names the known league type
 * strings; winnerTeamObj resolves winner_team through the team proxy on each read.
 */
using System;
using model.data.team;
namespace model.data.league{
	public class LeagueTypes {
		public const String FRIENDLY = "friendly";
		public const String U21 = "u21";
		public const String STANDARD = "standard";
		public const String CUP = "cup";
		public const String CHAMPIONS = "champions";

	}

	[Serializable]
	public class League {

		public int id;
		public int level;
		public string league_type;
		public int winner_team;

		public Team winnerTeamObj {
			get {
				return GameManager.instance.teamProxy.getDataById (winner_team);
			}
		}
	}
	
}

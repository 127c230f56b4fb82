/*
 * One team's row in a league table, with played, win, draw, loss, goal and point counts; teamObj
 * and leagObj resolve the team and league ids through GameManager proxies on every read.
 */
using System;
using System.Collections.Generic;
namespace model.data.league{
	[Serializable]
	public class Standing {
		public int id;
		public int order;
		public int team;
		public int group;
		public int league;
		public int played;
		public int win;
		public int draw;
		public int loss;
		public int goalsfor;
		public int goalsagainst;
		public int goaldifference;
		public int points;
		public List<int> last_matches;

		public model.data.team.Team teamObj {
			get {
				return GameManager.instance.teamProxy.getDataById (team);
			}
		}

		public League leagObj {
			get {
				return GameManager.instance.leagueProxy.getDataById (league);
			}
		}
	}
}

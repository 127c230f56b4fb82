/*
 * Keeps the loaded teams and tracks which team type of the player's club is current, "standard" by
 * default. The my* properties look up teams by the club id from clubProxy and a type string.
 * changeCurrentTeam switches the type and notifies onCurrentTeamChanged listeners.
 */
using System.Linq;
using UnityEngine;
using model.data;
using model.data.team;

namespace model
{
	public class TeamProxy : BaseProxy<Team>
	{
		public delegate void CurrentTeamChangedDelegate();

		public CurrentTeamChangedDelegate onCurrentTeamChanged;

		private string _currentTeamType = "standard";

		public TeamProxy() {
		}

		public override string name {
			get {return "teams";}
		}

		public Team myCurrentTeam {
			get{
				return getTeamByClubId(GameManager.instance.clubProxy.myClub.id, _currentTeamType);
			}
		}
		public Team myStandardTeam {
			get{
				return getTeamByClubId(GameManager.instance.clubProxy.myClub.id, "standard");
			}
		}
		public Team myU21Team {
			get{
				return getTeamByClubId(GameManager.instance.clubProxy.myClub.id, "u21");
			}
		}

		public void changeCurrentTeam(string currentTeamType) {
			_currentTeamType = currentTeamType;

			// This log line reads myCurrentTeam, so a team of the new type must already exist for
			// the club, because Find returns null when none matches.
			DebugUtil.LogJS("current Team : " + currentTeamType + " current Team id: " + this.myCurrentTeam.id + "my club name: "+this.myCurrentTeam.clubObj.name, DebugTags.CHECK_POINT);

			if(onCurrentTeamChanged != null) {
				onCurrentTeamChanged();
			}
		}
		public Team getTeamByClubId(int clubId, string type) {
			// Returns the first team that matches both the club id and the type, or null.
			return dataDic.Values.ToList().Find(item => item.club_id == clubId && item.type == type);
		}
	}
}

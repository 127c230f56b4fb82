/*
 * Keeps league standings and filters them by id, by group within a league, by league, or by team
 * and league type.
 */
using System.Collections.Generic;
using System.Linq;
using model.data.league;
using SimpleJSON;
using UnityEngine;

namespace model
{
    public class StandingProxy : BaseProxy<Standing>
    {
        public StandingProxy() {}

        public override string name { get { return "standings"; } }

        public Standing getStandingById(int standingId)
        {
            return dataDic[standingId];
        }

        public Dictionary<int, Standing> getStandingsByGroupId(int groupId, int leagId)
        {
            // A standing matches only when both its group and its league are equal to the
            // arguments.
            return dataDic.Where(item => item.Value.group == groupId && item.Value.league == leagId).ToDictionary(item => item.Value.id, item => item.Value);
        }

        public Dictionary<int, Standing> getStandingsByLeagId(int leagId)
        {
            return dataDic.Where(item => item.Value.league == leagId).ToDictionary(item => item.Value.id, item => item.Value);
        }

        public Standing getStandingByTeamId(int teamId, string leagType)
        {
            // Returns the first standing for this team whose league object has the given type. It
            // dereferences leagObj on each standing it checks, and yields Find's default value
            // when none matches.
            return dataDic.Values.ToList().Find(item => item.leagObj.league_type == leagType && item.team == teamId);
        }
    }
}

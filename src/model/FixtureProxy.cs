/*
 * Keeps the fixture records and filters them by fixture id, team, group, league id or league type.
 * Each filter returns a new dictionary keyed by fixture id.
 */
using System.Collections.Generic;
using System.Linq;
using model.data.league;
using SimpleJSON;

namespace model
{
    public class FixtureProxy : BaseProxy<Fixture>
    {
        public FixtureProxy()
        {
        }

        public override string name
        {
            get { return "fixtures"; }
        }

        public Fixture getFixtureById(int fixtureId)
        {
            return dataDic[fixtureId];
        }

        public Dictionary<int, Fixture> getFixturesByTeamId(int teamId)
        {
            // A team matches whether it plays at home or as visitor. ToDictionary keys on each
            // fixture's own id, so two entries with the same id would make it throw.
            return dataDic.Where(item => item.Value.home == teamId || item.Value.visitor == teamId).ToDictionary(item => item.Value.id, item => item.Value);
        }

        public Dictionary<int, Fixture> getFixturesByGroupId(int groupId)
        {
            return dataDic.Where(item => item.Value.group_no == groupId).ToDictionary(item => item.Value.id, item => item.Value);
        }


        public Dictionary<int, Fixture> getFixturesByLeagId(int leagId)
        {
            return dataDic.Where(item => item.Value.league == leagId).ToDictionary(item => item.Value.id, item => item.Value);
        }

        public Dictionary<int, Fixture> getFixturesByLeagType(string leagType)
        {
            // Dereferences leagueObj on every fixture, so each stored fixture must have its league
            // object set.
            return dataDic.Where(item => item.Value.leagueObj.league_type == leagType).ToDictionary(item => item.Value.id, item => item.Value);
        }
    }
}

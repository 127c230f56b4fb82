/*
 * Keeps league records and answers queries about a team's upcoming and past matches. The fixture
 * lists come from fixtureProxy. getLeagueById(-1) returns a built-in "friendly" league instead of
 * looking up a record.
 */
using System.Collections.Generic;
using System.Linq;
using model.data.league;
using SimpleJSON;
using UnityEngine;

namespace model
{
    public class LeagueProxy : BaseProxy<League>
    {
        /// <summary>
        /// A single shared instance: each getLeagueById(-1) call resets its id, type and level and
        /// returns the same object, so changes a caller makes to those fields are overwritten on
        /// the next call.
        /// </summary>
        private League _friendlyLeag = new League();

        public LeagueProxy()
        {
        }

        public override string name
        {
            get { return "leagues"; }
        }

        public League getLeagueById(int leagueId)
        {
            if (leagueId == -1)
            {
                _friendlyLeag.id = -1;
                _friendlyLeag.league_type = "friendly";
                _friendlyLeag.level = 0;
                return _friendlyLeag;
            }
            else
                return dataDic[leagueId];
        }
        public League getLeagueByType(string leagType)
        {
            return dataDic.Values.ToList().Find(item => item.league_type == leagType);
        }

        /// <summary>
        /// An empty leagType means any league. Fixtures are walked in match_time order, keeping
        /// those whose status is 0 or 1 and whose league matches, until count are kept. For
        /// example, with count 2 and sorted statuses [2, 0, 1, 0], the second and third fixtures
        /// are returned.
        /// </summary>
        public List<Fixture> findNextMatches(int teamId, int count = 1, string leagType = "")
        {
            List<Fixture> teamFixtures = GameManager.instance.fixtureProxy.getFixturesByTeamId(teamId).Values.ToList();
            List<Fixture> nextFixtures = new List<Fixture>();

            teamFixtures = teamFixtures.OrderBy(f => f.match_time).ToList();

            for (int i = 0; i < teamFixtures.Count; i++)
            {
                if (teamFixtures[i].status == 0 || teamFixtures[i].status == 1)
                    if (leagType == string.Empty || teamFixtures[i].leagueObj.league_type == leagType)
                        nextFixtures.Add(teamFixtures[i]);
                if (nextFixtures.Count == count)
                    break;
            }

            return nextFixtures;
        }

        public List<Fixture> findFixturesInHistory(int teamId, int startTime, int count = 1)
        {
            List<Fixture> teamFixtures = GameManager.instance.fixtureProxy.getFixturesByTeamId(teamId).Values.ToList();
            List<Fixture> prevFixtures = new List<Fixture>();
            // Keeps only fixtures that start strictly before startTime.
            prevFixtures = teamFixtures.FindAll(m => m.match_time < startTime);

            // With more than one earlier fixture, count is clamped and the list is sorted by time;
            // the last count entries are taken, giving the most recent in ascending order. For
            // example, 5 earlier fixtures with count 2 give GetRange(3, 2). With zero or one
            // fixture the list is returned unsorted and untrimmed.
            if (prevFixtures.Count > 1)
            {
                if (count > prevFixtures.Count)
                    count = prevFixtures.Count;
                prevFixtures = prevFixtures.OrderBy(m => m.match_time).ToList().GetRange(prevFixtures.Count - count, count);
            }

            return prevFixtures;
        }
    }
}

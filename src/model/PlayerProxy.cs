/*
 * Keeps the player records and splits a team's squad into the formation's players and everyone
 * else.
 */
using System.Collections.Generic;
using System.Linq;
using model.data;
using model.data.team;

namespace model
{
    public class PlayerProxy : BaseProxy<Player>
    {
        public PlayerProxy() { }

        public override string name { get { return "players"; } }

        public Player getPlayerById(int id)
        {
            return getDataById(id);
        }

        public Dictionary<int, Player> getPlayersByTeamId(int teamId)
        {
            return dataDic.Where(item => item.Value.team_id == teamId).ToDictionary(item => item.Value.id, item => item.Value);
        }

        /// <summary>
        /// Uses the given formation, or the team's own when none is passed. Formation slots are
        /// sorted by ascending y and resolved to players in that order. Returns an array with the
        /// formation players at [0] and the rest at [1]. For example, a 14-player squad with an
        /// 11-slot formation gives 3 in the second list.
        /// </summary>
        public List<model.data.team.Player>[] getPlayersByFormationOrder(int teamId,List<Formation> teamFormation = null)
        {
            Team team = GameManager.instance.teamProxy.getDataById(teamId);
            if (teamFormation == null)
                teamFormation = team.formation;

            List<model.data.team.Player> allPlayers = getPlayersByTeamId(team.id).Values.ToList();
            List<model.data.team.Player> firstEleven = new List<model.data.team.Player>();
            List<model.data.team.Player> subList = new List<model.data.team.Player>();

            List<Formation> sortedFormation = teamFormation.OrderBy(f => f.y).ToList();

            for (int i = 0; i < sortedFormation.Count; i++)
            {
                firstEleven.Add(GameManager.instance.playerProxy.getPlayerById(sortedFormation[i].player_id));
            }

            // Except removes any player equal to a formation player under Player's equality and
            // also drops duplicates from the remainder.
            subList = allPlayers.Except(firstEleven).ToList();

            return new List<model.data.team.Player>[] { firstEleven, subList };
        }
    }
}

/*
 * Holds the scene references to the formation, tactic and player-list pages and their scroll
 * pager, with no logic of its own.
 */
using UnityEngine;
using model.data.team;
using view.common;

namespace view.squadscreen
{
	public class SquadScreenVP : MonoBehaviour, IViewPresenter
	{
		public SquadFormationPageVP formationPage;
		public SquadTacticPageVP tacticPage;
		public SquadPlayerListPage playerListPage;
		public ScrollPaging pageView;
	}
}

/*
 * Builds the cup or champions view for the league type in leagType. onSceneReady creates the
 * CupScreen view and calls updateView, which either shows a blocking alert when the player has no
 * league of that type or regroups the fixtures of that type and passes them to the view's pages.
 * The two dictionaries are cleared and refilled on every update.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using view.cupscreen;
using model.data;
using model.data.league;
using controller.popup;
using view.popup;

namespace controller {
	public class CupScreenVC : BaseViewController<CupScreenVP>, IViewController {
		public string leagType;

		private Dictionary<int,Group> _groups = new Dictionary<int, Group>();
		private Dictionary<int,List<Fixture>> _fixtureAsRounds = new Dictionary<int, List<Fixture>>();

		public CupScreenVC () {
            
		}

		public void init () {
			loadScene (Scenes.Main);
		}

		public void destroy () {
		}

		public override void onSceneReady () {
			createView ("CupScreen");
			view.init ();
			updateView ();
		}

		public void updateView () {

			// The alert's close button is hidden, so its OK button, which returns to Overview, is
			// the only way out; the early return leaves the fixture pages untouched.
			if (leagType == "champions" && GameManager.instance.leagueProxy.getLeagueByType ("champions") == null) {
                controller.popup.AlertPopupVC alertVC = new controller.popup.AlertPopupVC(
                    AlertTypes.OK_DESCRIPTION,
                    "INFO",
                    "ALERT_NOT_IN_CHAMPION_LEAGUE");

                GameManager.instance.popupManager.show(alertVC);
                alertVC.view.closeBtn.gameObject.SetActive(false);

                alertVC.view.okBtn.onClick.AddListener(() => {
                    GameManager.instance.viewManager.changeView(ViewType.Overview, false);
                });
                return;
			}


			if (leagType == "cup" && GameManager.instance.leagueProxy.getLeagueByType ("cup") == null) {
                controller.popup.AlertPopupVC alertVC = new controller.popup.AlertPopupVC(
                    AlertTypes.OK_DESCRIPTION,
                    "INFO",
                    "ALERT_NOT_IN_CUP_LEAGUE");

                GameManager.instance.popupManager.show(alertVC);
                alertVC.view.closeBtn.gameObject.SetActive(false);

                alertVC.view.okBtn.onClick.AddListener(() => {
                    GameManager.instance.viewManager.changeView(ViewType.Overview, false);
                });
                return;
			}

			//리스트로 된걸 일일이 검사해서 전의 리스트에 추가해줌.
			_groups.Clear ();
			_fixtureAsRounds.Clear ();

			// Fixtures with group_no above -1 go to a Group keyed by that number; the rest go to a
			// round list keyed by round_no. For example, group numbers 0, 0, 1 and one -1 fixture
			// in round 3 give two groups and one round.
			var fixtureList = GameManager.instance.fixtureProxy.getFixturesByLeagType (leagType).Values.ToList ();

			for (int i = 0; i < fixtureList.Count; i++) {

				Fixture fixture = fixtureList [i];

				// Group
				if (fixture.group_no > -1) {
					if (!_groups.ContainsKey (fixture.group_no)) {
						_groups [fixture.group_no] = new Group ();
						_groups [fixture.group_no].id = fixture.group_no;
					}

					_groups [fixture.group_no].fixtures.Add (fixture);

				}
				// Round
				else {
					if (!_fixtureAsRounds.ContainsKey (fixtureList [i].round_no)) {
						_fixtureAsRounds [fixtureList [i].round_no] = new List<Fixture>();
					}
					_fixtureAsRounds [fixtureList [i].round_no].Add (fixtureList [i]);
				}
			}

			// With no groups the group page is hidden, and the group count passed below is 0.
			if (_groups.Count == 0) {
				// no group
				view.groupPage.gameObject.SetActive (false);
			} else {
				view.groupPage.updatePage (_groups);
			}


			view.updatePage (_fixtureAsRounds, _groups.Count);
			view.roundPage.updatePage (_fixtureAsRounds, _groups.Count);

		}

		UnityEngine.GameObject IViewController.getView () {
			return getView ();
		}
	}
}

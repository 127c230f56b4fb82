/*
 * Controller for the league standings screen, which shows the standings of the league that matches
 * the current team's type. updateView runs once after the view is created; no listeners are added,
 * so destroy has nothing to undo. The private highlight methods scroll the team list and aim
 * tutorial popups at all rows, at a range of rows or at our team's row. tutorAddSteps chains them
 * as substeps that call into whichever standings controller is current at that moment.
 */
using Facebook.Unity;
using UnityEngine;
using SimpleJSON;
using Ionic.Zlib;
using view.standingscreen;
using System.Linq;
using model.data.league;
using model.data;

namespace controller
{
    public class StandingScreenVC : BaseViewController<StandingScreenVP>, IViewController {
        
        public StandingScreenVC() {
        }
        
        public void init() {
            loadScene(Scenes.Main);            
        }
        
        public override void onSceneReady() {
            createView("StandingScreen");
            GameManager.instance.viewManager.header.updatePageIndicator("LEAGUE",0,0);
            view.init();
            updateView();
        }

        public void destroy() {
        }

        public void updateView() {
            int leagId;
            // Only the type "standard" selects the standard league; any other team type falls back
            // to the u21 league.
            if (GameManager.instance.teamProxy.myCurrentTeam.type == "standard") {
                leagId = GameManager.instance.leagueProxy.getLeagueByType("standard").id;
            }
            else {
                leagId = GameManager.instance.leagueProxy.getLeagueByType("u21").id;
            }
            view.updatePage(
                GameManager.instance.standingProxy.getStandingsByLeagId(leagId).Values.ToList()
            );
		}

        /// <summary>
        /// idx0 is the upper row and idx1 the lower one, and negative values count back from the
        /// end. Example: -4 and -1 with 20 rows become 16 and 19.
        /// </summary>
        void highlightRange(Tutor tutor, string text, int idx0, int idx1, float listPos) {
            view.common.ItemList list = view.teamList;
            list.moveTo(listPos);
            int cnt = view.getStandingsCount();
            bool descend = false;
            if (idx0 < 0) {
                descend = true;//맨밑에서 부터 검색범위를 정하므로 내림차순으로 타겟범위를 정해준다.
                idx0 += cnt;
                idx1 += cnt;
            }

            // The range is used only when both ends lie inside the list and idx0 < idx1; otherwise
            // the popup gets no highlight rectangle. For example, 0 to 3 with only 3 rows fails
            // because idx1 must be below 3.
            if (idx0 >= 0 && idx0 < idx1 && idx1 < cnt) {
                MinMax2 mm0 = list.getItemByIndex(idx0).GetComponent<RectTransform>().toViewport();
                MinMax2 mm1 = list.getItemByIndex(idx1).GetComponent<RectTransform>().toViewport();
                // Joins the two rows' viewport rectangles, taking min from row idx1 and max from
                // row idx0.
                mm1.max = mm0.max;
                tutor.setupPopup(text, mm1, null,
                    TutorHint.gravityBottom | TutorHint.gravityRight |
                    (descend ? TutorHint.verticalArrowReverse : TutorHint.verticalArrow)
                    );
            }
            else {
                tutor.setupPopup(text, MinMax2.zero, null,
                    TutorHint.gravityBottom | TutorHint.gravityRight |
                    TutorHint.verticalArrow
                    );
            }
        }
		void highlightAll(Tutor tutor, string text) {
			tutor.setupPopup(text, view.teamList.GetComponent<RectTransform>().toViewport(), null,
                TutorHint.gravityBottom | TutorHint.gravityRight |
                TutorHint.noArrow
                );
		}
		void highlightTeam(Tutor tutor, string text) {
			Standing standing;
			int index = view.getMyTeamIndex(out standing);
			view.common.ItemList list = view.teamList;
            // The scroll position is 1 - index/count; with 20 rows and our team at index 5 this
            // gives 0.75. On the same scale, the range steps pass 1 for the top rows and 0 for the
            // bottom rows.
            list.moveTo(1f - (float)index/(float)view.getStandingsCount());
            GameObject go = view.teamList.getItemByIndex(index);
			tutor.setupPopup(text, go.GetComponent<RectTransform>().toViewport(),null,
				TutorHint.gravityBottom | TutorHint.gravityRight |
				TutorHint.verticalArrow
			);
		}
		void highlightTeamExtra(Tutor tutor) {
			Standing standing;
            int index = view.getMyTeamIndex(out standing);
			view.common.ItemList list = view.teamList;
            list.moveTo(1f - (float)index/(float)view.getStandingsCount());
            GameObject go = view.teamList.getItemByIndex(index);
			tutor.setupPopup( "TUTOR_SS06_LEAGUE".Translate(), go.GetComponent<RectTransform>().toViewport(),null,
				TutorHint.gravityBottom | TutorHint.gravityRight |
				TutorHint.verticalArrow
			);
		}
		
	    public static string tutorStepInfo() {
	        return "TUTOR_POP_LEAGUE".Translate();
	    }
	
	    public static void tutorAddSteps(Tutor tutor) {
	        GameManager gm = GameManager.instance;
	        ViewManager vm = gm.viewManager;
	
	        Tutor.Step step = tutor.makeHeaderMenuButtonStep(ViewType.Standing, vm.header.view.leagueBtn, "TUTOR_SS01_LEAGUE".Translate(), tutorStepInfo());
        
	        step.addSubStep(delegate() {
	            StandingScreenVC vc = (vm.getCurrentView() as StandingScreenVC);
	            vc.highlightAll(tutor, "TUTOR_SS02_LEAGUE".Translate());
	        });
	        step.addSubStep(delegate() {
	            StandingScreenVC vc = (vm.getCurrentView() as StandingScreenVC);
	            vc.highlightTeam(tutor, "TUTOR_SS03_LEAGUE".Translate());
	        });
	        step.addSubStep(delegate() {
	            StandingScreenVC vc = (vm.getCurrentView() as StandingScreenVC);
	            // Top four rows with the list scrolled to 1, then the bottom four, counted from
	            // the end, with the list at 0.
	            vc.highlightRange(tutor, "TUTOR_SS04_LEAGUE".Translate(), 0, 3,1f);
	        });
	        step.addSubStep(delegate() {
	            StandingScreenVC vc = (vm.getCurrentView() as StandingScreenVC);
	            vc.highlightRange(tutor, "TUTOR_SS05_LEAGUE".Translate(), -4, -1,0f);
	        });
	        step.addSubStep(delegate() {
	            StandingScreenVC vc = (vm.getCurrentView() as StandingScreenVC);
	            vc.highlightTeamExtra(tutor);
	        });
	    }
	}
}

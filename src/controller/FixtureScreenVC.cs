/*
 * Drives the fixture screen: once the main scene is ready it creates the view, sets the header to
 * the fixtures page and fills the view with the current team's fixtures. The static helpers scan a
 * fixture list, either for any scheduled match or for a long enough unbroken run of results or of
 * scheduled matches. The tutorial setup uses those helpers to decide which popup sub-steps to
 * attach to the header's fixture button. Each sub-step runs later, looks up the current view
 * controller and asks its view for the screen region to highlight.
 */
using System.Collections.Generic;
using System.Linq;

using model.data.league;

using UnityEngine;

using view.fixturescreen;

namespace controller
{
    public class FixtureScreenVC : BaseViewController<FixtureScreenVP>, IViewController
    {
        public FixtureScreenVC() { }

        public void init()
        {
            loadScene(Scenes.Main);
        }

        public override void onSceneReady()
        {
            // The view must exist before init and updateView use this.view, so these calls stay in
            // this order.
            createView("FixtureScreen");
            GameManager.instance.viewManager.header.updatePageIndicator("FIXTURES", 0, 0);
            this.view.init();
            updateView();
        }

        public void destroy()
        {
        }

        public void updateView()
        {
            // Fixtures are the values the proxy returns for the current team, passed on in the
            // order that collection yields them; only the tutorial path sorts them by match time.
            List<Fixture> fixtures = GameManager.instance.fixtureProxy
                .getFixturesByTeamId(GameManager.instance.teamProxy.myCurrentTeam.id)
                .Values.ToList();
            this.view.updatePage(fixtures, GameManager.instance.teamProxy.myCurrentTeam);
        }

        public static bool hasNextMatch(List<Fixture> _fixtures)
        {
            // Returns true at the first scheduled fixture, so an empty list or one with no
            // scheduled match gives false.
            for (int idx = 0; idx < _fixtures.Count; idx++)
            {
                Fixture fix = _fixtures[idx];
                if (fix.status == Fixture.Status.Schedule)
                {
                    return true;
                }
            }
            return false;
        }

        public static bool hasPrevMatches(List<Fixture> _fixtures, int max = 4)
        {
            // Finds the first Result fixture, then walks forward to the last index of that
            // unbroken Result run, and passes when the run holds at least max fixtures. With four
            // Results followed by a Schedule, start is 0 and end ends at 3; 3 - 0 is not below 3,
            // so the result is true.
            int count = _fixtures.Count;
            int start = 0;
            for(; start < count; ++start)
            {
                if(_fixtures[start].status == Fixture.Status.Result)
                {
                    break;
                }
            }
            // With no Result at all, start equals count, this loop is skipped and the decrement
            // brings end back to count, so the return test fails.
            int end = 1 + start;
            for(; end < count; ++end)
            {
                if(_fixtures[end].status != Fixture.Status.Result)
                {
                    break;
                }
            }
            --end;
            return start < count && end < count && !(end - start < max - 1);
        }

        public static bool hasNextMatches(List<Fixture> _fixtures, int max = 4)
        {
            // Runs the same test as hasPrevMatches, applied to the first unbroken run of Schedule
            // fixtures instead of Result fixtures.
            int count = _fixtures.Count;
            int start = 0;
            for (; start < count; ++start)
            {
                if (_fixtures[start].status == Fixture.Status.Schedule)
                {
                    break;
                }
            }
            int end = 1 + start;
            for (; end < count; ++end)
            {
                if (_fixtures[end].status != Fixture.Status.Schedule)
                {
                    break;
                }
            }
            --end;
            return start < count && end < count && !(end - start < max - 1);
        }

        public static string tutorStepInfo()
        {
            return "TUTOR_POP_FIXTURE".Translate();
        }

        public static void tutorAddSteps(Tutor tutor)
        {
            GameManager gm = GameManager.instance;
            List<Fixture> fixtures = gm.fixtureProxy
                .getFixturesByTeamId(gm.teamProxy.myCurrentTeam.id)
                .Values.ToList();
            // Sorting by match time makes the run checks below count matches that are consecutive
            // in time.
            fixtures = fixtures.OrderBy(fix => fix.match_time).ToList();
            if(fixtures.Count > 0)
            {
                var vm = gm.viewManager;
                var head = tutor.makeHeaderMenuButtonStep(ViewType.Fixture, vm.header.view.fixtureBtn, "TUTOR_SS01_FIXTURE".Translate(), tutorStepInfo());
                if(hasNextMatch(fixtures))
                {
                    // The sub-step runs later, while the fixture screen is current. If the view
                    // cannot locate the next match, the popup falls back to the general fixture
                    // text with a zero region.
                    head.addSubStep(() =>
                    {
                        MinMax2 _points;
                        string date;
                        var vc = vm.getCurrentView() as FixtureScreenVC;
                        if(vc.view.getNextMatch(out _points, out date))
                        {
                            tutor.setupPopup("TUTOR_SS02_FIXTURE".Translate(date), _points);
                        }
                        else
                        {
                            tutor.setupPopup("TUTOR_SS01_FIXTURE".Translate(), MinMax2.zero);
                        }
                    });
                }
                if(hasNextMatches(fixtures))
                {
                    head.addSubStep(() =>
                    {
                        MinMax2 _points;
                        var vc = vm.getCurrentView() as FixtureScreenVC;
                        if (vc.view.getNextMatches(out _points))
                        {
                            tutor.setupPopup("TUTOR_SS03_FIXTURE".Translate(), _points);
                        }
                        else
                        {
                            tutor.setupPopup("TUTOR_SS01_FIXTURE".Translate(), MinMax2.zero);
                        }
                    });
                }
                if(hasPrevMatches(fixtures))
                {
                    head.addSubStep(() =>
                    {
                        MinMax2 _points;
                        var vc = vm.getCurrentView() as FixtureScreenVC;
                        if (vc.view.getPrevMatches(out _points))
                        {
                            tutor.setupPopup("TUTOR_SS04_FIXTURE".Translate(), _points);
                        }
                        else
                        {
                            tutor.setupPopup("TUTOR_SS01_FIXTURE".Translate(), MinMax2.zero);
                        }
                    });
                }
            }
        }

        GameObject IViewController.getView()
        {
            return getView();
        }
    }
}

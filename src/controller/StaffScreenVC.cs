/*
 * Controller for the staff screen. After the view is created and initialised, it lists the club's
 * staff sorted by type, and it redraws the same way whenever an upgrade_staff message arrives. The
 * listener added in onSceneReady is removed in destroy.
 */
using Facebook.Unity;
using UnityEngine;
using SimpleJSON;
using Ionic.Zlib;
using view.staffscreen;
using System.Linq;

namespace controller
{
    public class StaffScreenVC : BaseViewController<StaffScreenVP>, IViewController
    {



        public StaffScreenVC()
        {
        }

        public void init()
        {
            loadScene(Scenes.Main);

        }

        public void destroy()
        {
            Messenger.RemoveListener<JSONClass>("upgrade_staff", onStaffUpgraded);
        }

        public override void onSceneReady()
        {
            createView("StaffScreen");
            GameManager.instance.viewManager.header.updatePageIndicator("STAFF",0,0);
            Messenger.AddListener<JSONClass>("upgrade_staff", onStaffUpgraded);
            view.init();
            updateView();
        }

        public void updateView()
        {
            view.updatePage(GameManager.instance.clubProxy.myClub.staffObjs.Values.OrderBy(item => item.type).ToList());
        }

        private void onStaffUpgraded(JSONClass json)
        {
            updateView();
        }
    }
}

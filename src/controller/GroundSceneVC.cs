/*
 * Shows the club's ground and handles building upgrades. onSceneReady takes the ground proxy and
 * the view, hides the backdrop and header, subscribes to the upgrade and quick-complete responses,
 * starts one download coroutine per building, and wires the upgrade panel buttons. A button press
 * goes through upgradeBuilding, which checks the requirements and sends a server request. The
 * response handlers look the building up by id, then either rebuild it or remove its construction
 * site, and refresh the upgrade panel. createBuilding shows a construction site while an upgrade
 * is still running. For some types it also downloads a model and gives it to the view by type.
 * destroy removes the two message listeners.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using view.ground;
using model;
using model.data;
using model.data.ground;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using AssetBundles;
using SimpleJSON;

using BestHTTP;
using controller.popup;

namespace controller{
    public class GroundSceneVC : BaseViewController<GroundSceneVP>, IViewController
    {
        /// <summary>
        /// Assigned in onSceneReady; upgradeBuilding and both response handlers depend on it, so
        /// they only work after the scene is ready.
        /// </summary>
        private GroundProxy _groundProxy;
        
        private AssetBundle _bundle;

        public GroundSceneVC(){
            
        }

        public void init()
        {
            loadScene(Scenes.Ground);
        }

        public override void onSceneReady()
        {
            _groundProxy = GameManager.instance.groundProxy;
            view = GameObject.FindObjectOfType<GroundSceneVP>();
            view.onBuildingSelected += onBuildingSelected;

            GameManager.instance.viewManager.mainCanvasBack.gameObject.SetActive(false);
            GameManager.instance.viewManager.header.hideHeader(true);

            Messenger.AddListener<JSONClass>("upgrade_building", onUpgradeBuildingResponse);
            Messenger.AddListener<JSONClass>("quick_complete", onUpgradeQuickResponse);
            GameManager.instance.viewManager.mainCanvasBack.gameObject.SetActive(false);

            createAllBuildings();

            view.upgradePanel.upgradeBtn.onClick.AddListener(delegate () 
            {
                // Only one construction may run at a time: while the view reports a building in
                // construction, an alert naming that building is shown and no request is sent.
                if(view.buildingInConstruction != null)
                {
					var alertPopup = new AlertPopupVC(global::view.popup.AlertTypes.OK_DESCRIPTION, "INFO".Translate(), "GROUND_OTHER_CONSTRUCTION_PROGRESS".Translate(view.buildingInConstruction.title), true);
					GameManager.instance.popupManager.show(alertPopup);
                }
                else
                {
                    upgradeBuilding(view.upgradePanel.buildingData.type);
                }
            });
            // Quick complete does not check for a building in construction and goes straight to
            // upgradeBuilding with isQuick true.
            view.upgradePanel.quickCompleteBtn.onClick.AddListener(delegate () 
            {
                upgradeBuilding(view.upgradePanel.buildingData.type, true);
            });
            view.backBtn.onClick.AddListener(delegate ()
			{
                GameManager.instance.viewManager.changeView(ViewType.Overview);
			});

            GameManager.instance.viewManager.header.updatePageIndicator("GROUND", 0, 0);
        }

        public void destroy()
        {
            Messenger.RemoveListener<JSONClass>("upgrade_building", onUpgradeBuildingResponse);
            Messenger.RemoveListener<JSONClass>("quick_complete", onUpgradeQuickResponse);
        }

        public void updateView()
        {

        }
        
        void onBuildingSelected(string type)
        {
        }

        void createAllBuildings()
        {
            // The buildings are keyed by type name, and each of these eleven keys must exist or
            // the indexer throws KeyNotFoundException; every building gets its own coroutine, so
            // downloads run side by side.
            Dictionary<string, BaseBuilding> buildings = GameManager.instance.clubProxy.myClub.groundObjs;

            view.StartCoroutine(createBuilding(buildings["cafe"]));
            view.StartCoroutine(createBuilding(buildings["carpark"]));
            view.StartCoroutine(createBuilding(buildings["hospital"]));

            view.StartCoroutine(createBuilding(buildings["health"]));
            view.StartCoroutine(createBuilding(buildings["morale"]));
            view.StartCoroutine(createBuilding(buildings["physio"]));

            view.StartCoroutine(createBuilding(buildings["hotel"]));
            view.StartCoroutine(createBuilding(buildings["stadium"]));
            view.StartCoroutine(createBuilding(buildings["grass"]));

            view.StartCoroutine(createBuilding(buildings["store"]));
            view.StartCoroutine(createBuilding(buildings["training"]));
        }

        /// <summary>
        /// Quick mode uses the data for the current level, checks quick_require and sends the id of
        /// the club's running order for that building. Normal mode uses the data for level + 1,
        /// checks require and sends the type. Both paths log the building id.
        /// </summary>
        void upgradeBuilding(string buildingType, bool isQuick = false)
        {
            var dataInClub = GameManager.instance.clubProxy.myClub.groundObjs[buildingType];
            BaseBuilding buildingData;
            if(isQuick)
            {
                buildingData = _groundProxy.findBuilding(dataInClub.type, dataInClub.level);
                if(ClubProxy.requirementControl(buildingData.quick_require))
                {
                    var order = GameManager.instance.clubProxy.myClub.ground[buildingData.id];
                    GameManager.instance.serverConnector.quickCompleteReq(order.id);
                }
            }
            else
            {
                buildingData = _groundProxy.findBuilding(dataInClub.type, dataInClub.level+1);
                if(ClubProxy.requirementControl(buildingData.require))
                {
                    GameManager.instance.serverConnector.upgradeBuildingReq(buildingData.type);
                }
            }
            
            DebugUtil.LogJS("upgradeBuilding : " + buildingData.id + " isQuick: " + isQuick, new string[]{DebugTags.CHECK_POINT});
        }

        void onUpgradeBuildingResponse(JSONClass res)
        {
            Debug.Log("onUpgradeBuildingResponse  building_id: " + res["building_id"].AsInt);

            // The building_id in the response is mapped back through the ground proxy;
            // createBuilding then runs again so the construction site and model match the new
            // state.
            var myData = _groundProxy.getDataById(res["building_id"].AsInt);
            view.StartCoroutine(createBuilding(myData));
            view.showUpgradePanel(myData.type);
        }

        void onUpgradeQuickResponse(JSONClass res)
        {
            Debug.Log("onUpgradeQuickResponse  building_id: " + res["building_id"].AsInt);

            var myData = _groundProxy.getDataById(res["building_id"].AsInt);
            // A quick completion only removes the construction site and does not reload the model.
            view.removeConstruction();
            view.showUpgradePanel(myData.type);
        }

        IEnumerator createBuilding(BaseBuilding buildingData)
        {
            Order order;
            // A building with no order gets a new Order that starts at the current server time, so
            // the elapsed time is 0 and it counts as completed only if upgrade_needs_time is 0 or
            // less.
            if (GameManager.instance.clubProxy.myClub.ground.ContainsKey(buildingData.id))
            {
                order = GameManager.instance.clubProxy.myClub.ground[buildingData.id];
            }
            else
            {
                order = new Order();
                order.start_time = GameManager.instance.settingsProxy.serverTime;
            }

            DebugUtil.LogJS("createBuilding upgradeStartTime : " + order.start_time + " upgradeNeedsTime: " + buildingData.upgrade_needs_time + " serverTime: " + GameManager.instance.settingsProxy.serverTime, new string[] { DebugTags.CHECK_POINT });

            // The order found or made above decides whether a construction site shows.
            if(!isBuildingCompleted(buildingData, order))
            {
                view.createConstruction(buildingData, order);
            }

            // Only these seven types download a model; health, morale, physio and grass stop after
            // the construction check.
            if (buildingData.type != "cafe" && buildingData.type != "carpark" && buildingData.type != "hospital" && buildingData.type != "hotel" && buildingData.type != "stadium" && buildingData.type != "store" && buildingData.type != "training")
            {
                yield break;
            }

            GameObject newBuilding = null;
            // The bundle URL is the asset URL, then the platform name, then the building's
            // asset_name.
            Uri url = new Uri(GameManager.instance.settingsProxy.data.asset_url + Utility.GetPlatformName() + "/" + buildingData.asset_name);
            
            HTTPRequest req = new HTTPRequest(url);
            req.Send();
            yield return view.StartCoroutine(req);

            // On a failed or unsuccessful request the coroutine logs, disposes and stops; any
            // construction site created above stays in place.
            if (req.State != HTTPRequestStates.Finished || req.Response.IsSuccess == false)
            {
                DebugUtil.LogJS("createBuilding error url: " + req.Uri, new string[] { DebugTags.WARNING });
                req.Dispose();
                yield break;
            }

            AssetBundleCreateRequest abcr = AssetBundle.LoadFromMemoryAsync(req.Response.Data);
            yield return abcr;
            var bundle = abcr.assetBundle;
            // The bundle must contain an asset named "building"; if it is missing, the request and
            // bundle are released and no model is set.
            GameObject prefab = (GameObject)bundle.LoadAsset("building");

            if (prefab == null)
            {
                DebugUtil.LogJS("createBuilding asset building is null: " + buildingData.asset_name, new string[] { DebugTags.WARNING });
                req.Dispose();
                bundle.Unload(false);
                yield break;
            }
            newBuilding = GameObject.Instantiate(prefab);

            DebugUtil.LogJS("createBuilding asset downloaded: " + buildingData.asset_name, new string[] { DebugTags.CHECK_POINT });
            
            

            req.Dispose();
            bundle.Unload(false);
            // The bundle is unloaded with false so the instance keeps its meshes and textures, and
            // the view then places it by building type.
            view.setBuildingByType(buildingData.type, newBuilding);
        }

        bool isBuildingCompleted(BaseBuilding buildingData, Order order)
        {
            // Uses >=, so with start 1000 and needs 300, a server time of 1299 gives 299 and the
            // building is still under construction, while at 1300 it counts as completed.
            if(GameManager.instance.settingsProxy.serverTime - order.start_time >= buildingData.upgrade_needs_time)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}

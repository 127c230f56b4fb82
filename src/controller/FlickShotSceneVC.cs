/*
 * Runs the flick-shot training screen. init loads the field scene, and once that scene is ready,
 * onSceneReady finds its view, hides the main backdrop and header, wires the HUD buttons,
 * subscribes to connection changes and the "special_training" message, and starts downloading the
 * training building. Each score the view raises is sent to the server when online, and then the
 * field is set up again. destroy stops the view's coroutines and detaches the connection and
 * message handlers that onSceneReady attached.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using view.ground;
using model;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using AssetBundles;
using SimpleJSON;

using BestHTTP;
using model.data.training;
using view.field;
using controller.popup;

namespace controller{
    public class FlickShotSceneVC : BaseViewController<FlickShotSceneVP>, IViewController
    {
        /// <summary>
        /// Copied into the view's currentGameType in onSceneReady, so it must be set before the
        /// scene becomes ready.
        /// </summary>
        public SpecialTrainingType gameType;
        public bool trainingMode = true;


        public FlickShotSceneVC(){
            
        }

        public void init()
        {
            loadScene(Scenes.Field);
        }

        public override void onSceneReady()
        {
            GameManager.instance.serverConnector.onConnStatChanged += onConnStatChanged;

            view = GameObject.FindObjectOfType<FlickShotSceneVP>();
            view.onScore += onScore;
            view.currentGameType = gameType;

            GameManager.instance.viewManager.mainCanvasBack.gameObject.SetActive(false);
            GameManager.instance.viewManager.header.hideHeader(true);

            // The menu button reopens the mode popup with false, while the scene start opens it
            // with true.
            view.hud.menuBtn.onClick.AddListener(delegate ()
			{
                view.showModePopup(false);
			});
            
            view.hud.backBtn.onClick.AddListener(delegate ()
			{
                GameManager.instance.viewManager.showPreviousView();
			});

            view.hud.connectBtn.onClick.AddListener(delegate ()
			{
                GameManager.instance.serverConnector.loginReq();
			});

            view.hud.reportBtn.onClick.AddListener(delegate ()
            {
                // The report popup takes the view's player data and game type as they are at the
                // moment of the click.
                var popup = new FlickShotReportPopupVC();
                popup.playerData = view.playerData;
                popup.trainingType = view.currentGameType;
                GameManager.instance.popupManager.show(popup, true);
            });

            // The handler reads view, so destroy removes this listener again.
            Messenger.AddListener<JSONClass>("special_training", onSpecialTrainingResponse);

            view.StartCoroutine(createBuilding());

            view.showModePopup(true);

            // When the screen starts offline, the info panel is shown as not connected; later
            // changes arrive through onConnStatChanged.
            if (!GameManager.instance.serverConnector.isOnline)
            {
                view.hud.showServerInfoPanel(false);
            }
        }

        public void destroy()
        {
            view.StopAllCoroutines();
            GameManager.instance.serverConnector.onConnStatChanged -= onConnStatChanged;

            Messenger.RemoveListener<JSONClass>("special_training", onSpecialTrainingResponse);
        }

        void onScore(int playerId, int type, bool isGoal, int score)
        {
            // The score reaches the server only when online, but the field is rebuilt in both
            // cases, so play goes on offline.
            if (GameManager.instance.serverConnector.isOnline)
            {
                GameManager.instance.serverConnector.specialTrainingReq(playerId, type, isGoal, score);
            }
            view.setupField(view.currentGameType, view.playerData);
        }

        void onConnStatChanged(bool isSocketConnected, bool isSynced)
        {
            view.hud.showServerInfoPanel(isSocketConnected);
            view.setupField(view.currentGameType, view.playerData);
        }

        public void updateView()
        {

        }

        void onSpecialTrainingResponse(JSONClass res)
        {
            // A player condition of zero sends the user back to the mode popup with an alert; the
            // HUD player info is refreshed on every response.
            if(view.playerData.condition == 0)
            {
                view.showModePopup(true);
                var alertPopup = new AlertPopupVC(global::view.popup.AlertTypes.OK_DESCRIPTION, "INFO", "ALERT_NO_PLAYER_CONDITION");
                GameManager.instance.popupManager.show(alertPopup);
            }
            view.hud.updatePlayerInfo();
        }

        IEnumerator createBuilding()
        {
            // Reads the club's "training" ground object as a TrainingBuilding; the URL ends in
            // "/flickshot/" plus type, "_", level and "_big", so a level 2 building asks for a
            // file ending "_2_big".
            var buildingData = GameManager.instance.clubProxy.myClub.groundObjs["training"] as model.data.ground.TrainingBuilding;
            var order = GameManager.instance.clubProxy.myClub.ground[buildingData.id];
            Uri url = new Uri(GameManager.instance.settingsProxy.data.asset_url + Utility.GetPlatformName() + "/flickshot/" + buildingData.type + "_" + buildingData.level + "_big");
            
            HTTPRequest req = new HTTPRequest(url);
            req.Send();
            yield return view.StartCoroutine(req);

            // A request that did not finish or got an unsuccessful response is logged, disposed
            // and ends the coroutine with no building.
            if (req.State != HTTPRequestStates.Finished || req.Response.IsSuccess == false)
            {
                DebugUtil.LogJS("createBuilding error url: " + req.Uri, new string[] { DebugTags.WARNING });
                req.Dispose();
                yield break;
            }

            AssetBundleCreateRequest abcr = AssetBundle.LoadFromMemoryAsync(req.Response.Data);
            yield return abcr;
            var bundle = abcr.assetBundle;
            GameObject prefab = (GameObject)bundle.LoadAsset("building");

            if (prefab == null)
            {
                DebugUtil.LogJS("createBuilding asset building is null: " + buildingData.asset_name, new string[] { DebugTags.WARNING });
                req.Dispose();
                bundle.Unload(false);
                yield break;
            }
            var building = GameObject.Instantiate(prefab);

            DebugUtil.LogJS("createBuilding asset downloaded: " + buildingData.asset_name, new string[] { DebugTags.CHECK_POINT });


            // Unload(false) frees the bundle's own data but keeps the instantiated building and
            // the assets it uses.
            req.Dispose();
            bundle.Unload(false);
        }
    }
}

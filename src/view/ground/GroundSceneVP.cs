/*
 * Runs the 3D ground scene: tapping a building collider toggles a close-up on that building, and
 * tapping empty space returns to the overview. Awake maps seven colliders to building type names.
 * The same names are used as GameObject names, which GameObject.Find uses to pick the detail
 * target and to replace buildings. createConstruction starts the TimerControl, places a
 * construction marker at the building's collider and subscribes onNewBuildingProgressTimer. That
 * handler refreshes the upgrade panel's countdown and, once time runs out, removes the marker and
 * reopens the panel. checkCamView sets the orbit camera's target and offsets from the current
 * selection.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using model.data.finance;
using model.data.ground;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using view.common;

namespace view.ground
{
    public class GroundSceneVP : MonoBehaviour, IViewPresenter
    {
        public delegate void BuildingSelectedDelegate(string type); 

        /// <summary>
        /// This receives the selected building's name, or an empty string when the selection
        /// clears. It is invoked without a null check, so a handler must be assigned before the
        /// first tap.
        /// </summary>
        public BuildingSelectedDelegate onBuildingSelected = null;

        /// <summary>
        /// Maps each building's collider to its type name; getBuildingCollider searches the map the
        /// other way, from name to collider.
        /// </summary>
        private Dictionary<Collider, string> _buildingColliderDic = new Dictionary<Collider, string>();

        [HideInInspector]
        public OrbitCam orbitCam;

        [HideInInspector]
        public BaseBuilding buildingInConstruction;

        [HideInInspector]
        public TimerControl timerController;

        public Vector3 defaultCamLookAtPos;  
        public Camera mainCam;

        public UpgradePanelVP upgradePanel;

        public Transform[] boards;

        public BoxCollider stadCollider, hospitalCollider, trainingCollider, carparkCollider, hotelCollider, storeCollider, cafeCollider;

        public Button backBtn;

        public SubMenu subMenu;

        private GameObject _detailViewTarget;
        private GameObject _constructionVisual;

        /// <summary>
        /// Set when a press begins over UI, so that the matching release is not taken as a tap in
        /// the scene.
        /// </summary>
        private bool _isStartedOverGUI = false;        

        #region IViewPresenter implementation
        
        void Awake()
        {            
            buildingInConstruction=null;            
            timerController=GetComponent<TimerControl>();            
            // OrbitCam must sit on mainCam, because Start and checkCamView drive it through this
            // reference.
            orbitCam = mainCam.GetComponent<OrbitCam>();

            _buildingColliderDic[storeCollider] = "store";
            _buildingColliderDic[cafeCollider] = "cafe";
            _buildingColliderDic[carparkCollider] = "carpark";
            _buildingColliderDic[hospitalCollider] = "hospital";
            _buildingColliderDic[hotelCollider] = "hotel";
            _buildingColliderDic[stadCollider] = "stadium";
            _buildingColliderDic[trainingCollider] = "training";
        }    

        void Start ()
        {       
            // This replaces any value set in the inspector with a fixed overview point.
            defaultCamLookAtPos = new Vector3(3.0f, -2.5f, -60.0f);
            orbitCam.lookAtPos = defaultCamLookAtPos; 
			orbitCam.enabled = true;
			RenderSettings.fog = false;
            upgradePanel.gameObject.SetActive(false);
            // Nothing is selected yet, so this applies the overview framing.
            checkCamView();
        }

        void OnDestroy ()
        {
            onBuildingSelected = null;
            backBtn.onClick.RemoveAllListeners();
            StopAllCoroutines();
        }
        #endregion

        void Update()
        {
            // Press and release arrive in different frames: the press records whether it began
            // over UI, and the release acts on that.
            if(Input.GetMouseButtonDown(0))
            {
                if (Input.touchCount > 0) 
                {
                    // On touch devices the first touch's finger id is tested; otherwise the mouse
                    // pointer is tested.
                    _isStartedOverGUI = EventSystem.current.IsPointerOverGameObject( Input.GetTouch(0).fingerId );
                } 
                else 
                {
                    _isStartedOverGUI = EventSystem.current.IsPointerOverGameObject();
                }
            }
            else if(Input.GetMouseButtonUp(0))
            {
                // A release counts as a tap only if it did not start over UI and the orbit camera
                // turned by less than 0.05, so a drag that rotates the view selects nothing.
                if(_isStartedOverGUI == false &&
                    orbitCam.amountOfAngleChanged() < 0.05)
                {
                    RaycastHit hit;
                    Ray ray = mainCam.ScreenPointToRay(Input.mousePosition);
                    if (Physics.Raycast(ray, out hit))
                    {
                        // A hit on a collider outside the map changes no selection, but it still
                        // reaches checkCamView below.
                        if(_buildingColliderDic.ContainsKey(hit.collider))
                        {
                            // Tapping the selected building again deselects it, and tapping a
                            // different one selects it. The check compares GameObject names,
                            // because the target was found by name.
                            if(_detailViewTarget != null && _detailViewTarget.name == _buildingColliderDic[hit.collider])
                            {
                                _detailViewTarget = null;
                                showBoards(true);
                                // hide upgrade panel
                                showUpgradePanel(string.Empty);
                                // notify changeing for building
                                onBuildingSelected(string.Empty);
                                subMenu.hide();
                            }else{
                                // If no object has that name, the target becomes null while the
                                // boards, sub menu and listener are left as they were.
                                _detailViewTarget = GameObject.Find(_buildingColliderDic[hit.collider]);

                                if(_detailViewTarget != null)
                                {
                                    showBoards(false);
                                    subMenu.show(_detailViewTarget.transform.name);
                                    subMenu.transform.position = _detailViewTarget.transform.position;
                                    // The sub menu is placed at the building and lifted one unit
                                    // up.
                                    subMenu.transform.Translate(new Vector3(0.0f, 1.0f, 0.0f));
                                    // notify changeing for building
                                    onBuildingSelected(_detailViewTarget.transform.name);
                                }
                            }
                        }
                    } else {
                        // back view
                        _detailViewTarget = null;
                        showBoards(true);
                        showUpgradePanel(string.Empty);
                        onBuildingSelected(string.Empty);
                        subMenu.hide();
                    }
                    // This runs after every tap, so the camera follows whatever selection the tap
                    // left.
                    checkCamView();
                } else {
                  // A drag, or a press that began over UI, only resets the flag.
                  _isStartedOverGUI = false;
                }
            }
        }
            
        /// <summary>
        /// The close-up halves the overview distance (18 to 9) and lowers the height (13 to 6)
        /// while aiming at the selected building.
        /// </summary>
        void checkCamView(){
            if(_detailViewTarget == null)
            {
                orbitCam.lookAtPos = defaultCamLookAtPos;
                orbitCam.distanceOffSet = 18.0f;
                orbitCam.highOffSet = 13.0f;
            }else{
                orbitCam.lookAtPos = _detailViewTarget.transform.position;
                orbitCam.distanceOffSet = 9.0f;
                orbitCam.highOffSet = 6.0f;
            }
        }        
        
        /// <summary>
        /// Destroys any object already named after the type, then gives the new object that name so
        /// later Find calls and taps reach it. type must be one of the seven mapped names, because
        /// getBuildingCollider returns null for any other name.
        /// </summary>
        public void setBuildingByType(string type, GameObject newBuilding)
        {        
            GameObject oldBuild=GameObject.Find(type);
            if(oldBuild!=null)
            {
                Destroy(oldBuild);
            }
            newBuilding.name = type;
            newBuilding.transform.position = getBuildingCollider(type).transform.position;
        }

        public void createConstruction (BaseBuilding building, model.data.Order order)
        {
            this.buildingInConstruction = building;

            timerController.startTimer(order.start_time, building.upgrade_needs_time, GameManager.instance.settingsProxy.serverTime, building.id);
            // Removed first so that repeated constructions keep a single handler on the one timer.
            timerController.onTimer -= onNewBuildingProgressTimer;
            timerController.onTimer += onNewBuildingProgressTimer;

            string type = string.Empty;
            // Folds building types onto the seven collider names: health, morale and physio share
            // the hospital spot, and grass shares the stadium. An unknown type leaves the name
            // empty, so no collider matches and the method returns after the timer has started but
            // before any marker is placed.
            switch (building.type) {
                case "store":
                    type = "store";
                break;
                case "cafe":
                    type = "cafe";
                break;
                case "carpark":
                    type = "carpark";
                break;
                case "hospital":
                case "health":
                case "morale":
                case "physio":
                    type = "hospital";
                break;
                case "hotel":
                    type = "hotel";
                break;
                case "stadium":
                case "grass":
                    type = "stadium";
                break;
                case "training":
                    type = "training";
                break;
            }

            Collider buildingCollider = getBuildingCollider(type);
            if(buildingCollider == null)
                return;
            // The marker prefab is loaded by name from Resources, and its BilboardFaceToCam
            // component is given the orbit camera.
            _constructionVisual = GameObject.Instantiate(Resources.Load<GameObject>("ConstructionBuilding"));
            _constructionVisual.transform.position = buildingCollider.transform.position;
            _constructionVisual.GetComponent<common.BilboardFaceToCam>().cam = orbitCam.gameObject.GetComponent<Camera>();
        }

        /// <summary>
        /// Does a linear search over the map and returns the first collider mapped to type, or
        /// null.
        /// </summary>
        Collider getBuildingCollider(string type)
        {
            foreach(KeyValuePair<Collider, string> entry in _buildingColliderDic)
            {
                if(entry.Value == type)
                    return entry.Key;
            }
            return null;
        }

        public void removeConstruction ()
        {
            buildingInConstruction = null;
            // This only marks the timer as stopped. The tick handler stays subscribed, and
            // createConstruction keeps it to a single subscription.
            timerController.stopped = true;
            Destroy(_constructionVisual);
        }

        /// <summary>
        /// Runs on each tick: it updates the panel text only while the panel is shown, and on
        /// finish it removes the marker and reopens the panel for the completed building.
        /// </summary>
        void onNewBuildingProgressTimer (TimerControl timer)
        {
            // Remaining time above zero means construction is still running.
            if(timer.remainingTime > 0)
            {
                if(upgradePanel.gameObject.activeInHierarchy)
                {
                    // The label is cleared first so that the days part appears only when at least
                    // one day remains. For example, 90000 seconds reads as 1 DAYS 1 HOURS 0
                    // MINUTES, with each unit word translated.
                    upgradePanel.timerSlider.GetComponentInChildren<Text>().text=String.Empty;
                    upgradePanel.timerSlider.value = timerController.completedPercent;
                    TimeSpan ts = TimeSpan.FromSeconds((double)timer.remainingTime);
                    if (ts.Days > 0) {
                        upgradePanel.timerSlider.GetComponentInChildren<Text>().text = string.Format("{0} {1} ", ts.Days, "DAYS".Translate());
                    }
                    upgradePanel.timerSlider.GetComponentInChildren<Text>().text = upgradePanel.timerSlider.GetComponentInChildren<Text>().text + (string.Format("{0} {1} {2} {3}",ts.Hours, "HOURS".Translate(), ts.Minutes, "MINUTES".Translate()));
                }
            }
            else
            {
                // The building is fetched by the timer's id before removeConstruction clears the
                // construction state, and the panel then reopens for that building's type.
                BaseBuilding building=GameManager.instance.groundProxy.getDataById(timer.id);
                removeConstruction();
                showUpgradePanel(building.type);
            }
        }

        /// <summary>
        /// An empty or unknown type hides the panel. A known type shows the panel for that club
        /// building, passing false while that same building is under construction and true
        /// otherwise.
        /// </summary>
        public void showUpgradePanel(string type)
        {
            if(GameManager.instance.clubProxy.myClub.groundObjs.ContainsKey(type))
            {
                upgradePanel.gameObject.SetActive(true);

                BaseBuilding building=GameManager.instance.clubProxy.myClub.groundObjs[type];
                if(buildingInConstruction!=null && buildingInConstruction.id==building.id){
                    upgradePanel.show(building, false);
                }else{
                    upgradePanel.show(building, true);
                }
            }else{
                upgradePanel.gameObject.SetActive(false);
            }
        }

        private void showBoards(bool show)
        {
            // All boards toggle together: they are hidden during a close-up and shown again in the
            // overview.
            for(var i=0;i<boards.Length;i++){
                boards[i].gameObject.SetActive(show);
            }
        }
    }
}

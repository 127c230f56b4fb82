/*
 * Runs a flick-shot training round. Awake collects the named shoot areas. setupField creates the
 * game mode for the chosen type, places the ball at a random point in an area limited by
 * difficulty, and refreshes the HUD. FixedUpdate then reads swipes. Before the shot, a layer-8
 * raycast tracks a press and launches the ball through calcShootSpeed once the drag passes one
 * unit and moves up the screen. In flight, holding the pointer curves the ball until a 4 s timer
 * ends the round and calcScore reports through onScore.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using view.field.gamemodes;
using view.common;
using view.popup;
using controller.popup;
using DG.Tweening;
using model.data.training;
using model.data.team;



namespace view.field
{
    public class FlickShotSceneVP : MonoBehaviour, IViewPresenter
    {
        /// <summary>
        /// Rest height of the ball above the ground. It is used for placement here and as the
        /// lowest contact height in CornerTarget.
        /// </summary>
        public const float BallY = .13f;

        [HideInInspector]
        public float ballMoveThreshold;

        [HideInInspector]
        public bool trainingMode;

        [HideInInspector]
        public int maxDifficultyLevel;

        [HideInInspector]
        public SpecialTrainingType currentGameType;

        /// <summary>
        /// Reports the player id, the integer value of the training type, whether it was a goal,
        /// and the mode's score.
        /// </summary>
        public delegate void ScoreDelegate(int playerId, int type, bool isGoal, int score);
        public ScoreDelegate onScore;

        [HideInInspector]
        public Player playerData;

        [HideInInspector]
        public List<Transform> shootAreas = new List<Transform>();

        [HideInInspector]
        public Transform passArea;

        [HideInInspector]
        public Transform cornerArea;

        public BaseGameMode gameMode;

        public FlickShotHUD hud;
        public Camera sceneCam;
        public Camera guiCam;
        public GoalKeeper goalkeeper;
        public Transform goalPostTrans;

        public Ball ball;
        public ObstacleManager obstacleManager;
        public GameObject targetIndicator;

		/// <summary>
		/// Editor range 0–4, but Awake overwrites it with 3.
		/// </summary>
		[Range(0,4)]
        public int difficultyLevel;

        private Vector3 _startTouchPoint;
        private Vector3 _curveTouchPos;
        private Vector3 _touchDistance;
        /// <summary>
        /// Seconds of ball flight left before the round ends. setupField resets it to 4.
        /// </summary>
        private float _remainBallMovingEndTime;
        private float _remainPlayerControlTime;
        private float _touchStartTime;
        private float _swipeTimeDiff;
        private bool _isReadyToShoot;
        private bool _isMouseDown;
        private bool _isFinished;
        private Vector2 _oldMousePos;

        void Awake()
        {
            maxDifficultyLevel = 4;
            difficultyLevel = 3;
            trainingMode = true;
            // Order matters: the difficulty formula in setupField takes a prefix of this list.
            // GameObject.Find only returns active objects, so a missing or inactive name throws on
            // .transform.
            shootAreas.Add(GameObject.Find("CenterCloseArea").transform);
            shootAreas.Add(GameObject.Find("LeftCloseArea").transform);
            shootAreas.Add(GameObject.Find("RightCloseArea").transform);
            shootAreas.Add(GameObject.Find("CenterMidArea").transform);
            shootAreas.Add(GameObject.Find("LeftFarArea").transform);
            shootAreas.Add(GameObject.Find("RightFarArea").transform);
            shootAreas.Add(GameObject.Find("CenterFarArea").transform);
            passArea = GameObject.Find("PassArea").transform;
            cornerArea = GameObject.Find("CornerArea").transform;
        }

        void Start()
        {
            // Every scene start begins with a Corner round and no player data.
            setupField(SpecialTrainingType.Corner,null);
        }

        public void setupField(SpecialTrainingType gameType, Player playerData)
        {
            DebugUtil.LogJS(string.Format("SetupField trainingMode: {0} , gameMode: {1} ",trainingMode,gameType),DebugTags.CHECK_POINT);
            this.playerData = playerData;
            this.currentGameType = gameType;
            _isReadyToShoot = true;
            _isMouseDown = false;
            _remainBallMovingEndTime = 4;
            _remainPlayerControlTime = 15;
            _isFinished = false;

            if (trainingMode)
            {
                // The previous mode is destroyed before it is replaced.
                if (gameMode != null) gameMode.destroy();

                switch (gameType)
                {
                    case SpecialTrainingType.Freekick:
                        gameMode = new FreekickMode();
                        break;
                    case SpecialTrainingType.Penalty:
                        gameMode = new PenaltyMode();
                        break;
                    case SpecialTrainingType.Pass:
                        gameMode = new PassMode();
                        break;
                    case SpecialTrainingType.Corner:
                        gameMode = new CornerMode();
                        break;
                }

                gameMode.init();

                if (hud.configPanel.isActiveAndEnabled)
                {
                    hud.configPanel.refresh(difficultyLevel);
                }
                // Higher difficulty opens farther areas; at level 3 of 4 with 7 areas the upper
                // bound is 5, so indexes 0 to 4 (int Range excludes the bound), and level 4 opens all 7.
                int randomIndex = UnityEngine.Random.Range(0, (int)((float)difficultyLevel / maxDifficultyLevel * shootAreas.Count));
                MeshRenderer currentShootArea = shootAreas[randomIndex].GetComponent<MeshRenderer>();

                // A random point inside the area's horizontal bounds, at BallY above the bottom of
                // those bounds.
                Vector3 ballPosition = currentShootArea.bounds.min + new Vector3(UnityEngine.Random.value * currentShootArea.bounds.size.x, BallY, UnityEngine.Random.value * currentShootArea.bounds.size.z);

                gameMode.setup(ballPosition);
            }

             // The HUD is refreshed whether or not training mode is on.
             hud.updatePlayerInfo();
        }

        void OnDestroy()
        {
            onScore = null;
        }

        void FixedUpdate()
        {
            // After a round ends, input is ignored until setupField clears the flag.
            if (_isFinished) 
                return;
            float worldDist;
            Vector3 worldMousePos;
            if (Input.GetMouseButton(0))
            {
                // The UI check runs only while pressed, so presses on HUD controls never reach the
                // shot logic.
                bool uguiUsed = false;
                if (Input.touchCount > 0)
                {
                    uguiUsed = EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId);
                }
                else
                {
                    uguiUsed = EventSystem.current.IsPointerOverGameObject();
                }
                if (uguiUsed)
                {
                    return;
                }
            }
            if (Input.multiTouchEnabled && Input.touchCount > 1)
            {
                return;
            }

            // ball.enabled serves as the in-flight test.
            if (ball.enabled)
            { // ball moving
                _remainBallMovingEndTime -= Time.fixedDeltaTime;
                // At a 0.02 s fixed step, the 4 s timer ends the round after 200 steps.
                if (_remainBallMovingEndTime <= 0)
                {
                    DebugUtil.LogJS("time is ok",DebugTags.CHECK_POINT);
                    _isFinished = true;
                    calcScore();
                    // Only offline play starts the next round at once. Otherwise the scene stays
                    // finished.
                    if (!GameManager.instance.serverConnector.isOnline)
                    {
                        setupField(currentGameType, playerData);
                    }

                    return;
                }

                worldDist = Vector3.Distance(sceneCam.transform.position, ball.transform.position);

                worldMousePos = sceneCam.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, worldDist));

                if (Input.GetMouseButton(0))
                {
                    Vector3 power = new Vector3();
                    // Curve force is the horizontal offset from the ball to the pointer's world
                    // point at the ball's camera distance, scaled by curveMultiply and the step
                    // time.
                    power = ((worldMousePos - ball.transform.position) * BaseGameMode.ballMoveParams.curveMultiply * Time.fixedDeltaTime);
                    power.y = 0;
                    ball.curve(power);
                }
                _curveTouchPos = worldMousePos;
                _curveTouchPos.y = Input.mousePosition.y;
            }
            else if (_isReadyToShoot)
            { // ball not moving
                RaycastHit hit;
                Ray rawRay = sceneCam.ScreenPointToRay(Input.mousePosition);
                // Only colliders on layer 8 within 400 units count as shot surface. A press
                // elsewhere never starts a swipe.
                if (Physics.Raycast(rawRay, out hit, 400f, 1 << 8))
                {
                    // The first pressed frame records the ground point, screen position and real
                    // time of the press.
                    if (Input.GetMouseButton(0) && !_isMouseDown)
                    {

                        _isMouseDown = true;

                        _startTouchPoint = hit.point;
                        _oldMousePos = Input.mousePosition;
                        _touchStartTime = Time.realtimeSinceStartup;

                    }
                    else if (!Input.GetMouseButton(0))
                    {
                        _isMouseDown = false;
                    }
                    else if (Input.GetMouseButton(0))
                    {
                        _touchDistance = hit.point - _startTouchPoint;
                        _touchDistance.y = 0;
                        _swipeTimeDiff = Time.realtimeSinceStartup - _touchStartTime;

                        // Launch needs more than 1 unit of ground drag and a pointer higher on
                        // screen than at the press, since screen y grows upward. _oldMousePos
                        // keeps the press position.
                        if (_touchDistance.magnitude > 1.0f && _isMouseDown)
                            if (_oldMousePos.y - Input.mousePosition.y < 0)
                            {
                                _isMouseDown = false;
                                _isReadyToShoot = false;

                                Vector3 speed = calcShootSpeed();
                                ball.move(speed);
                                // In corner rounds the keeper does not react to the cross.
                                // CornerTarget passes it the redirected shot instead.
                                if (goalkeeper.isActiveAndEnabled && !(gameMode is CornerMode))
                                {
                                    goalkeeper.ballControl(speed);
                                }

                                sceneCam.GetComponent<FollowCam>().enabled = true;
                            }
                    }
                }
            }
        }

        Vector3 calcShootSpeed()
        {
            Vector3 speed = new Vector3();

            // The factor is 1/swipe time clamped to 4–5.5. So 0.2 s gives 5, 0.1 s gives 5.5, and
            // 0.5 s gives 4. Because the direction is normalized, drag length sets only the
            // direction.
            float swipeTimeFactor = 1 / _swipeTimeDiff;

            if ( swipeTimeFactor > 5.5f)
            {
                swipeTimeFactor = 5.5f;
            }
            else if (swipeTimeFactor < 4f)
            {
                swipeTimeFactor = 4f;
            }

            speed = _touchDistance.normalized * swipeTimeFactor * BaseGameMode.ballMoveParams.speedMultiply;
            // The axis is horizontal and perpendicular to the shot, so rotating about it pitches
            // the shot by slider angle / 2.5. The 0–45 slider range gives 0–18 degrees.
            Vector3 dir = Vector3.Cross(speed, Vector3.up);
            speed = Quaternion.AngleAxis(hud.attitudeSlider.angle / 2.5f, dir) * speed;

            DebugUtil.LogJS(string.Format("calcShootSpeed swipeTimeFactor: {0}, speed: {1}, swipeTimeDiff: {2} ",swipeTimeFactor,speed,_swipeTimeDiff));
            return speed;
        }

        public void showModePopup(bool forceToSelect = false)
        {
            // The popup receives the current type, and forceToSelect is passed through.
            FlickShotModePopupVC popupVC = new FlickShotModePopupVC();
            popupVC.gameMode = currentGameType;
            popupVC.forceToSelect = forceToSelect;
            GameManager.instance.popupManager.show(popupVC, false);
        }

        /// <summary>
        /// Score and result come from the active game mode and are sent only if someone subscribed
        /// to onScore.
        /// </summary>
        public void calcScore()
        {
            int score = gameMode.getScore();
            bool isGoal = gameMode.isGoal();
            
            if (null != onScore)
            {
                onScore(playerData.id, (int)currentGameType, isGoal, score);
            }
        }

        private float calcWidthRatio(float dist)
        {
            return dist / Screen.width;
        }

        private float calcHeightRatio(float dist)
        {
            return dist / Screen.height;
        }
    }
}

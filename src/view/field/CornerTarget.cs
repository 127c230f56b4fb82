/*
 * Runs a corner-kick receiver. When the ball is launched, it predicts where the flight passes
 * within reach, runs there, and times a finishing animation so a chosen body part meets the ball.
 * On contact it sends the ball toward the goal. Awake subscribes onBallMove to the scene ball.
 * onBallMove calls ballControl to fill _ballFinalPos, _ballArrivalTime and _ballFinalLandPos,
 * which the shoot coroutine and FixedUpdate then read. OnTriggerEnter redirects the ball at most
 * once per round, guarded by _isShot, and reset clears the flags for the next round.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using System.Collections;
using view.common;
using model.data.team;

namespace view.field
{
    public class CornerTarget : MonoBehaviour
    {
        // Animation Names

        private const string JUMP_HEAD_STATE = "Jump Head Shoot";
        /// <summary>
        /// Each shot name here is used twice: by Animator.Play as a state name and by shoot as a
        /// key into _clipLengths, so the state and its clip must carry the same name.
        /// </summary>
        private const string HEAD_STATE = "Head Shoot";
        private const string RIGHT_KICK_STATE = "Right Shoot";
        private const string BICYCLE_KICK_STATE = "Bicycle Shoot";
        private const string IDLE_STATE = "Idle";
        private const string RUN_STATE = "Run";
        private const string VOLEY_KICK_STATE = "Voley Shoot";
        private const string CHEERING = "Cheering";

        public Transform playerHead;
        public Transform playerRightFoot;

        /// <summary>
        /// When NoGravity is false and the player is not idle, FixedUpdate lowers the player toward
        /// y = 0. reset sets it back to true.
        /// </summary>
        private string _paramNoGravity = "NoGravity";
        private string _paramIsGoal = "IsGoal";

        private Animator _playerAnimator;
        private Ball _targetBall;
        private FlickShotSceneVP _fieldVP;
        private bool _isShot;
        private bool _isFinished;
        private bool _waitingToShoot;
        private bool _ballEngaged;
        /// <summary>
        /// Seconds after launch at which the predicted ball reaches _ballFinalPos. It is a multiple
        /// of the 0.05 s sampling step.
        /// </summary>
        private float _ballArrivalTime;
        /// <summary>
        /// Predicted contact point. Vector3.zero means no reachable sample was found, and
        /// onBallMove then skips the run.
        /// </summary>
        private Vector3 _ballFinalPos;
        /// <summary>
        /// The contact point projected to the ground (y = 0). It is the spot the player runs to and
        /// the reference for the 0.2 and 3 unit distance checks.
        /// </summary>
        private Vector3 _ballFinalLandPos;
        private float _gravitySpeed;
        /// <summary>
        /// Clip name to clip length in seconds, filled in Start from the animator controller.
        /// </summary>
        private Dictionary<string, float> _clipLengths;

        void Awake()
        {
            // Needs a FlickShotSceneVP in the scene with its ball assigned. The handler added here
            // is removed in OnDestroy.
            _fieldVP = FindObjectOfType<FlickShotSceneVP>();
            _targetBall = _fieldVP.ball;
            _targetBall.onBallMove += onBallMove;
            _playerAnimator = GetComponent<Animator>();
            _fieldVP.targetIndicator.SetActive(true);
        }

        void Start()
        {
            _clipLengths = new Dictionary<string, float>();
            RuntimeAnimatorController ac = _playerAnimator.runtimeAnimatorController;
            // Dictionary.Add throws on a repeated key, so each clip in the controller needs a
            // distinct name.
            for (int i = 0; i < ac.animationClips.Length; i++)
            {
                _clipLengths.Add(ac.animationClips[i].name, ac.animationClips[i].length);
            }
            // Places the indicator under the player's x and z while keeping the indicator's own
            // height. onBallMove hides it once the ball is launched.
            _fieldVP.targetIndicator.transform.position = new Vector3(transform.position.x, _fieldVP.targetIndicator.transform.position.y, transform.position.z);
        }

        void OnDestroy()
        {
            StopAllCoroutines();
            _targetBall.onBallMove -= onBallMove;
        }

        void onBallMove(Vector3 force)
        {
            // After this player has redirected the ball, later launches are ignored until reset.
            if (_isShot) return;
            ballControl(force);
            // shoot reads the values ballControl has just written, so ballControl must run first.
            StartCoroutine(shoot());
            // The player turns and runs only when a reachable point was found. FixedUpdate
            // switches back to Idle once the player is within 0.2 units of the ground spot.
            if (_ballFinalPos != Vector3.zero)
            {
                _playerAnimator.rootRotation = Quaternion.LookRotation(_ballFinalLandPos - transform.position);
                _playerAnimator.Play(RUN_STATE);
            }
            _fieldVP.targetIndicator.SetActive(false);
        }

        public void reset()
        {
            _isShot = false;
            _isFinished = false;
            _waitingToShoot = false;
            _ballEngaged = false;

            _playerAnimator.SetBool(_paramNoGravity, true);
            _playerAnimator.SetBool(_paramIsGoal, false);
        }

        void OnTriggerEnter(Collider coll)
        {
            if (_isShot) return;
            if (coll.gameObject.GetComponent<Ball>() != null)
            {
                // Set before redirecting, so later triggers and launches in this round return at
                // once.
                _isShot = true;
                // Aim point is the goal post position shifted sideways by a whole number from -4
                // to 3, because the int overload of Random.Range excludes its upper bound.
                Vector3 aimPos = _fieldVP.goalPostTrans.position + new Vector3(UnityEngine.Random.Range(-4, 4), UnityEngine.Random.Range(-1, 0), 0);
                Vector3 dir = aimPos - transform.position;
                // dir is not normalized, so farther receivers shoot harder. For example, an
                // incoming speed of 24 doubles dir, and a 20-unit gap gives 40 units of horizontal
                // force.
                Vector3 force = dir*(_fieldVP.ball.ballRigidBody.velocity.magnitude/12);
                force.y = _fieldVP.ball.ballRigidBody.velocity.y + UnityEngine.Random.Range(3, 0);
                _fieldVP.ball.ballRigidBody.velocity = Vector3.zero;
                _fieldVP.ball.move(force);
                // The goalkeeper gets the same force so it can react to the redirected shot, and
                // the follow camera is pointed at the aim point.
                _fieldVP.goalkeeper.ballControl(force);
                _fieldVP.sceneCam.GetComponent<FollowCam>().targetPos = aimPos;
            }
        }

        void FixedUpdate()
        {
            // Ends the run when the player is within 0.2 units of the ground landing spot.
            if (_playerAnimator.GetCurrentAnimatorStateInfo(0).shortNameHash==Animator.StringToHash(RUN_STATE) && Vector3.Distance(_ballFinalLandPos, transform.position) <0.2f)
            {
                _playerAnimator.Play(IDLE_STATE);
            }

            // While idle, IsGoal mirrors the game mode's result on every physics step, so the
            // controller can react whenever the mode reports a goal.
            if (_playerAnimator.GetCurrentAnimatorStateInfo(0).shortNameHash == Animator.StringToHash(IDLE_STATE))
            {
                _playerAnimator.SetBool(_paramIsGoal, _fieldVP.gameMode.isGoal());
            }

            else if (!_playerAnimator.GetBool(_paramNoGravity))
            {
                // Sinks 1.3 units per second, which is 0.026 per step with a 0.02 s fixed step.
                // The clamp checks the position before lowering, so a step from 0.01 ends at
                // -0.016 and the next step sets it to 0.
                Vector3 currentPos = transform.position;
                if (transform.position.y > 0f)
                {
                    currentPos.y -= 1.3f * Time.fixedDeltaTime;
                }
                if (transform.position.y < 0f)
                {
                    currentPos.y = 0f;
                }
                transform.position = currentPos;
            }
        }

        public void ballControl(Vector3 force)
        {
            // Cleared first so that "nothing found" is always reported as zero.
            _ballFinalPos = Vector3.zero;
            float ivy = force.y;
            float g = Physics.gravity.y;
            float time;
            Vector3 pos = new Vector3();
            float distance;
            float targetDist = -1f;
            // Treats force as the initial velocity of a drag-free parabola from the ball's current
            // position. It samples every 0.05 s for up to 300 samples, which is 15 s.
            for (int i = 0; i < 300; i++)
            {
                time = i * 0.05f;
                pos.x = force.x * time + _targetBall.transform.position.x;
                pos.z = force.z * time + _targetBall.transform.position.z;
                pos.y = ivy * time + 0.5f * g * Mathf.Pow(time, 2) + _targetBall.transform.position.y;
                distance = Vector3.Distance(pos, transform.position);
                // A sample qualifies only when it is within 5 units of the player and less than
                // 2.6 above the player's feet.
                if (distance < 5f)
                {
                    if (pos.y - transform.position.y < 2.6f)
                    {
                        // Keeps the nearest qualifying sample. The first qualifying sample that is
                        // farther than the best ends the search. For example, distances 4.8, 3.1,
                        // 3.4 stop at 3.4 and keep 3.1.
                        if (targetDist == -1f || distance < targetDist)
                        {
                            targetDist = distance;
                            _ballFinalPos = pos;
                            _ballArrivalTime = time;
                            // The contact point is never set below the ball's rest height BallY.
                            if (_ballFinalPos.y < FlickShotSceneVP.BallY)
                            {
                                _ballFinalPos.y = FlickShotSceneVP.BallY;
                            }
                        }
                        else
                        {
                            break;
                        }
                    }
                }
            }
            _ballFinalLandPos = _ballFinalPos;
            _ballFinalLandPos.y = 0f;
        }
        /// <summary>
        /// The DOTween move started at the end of shoot.
        /// </summary>
        Tweener jumpTween;
        IEnumerator shoot()
        {
            string animName;
            Transform playerPart;
            // Chooses the move by contact height. Above 1.5 it is a header. From 0.8 to 1.5 it is
            // a volley. At 0.8 or lower it is a right-foot kick. In the two upper bands, a contact
            // point behind the player along z gives a bicycle kick instead.
            if (_ballFinalPos.y > 1.5f)
            {
                if (_ballFinalPos.z < transform.position.z)
                {
                    animName = BICYCLE_KICK_STATE;
                    playerPart = playerRightFoot;
                }
                else
                {
                    animName = HEAD_STATE;
                    playerPart = playerHead;
                }
            }
            else if (_ballFinalPos.y > 0.8f)
            {
                if (_ballFinalPos.z < transform.position.z)
                {
                    animName = BICYCLE_KICK_STATE;
                    playerPart = playerRightFoot;
                }
                else
                {
                    animName = VOLEY_KICK_STATE;
                    playerPart = playerRightFoot;

                }
            }
            else
            {
                animName = RIGHT_KICK_STATE;
                playerPart = playerRightFoot;
            }


            // Throws KeyNotFoundException if no clip carries the chosen state's name.
            float animTime = _clipLengths[animName];
            // Waits so the clip ends as the ball arrives. For example, arrival at 1.4 s with a 0.9
            // s clip waits 0.5 s. A clip longer than the flight starts after one frame and ends
            // late.
            float timeDiff = _ballArrivalTime - animTime;

            if (timeDiff > 0)
            {
                yield return new WaitForSeconds(timeDiff);
            }
            else
            {
                yield return null;
            }
            // Gives up if the player is still more than 3 units from the landing spot after the
            // wait. _ballEngaged then stays false.
            if (Vector3.Distance(_ballFinalLandPos, transform.position) > 3)
            {
                yield break;
            }
            _ballEngaged = true;

            // The goal position is flattened to y = 0 so the player turns only about the vertical
            // axis.
            Vector3 goalPostLandPos = _fieldVP.goalPostTrans.position;
            goalPostLandPos.y = 0;
            Vector3 ballCurrentLandPos = _targetBall.transform.position;
            ballCurrentLandPos.y = 0;


            _playerAnimator.rootRotation = Quaternion.LookRotation(goalPostLandPos - transform.position);
            // Plays the last frame and waits one frame so the pose is applied. finalPos is then
            // where the root must be for the body part to sit on the contact point. If the foot
            // ends 0.6 ahead of the root, the root stops 0.6 short of the contact point.
            _playerAnimator.Play(animName, 0, 1f);
            yield return null;
            Vector3 finalPos = _ballFinalPos - playerPart.position + transform.position;
            // Restarts the clip from frame 0, then moves the root linearly over the clip's length
            // so it reaches finalPos as the clip ends.
            _playerAnimator.Play(animName, 0, 0f);
            yield return null;
            jumpTween = transform.DOMove(finalPos, animTime).SetEase(Ease.Linear);
        }
    }
}

/*
 * A goalkeeper character predicts where a kicked ball will reach the goal-post layer and plays a
 * dive animation timed to meet it there. ballControl raycasts the kick's horizontal direction
 * against that layer and uses projectile motion to estimate the ball's height and arrival time. It
 * stores both and starts the jump coroutine, which picks a dive clip from the offset to that
 * point, holds it until it will finish on time, then pulls the chosen hand to the target.
 * FixedUpdate then raises that hand's IK weight as the ball nears, and OnAnimatorIK applies it.
 * Update adds a simple fall whenever the keeper is not idle and NoGravity is off, and setup resets
 * the pose and per-shot state between shots.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace view.field
{
    public class GoalKeeper : MonoBehaviour
    {
        [HideInInspector]
        public bool ballSaved = false;

        public Ball targetBall;
        public GoalPostTarget goalPost;
        public Vector3 defaultPos = new Vector3(25f,0f,99.32f);
        public static int IdleState = Animator.StringToHash("Idle");
        
        private string _paramNoGravity = "NoGravity";//bool

        private Animator _anim;
        
        private Vector3 _ballFinalPos;

        private float _gravitySpeed = 0f;

        private float _leftHandTargetWeight = 0f;
        private float _rightHandTargetWeight = 0f;
        /// <summary>
        /// Layer mask with only bit 9 set, so the raycast in ballControl can hit nothing but the
        /// goal-post layer.
        /// </summary>
        private int _goalPostCollMask = 1 << 9;//GoalPost
        private bool _ballEngaged = false;
        private float _ballArrivalTime = 0f;
        private AvatarTarget hand;
        /// <summary>
        /// Largest sideways offset the keeper can reach; targets farther out are pulled back to
        /// this distance before matching.
        /// </summary>
        private float _jumpingRange = 3.8f;

        private Dictionary<string,float> _clipLengths;

        private void Awake()
        {
            _anim = GetComponent<Animator>();

            _clipLengths = new Dictionary<string,float>();

            setup();
        }

        // Use this for initialization
        void Start()
        {

        }

        public void setup()
        {
            // Rebind resets the Animator's bindings and state before the transform and per-shot
            // flags below are restored.
            _anim.Rebind();

            //Set Idle
            transform.position = defaultPos;
            //Turn default var value
            _leftHandTargetWeight = 0f;
            _rightHandTargetWeight = 0f;
            _gravitySpeed = 0f;
            _ballEngaged = false;
            _ballArrivalTime = 0f;
            //Animator var value
            ballSaved = false;
            // While NoGravity is true, Update applies no fall, even during a non-idle animation.
            _anim.SetBool(_paramNoGravity, true);

            gameObject.transform.rotation = Quaternion.Euler(0,180,0);
        }

        public IEnumerator jump()
        {
            DebugUtil.LogJS("jump");
            yield return null;
            
            //Get Direction
            Vector3 ballGoalDist = _ballFinalPos - this.transform.position;

            string jumpHigh = null;
            hand = AvatarTarget.LeftHand;
            //Set Trigger by Distance
            {
                string jumpDir;
                // Example: an x offset of 2.5 gives "Left" with the left hand, and 0.5 gives
                // "Center" while hand keeps its LeftHand default.
                if(ballGoalDist.x > (1.7f))
                {
                    jumpDir = "Left";
                    hand = AvatarTarget.LeftHand;
                }else if(ballGoalDist.x < (-1.7f))
                {
                    jumpDir = "Right";
                    hand = AvatarTarget.RightHand;
                }else
                {
                    jumpDir = "Center";
                }

                // Heights of exactly 0.8 or 1.8, or 3 and above, match no band, so jumpHigh stays
                // null and no dive is played or engaged.
                if(ballGoalDist.y > (1.8f) && ballGoalDist.y < (3f))//high
                {
                    jumpHigh = "High";
                }else if(ballGoalDist.y > (0.8f) && ballGoalDist.y < (1.8f))//mid
                {
                    jumpHigh = "Mid";
                }else if(ballGoalDist.y < (0.8f))//low
                {
                    jumpHigh = "Low";
                }

                if(jumpHigh != null)
                {
                    string animName = "Jump " + jumpHigh + " " + jumpDir;

                    _anim.Play(animName);
                    // The clip is frozen on its first frame, and one frame is yielded so its clip
                    // info can be read.
                    _anim.speed = 0f;

                    yield return null;

                    // Example: an arrival time of 1.2 s and a 0.9 s clip wait 0.3 s before
                    // playing, so the clip ends as the ball arrives; a longer clip starts after
                    // one frame.
                    float timeDiff = _ballArrivalTime - _anim.GetCurrentAnimatorClipInfo(0)[0].clip.length;

                    if(timeDiff > 0f)
                    {
                        yield return new WaitForSeconds(timeDiff);
                    }else
                    {
                        yield return null;
                    }

                    _anim.speed = 1f;
                    
                    DebugUtil.LogJS("animName: "+animName + " hand::"+hand + " timeDiff:"+timeDiff +" animLength: "+_anim.GetCurrentAnimatorClipInfo(0)[0].clip.length +" ballArriveTime: "+_ballArrivalTime, DebugTags.CHECK_POINT);
                    
                    //jumping Range
                    if(Mathf.Abs(ballGoalDist.x) - _jumpingRange > 0)
                    {
                        if(ballGoalDist.x > 0)
                        {
                           // Example: an x offset of 5 moves the target back by 1.2 to sit 3.8
                           // from the keeper; for -5 the else branch moves it forward by 1.2.
                           _ballFinalPos.x -= ballGoalDist.x - _jumpingRange;
                        }else
                        {
                           _ballFinalPos.x -= ballGoalDist.x + _jumpingRange;
                        }
                    }
                    
                    // Moves the body so the chosen hand reaches the target in x and y only, with
                    // rotation weight 0, between 0 and 0.9 of the clip's normalized time.
                    _anim.MatchTarget(_ballFinalPos, Quaternion.identity, hand, new MatchTargetWeightMask(new Vector3(1, 1, 0), 0f), 0f, 0.9f);

                    _ballEngaged = true;
                }
            }
        }

        void FixedUpdate()
        {
            //HandOnTarget
            if(_ballEngaged)
            {
                float ballDist = Vector3.Distance(targetBall.transform.position, this.transform.position);

                if(hand == AvatarTarget.LeftHand)
                {
                    // Weight grows as the ball nears: at 3 units it is 0.1, at 0.3 units it
                    // reaches 1.
                    _leftHandTargetWeight = 0.3f/ballDist;
                }else if(hand == AvatarTarget.RightHand)
                {
                    _rightHandTargetWeight = 0.3f/ballDist;
                }
            }
        }

        // Update is called once per frame
        void Update()
        {
            bool noGravity = _anim.GetBool(_paramNoGravity);

            //Flight
            if(_anim.GetCurrentAnimatorStateInfo(0).shortNameHash != IdleState)
            {
                var finalPosition = transform.position;

                if(!noGravity)
                {
                    if(transform.position.y > 0)
                    {
                        // The fall speed grows by 0.41 per second and is subtracted from height
                        // each frame, and the height is then held at no less than 0.
                        _gravitySpeed += 0.41f*Time.deltaTime;
                        finalPosition.y -= _gravitySpeed;
                    }
                }
  
                if(finalPosition.y < 0)
                {   
                    finalPosition.y = 0;
                }
                
                transform.position = finalPosition;
            }
        }

        private void OnAnimatorIK()
        {
            //LeftHand
            _anim.SetIKPositionWeight(AvatarIKGoal.LeftHand, _leftHandTargetWeight);
            _anim.SetIKPosition(AvatarIKGoal.LeftHand, targetBall.transform.position);
            
            //RightHand
            _anim.SetIKPositionWeight(AvatarIKGoal.RightHand, _rightHandTargetWeight);
            _anim.SetIKPosition(AvatarIKGoal.RightHand, targetBall.transform.position);
        }

        public void ballControl(Vector3 force)
        {
            //keep reference
            Vector2 flattenVec2 = new Vector2(force.x,force.z);
            // Horizontal speed, used as the constant rate across the ground to reach the post.
            float Vxz = Mathf.Sqrt(Vector2.SqrMagnitude(flattenVec2));
            float Vy = force.y;

            //x,z
            force.y = 0;

            //Raycast hit the goalPost
            // Bit shift the index of the layer (9) to get a bit mask
            // This would cause only the GoalPost layer to be hit by raycast
            RaycastHit hit;

            // if the Ball hit GoalPost
            if (Physics.Raycast(targetBall.transform.position, force.normalized, out hit, 500f, _goalPostCollMask))
            {
                DebugUtil.LogJS(string.Format("Ray Hit: {0}" , hit.point.ToString()));
            }else
            {
               // With no goal-post hit there is no prediction and no dive.
               return;
            }
            float a = Physics.gravity.y;
            
            float d = Vector3.Distance(hit.point, targetBall.transform.position);

            // Example: a post 20 units away at a horizontal speed of 25 gives t = 0.8 s.
            float t = d / Vxz;

            //Act, d = Vyt + 1/2 * a * t^2
            float dy = (Vy * t) + (0.5f * a * Mathf.Pow(t, 2)) + targetBall.transform.position.y;

            // A predicted height below the ball's resting height is raised to it.
            if(dy < FlickShotSceneVP.BallY)
            {
                dy = FlickShotSceneVP.BallY;
            }

            _ballFinalPos = new Vector3(hit.point.x, dy, hit.point.z);
            // jump compares this time with the dive clip's length to decide how long to hold the
            // clip.
            _ballArrivalTime = t;

            DebugUtil.LogJS(string.Format("Vy: {0}, a: {1}, d: {2}, t: {3}, VxzMagnitude: {4}, Dy: {5}", Vy,a,d,t,Vxz,dy));
            
            StartCoroutine(jump());
        }
    }
}

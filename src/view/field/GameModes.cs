/*
 * Sets up the two shot modes, corner and free kick, on the shared flick-shot scene and reports
 * their results. Each mode needs init first to find the scene object. Its setup then goes through
 * setupScene, which resets obstacles, ball, goalkeeper and camera, before the mode adds its own
 * targets and player wall. Score and goal state come from the goal post's GoalPostTarget, which
 * setup resets each round.
 */
using UnityEngine;
using DG.Tweening;

namespace view.field
{
	namespace gamemodes {
	    public class BallMoveParams {
	        public float curveMultiply          = 70f;
	        public float curveAirMultiply       = 550f;
	        public float speedMultiply          = 6f;			
	    }

		public abstract class BaseGameMode  {
            /// <summary>
            /// A single static instance, so a change made through any mode is seen by every mode.
            /// </summary>
            public static BallMoveParams    ballMoveParams = new BallMoveParams();

 			public Vector3                  targetPos;
		    protected FlickShotSceneVP      flickShotVP;

            /// <summary>
            /// Must run before setup, because setupScene and both modes' setup methods read
            /// flickShotVP.
            /// </summary>
            public virtual void init() {
                flickShotVP = GameObject.FindObjectOfType<FlickShotSceneVP>();
            }

		    public abstract int getScore();
		    public abstract bool isGoal();
		    public abstract void destroy();
		    public abstract void setup(Vector3 ballPos);

            /// <summary>
            /// The obstacle container is reset first, so each mode's wall has a parent. The camera
            /// is placed at the ball and aimed at the target. It then moves 3 back and 1.7 up along
            /// its own axes and pitches down 13 degrees. FollowCam stays disabled, with its target
            /// and ball filled in.
            /// </summary>
            protected void setupScene(Vector3 ballPos, Vector3 targetPos) {
                DebugUtil.LogJS("FieldSceneVP resetScene" , DebugTags.CHECK_POINT);
                this.targetPos = targetPos;

                flickShotVP.obstacleManager.reset(targetPos,flickShotVP.difficultyLevel);
                flickShotVP.ball.setup(ballPos,targetPos);
                flickShotVP.goalkeeper.setup();
                flickShotVP.targetIndicator.SetActive(false);
                
                flickShotVP.sceneCam.GetComponent<FollowCam>().enabled = false;
                flickShotVP.sceneCam.GetComponent<FollowCam>().targetPos = targetPos;
                flickShotVP.sceneCam.GetComponent<FollowCam>().ball = flickShotVP.ball.transform;
                flickShotVP.sceneCam.transform.position = flickShotVP.ball.transform.position;
                flickShotVP.sceneCam.transform.LookAt(targetPos);
                flickShotVP.sceneCam.transform.Translate(Vector3.back * 3);
                flickShotVP.sceneCam.transform.Translate(Vector3.up * 1.7f);
                flickShotVP.sceneCam.transform.Rotate(new Vector3(13,0,0),Space.Self);

            }
        }

	    public class CornerMode : BaseGameMode {

			private GoalPostTarget _goalTarget;
			private CornerTarget _cornerTarget;
			public override void setup(Vector3 ballPos) {
			    // With int bounds the maximum is excluded, so random is 0 or 1 and picks one of
			    // the two corner spots. The ballPos passed in is replaced.
			    int random = Random.Range(0,2);

                if(random == 0) {
                    ballPos = new Vector3(-8.82f, FlickShotSceneVP.BallY, 99.66f);
                } else {
                    ballPos = new Vector3(59.13f, FlickShotSceneVP.BallY, 99.66f);
                }

				flickShotVP.goalkeeper.gameObject.SetActive(true);
				flickShotVP.goalPostTrans.gameObject.SetActive(true);
				_goalTarget = flickShotVP.goalPostTrans.GetComponent<GoalPostTarget>();
				_goalTarget.reset();
				// targetPos is assigned inside this call, so the corner station placed below must
				// come after it.
				setupScene(ballPos,findCornerTargetPos(ballPos));
				

				_cornerTarget = GameObject.Instantiate(Resources.Load<GameObject>("CornerStation").GetComponent<CornerTarget>());
				_cornerTarget.transform.position = new Vector3(targetPos.x,0,targetPos.z);

			    flickShotVP.obstacleManager.createPlayerWallObstacle(true,true,flickShotVP.difficultyLevel,"FreekickWallObstacle");
			}

		    private Vector3 findCornerTargetPos(Vector3 ballPos) {
		        MeshRenderer cornerChecker = flickShotVP.cornerArea.GetComponent<MeshRenderer>();
                // Picks a random point within the x/z extent of the corner area's renderer, at the
                // ball's height.
                return  new Vector3() { y = ballPos.y , x = Random.Range(cornerChecker.bounds.min.x , cornerChecker.bounds.max.x) , z = Random.Range(cornerChecker.bounds.min.z, cornerChecker.bounds.max.z) };
		    }

		    public override void destroy() {
                GameObject.Destroy(_cornerTarget.gameObject);
		    }

		    public override int getScore() {
		        return _goalTarget.score;
		    }

		    public override bool isGoal() {
		        return _goalTarget.isGoal;
		    }
		}

		public class FreekickMode : BaseGameMode {
			private GoalPostTarget _goalTarget;

			public override void setup(Vector3 ballPos) {

				// goalkeeper.setup runs inside this call. The keeper is then put back on the
				// ground at its default x and z, and after that the wall shifts it sideways.
				setupScene(ballPos,flickShotVP.goalPostTrans.position);

				flickShotVP.goalPostTrans.gameObject.SetActive(true);
				_goalTarget = flickShotVP.goalPostTrans.GetComponent<GoalPostTarget>();
				_goalTarget.reset();
				flickShotVP.goalkeeper.gameObject.SetActive(true);
				flickShotVP.goalkeeper.transform.position =
					new Vector3(flickShotVP.goalkeeper.defaultPos.x,0,flickShotVP.goalkeeper.defaultPos.z);

                flickShotVP.obstacleManager.createPlayerWallObstacle(false,false,flickShotVP.difficultyLevel,"FreekickWallObstacle");
					
			}

			public override void destroy() {
				
			}

			public override int getScore() {
		        return _goalTarget.score;
		    }

		    public override bool isGoal() {
		        return _goalTarget.isGoal;
		    }
		}

	    
	}

}

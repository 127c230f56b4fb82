/*
 * Tracks whether a shot scored and for how many points by listening to the score colliders in the
 * goal. The first collider to report sets score and isGoal and shows a floating score bubble at
 * the ball. Later reports are ignored until reset clears the state and removes the bubble.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace view.field
{
	public class GoalPostTarget : MonoBehaviour {
		[HideInInspector]public bool					isGoal;
	    public ScoreCollider[]                          scoreCollList = new ScoreCollider[4];
        public int                                      score;
        private Ball                                    _ball;
        private Transform                               _goalPost;
        private FlickShotSceneVP                        _flickShotVP;
        private bool                                    _isFinished;
        private ScoreBubble                             _bubble;

		public void Awake() {

            _flickShotVP = GameObject.FindObjectOfType<FlickShotSceneVP>();
		    _ball = _flickShotVP.ball;
		    _goalPost = _flickShotVP.goalPostTrans;
            _isFinished = false;
        
            for(int i = 0; i < scoreCollList.Length; i++) {
                // The subscription happens only once, here; reset does not subscribe again.
                scoreCollList[i].onShot += onScoreShot;
            }
		}

        private void onScoreShot(ScoreCollider coll) {
            if(_isFinished) return;
            Debug.Log("onScoreShot goal!! score : " + coll.score );

            score = coll.score;
		    _isFinished = true;
            isGoal = true;

            _bubble = GameObject.Instantiate(Resources.Load<GameObject>("ScoreBubble").gameObject).GetComponent<ScoreBubble>();
            float yVal = _ball.transform.position.y;
            // The bubble stays at least 1 unit high and one unit before the goal on z. For
            // example, a ball at y 0.3 shows the bubble at y 1.
            if(yVal < 1) yVal = 1;
            _bubble.transform.position = new Vector3(_ball.transform.position.x, yVal, transform.position.z - 1);
            string scoreStr = string.Empty;
            // Maps collider scores 1–4 to 20, 30, 60 and 90 shown points; any other value leaves
            // the text empty.
            switch(coll.score) {
                case 1 :  scoreStr = "20"; break;
                case 2 :  scoreStr = "30"; break;
                case 3 :  scoreStr = "60"; break;
                case 4 :  scoreStr = "90"; break;
            }
            _bubble.GetComponentInChildren<Text>().text = scoreStr;
        }

        public void reset() {
            isGoal = false;
            _isFinished = false;
            score = 0;
            // Each score collider is reset too, so it can report again.
            for(int i = 0; i < scoreCollList.Length; i++) {
                scoreCollList[i].reset();
            }
            if(_bubble != null) {
                Destroy(_bubble.gameObject);
                _bubble = null;
            }
        }
	}
}

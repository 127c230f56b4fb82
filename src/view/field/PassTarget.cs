/*
 * A moving pass target that swings side to side until the ball hits its child named target. On a
 * hit it marks itself shot, turns red, stops and drops under gravity, and shows a 60-point bubble
 * for three seconds.
 */
using UnityEngine;
using DG.Tweening;

namespace view.field
{
	public class PassTarget : MonoBehaviour {
		[HideInInspector]public bool 				isShot;
		[HideInInspector]public bool				isFinished;
		[HideInInspector]public int 				moveRange;
		[HideInInspector]public int 				moveDuration;

		private FlickShotSceneVP 					_fieldVP;
		private GameObject							_target;
		private Tweener 						    moveTween;
		public void Awake() {
			_fieldVP = GameObject.FindObjectOfType<FlickShotSceneVP>();
			_target = transform.Find("target").gameObject;
            _target.GetComponent<CollisionEvents>().onCollisionEnter += onCollisionEnter;
		}

        public void Start() {
            // moveRange / 2 is integer division, so a range of 5 shifts the target 2 units left
            // before the tween starts.
            transform.Translate(new Vector3(-(moveRange / 2),0,0));
            Vector3 nextPos = transform.position + (transform.right.normalized * moveRange);
            // Loops forever (-1) in yoyo mode, moving to nextPos and back, taking moveDuration
            // seconds each way.
            moveTween = transform.DOLocalMove(nextPos,moveDuration,false).SetLoops(-1,LoopType.Yoyo);
        }

		public void reset() {
			isShot = false;
			isFinished = false;
		}

		private void onCollisionEnter(Collision coll) {
			
			// Only the first ball hit counts, until reset clears both flags.
			if(isFinished) return;
            if(coll.gameObject.GetComponent<Ball>() != null) {
                isShot = true;
                isFinished = true;
                _target.GetComponent<Renderer>().material.color = new Color(1,0,0);
                moveTween.Kill();
                _target.GetComponent<Rigidbody>().useGravity = true;

                GameObject bubble =  GameObject.Instantiate(Resources.Load<GameObject>("ScoreBubble"));
                bubble.GetComponentInChildren<UnityEngine.UI.Text>().text = "60";
                bubble.transform.position = _target.transform.position;
                Destroy(bubble.gameObject,3);

            }
		}
	}
}

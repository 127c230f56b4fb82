/*
 * Deflects the ball when it enters the goalkeeper's save zone, unless a goal has already been
 * scored or the ball already saved.
 */
using UnityEngine;
using DG.Tweening;
using view.common;


namespace view.field
{
	public class GoalKeeperSaveCollider : MonoBehaviour {
		private Ball _ballTarget;
		private FlickShotSceneVP _flickVP;
		void Awake() {

			_flickVP = GameObject.FindObjectOfType<FlickShotSceneVP>();
			_ballTarget = _flickVP.ball;
		}

		void OnTriggerEnter(Collider coll) {
			if(_flickVP.gameMode.isGoal() || _flickVP.goalkeeper.ballSaved ) return;

			if(coll.gameObject == _ballTarget.gameObject) {
				// Keeps 80% of the ball's speed and sends it along the keeper's forward direction;
				// for example, speed 20 becomes 16. Both velocities are zeroed first so the new
				// push replaces the old motion.
				float force = _ballTarget.ballRigidBody.velocity.magnitude * 0.8f;
                _ballTarget.ballRigidBody.velocity = Vector3.zero;
                _ballTarget.ballRigidBody.angularVelocity = Vector3.zero;
                _ballTarget.move(_flickVP.goalkeeper.transform.forward * force );
                _flickVP.sceneCam.GetComponent<FollowCam>().isFollowing = false;

                GameObject bam = GameObject.Instantiate(Resources.Load<GameObject>("BamEffectPrefab"));
                bam.transform.position = transform.position;
                bam.GetComponentInChildren<BilboardFaceToCam>().cam = _flickVP.sceneCam;
                Destroy(bam.gameObject,1);
				_flickVP.goalkeeper.ballSaved = true;

				// The collider hides itself, and reset turns it back on one second later.
				Invoke("reset",1);
				gameObject.SetActive(false);
			}
		}

		void reset() {
			gameObject.SetActive(true);
		}
	}
}

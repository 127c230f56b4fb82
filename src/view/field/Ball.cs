using UnityEngine;
using UnityEngine.UI;

namespace view.field {
	/// <summary>
	/// Drives the match ball through its Rigidbody. setup puts it at rest, aims the rotation
	/// indicator at the target and disables the component; move enables it again, applies an
	/// instant velocity change plus fixed spin and tells onBallMove. curve adds steering force
	/// while the sum of applied curve vectors stays at or below 130.
	/// </summary>
	public class Ball : MonoBehaviour {
		public delegate void BallMoveDelegate(Vector3 force);
		public BallMoveDelegate onBallMove;

		public Transform gameShadow;
		public ParticleSystem rotationIndicator;

		[HideInInspector]
		public Rigidbody ballRigidBody;
		[HideInInspector]
		public float moveStartTime;

		private Vector3 _curveAmountApplied;
		private Vector3 _targetPos;

		void Awake() {
			ballRigidBody = gameObject.GetComponent<Rigidbody>();
			showRotationIndicator(false);
		}

		/// <summary>
		/// Unity calls this only while the component is enabled, which is why setup places the
		/// shadow itself.
		/// </summary>
		void FixedUpdate() {
			// Fix shadow position
			gameShadow.transform.position = transform.position;
		}

		void OnDestroy() {
			onBallMove = null;
		}

		public void move(Vector3 force) {
			DebugUtil.LogJS("move: " + force, DebugTags.CHECK_POINT);
			enabled = true;
			moveStartTime = Time.fixedTime;
			ballRigidBody.AddForce(force, ForceMode.VelocityChange);
			ballRigidBody.AddRelativeTorque(new Vector3(200, 200, 200));
			// The trail shows only for a velocity change above 25 and is switched off again in
			// setup.
			if (force.magnitude > 25) {
				GetComponent<TrailRenderer>().enabled = true;
			}
			if (onBallMove != null) {
				onBallMove(force);
			}
		}

		public void curve(Vector3 curveForce) {
			// The sum is updated before the check, so once its length passes 130 no call applies
			// force: two pushes of 50 along z apply, the third (150) does not.
			_curveAmountApplied += curveForce;
			if (_curveAmountApplied.magnitude > 130) {
				return;
			}
			ballRigidBody.AddForce(curveForce, ForceMode.Force);
		}

		public void setup(Vector3 ballPos, Vector3 targetPos) {
			_targetPos = targetPos;
			GetComponent<TrailRenderer>().enabled = false;
			transform.position = ballPos;
			ballRigidBody.velocity = Vector3.zero;
			ballRigidBody.angularVelocity = Vector3.zero;
			gameShadow.transform.position = transform.position;
			rotationIndicator.transform.position = transform.position;
			rotationIndicator.transform.LookAt(targetPos);
			_curveAmountApplied = Vector3.zero;
			enabled = false;
		}

		public void showRotationIndicator(bool show, float rota = 0f) {
			rotationIndicator.gameObject.SetActive(show);
			rotationIndicator.transform.eulerAngles = new Vector3(rota, rotationIndicator.transform.eulerAngles.y, rotationIndicator.transform.eulerAngles.z);
		}
	}
}

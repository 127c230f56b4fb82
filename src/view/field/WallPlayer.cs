/*
 * Makes a wall player jump once when the ball comes within 5 units.
 */
using UnityEngine;
using DG.Tweening;

namespace view.field
{
	public class WallPlayer : MonoBehaviour {
		public GameObject               ball;
		private float                   _ballDist;
		private bool                    _isJumped;
		private Rigidbody               _rigidBody;

		void Start () {
            _rigidBody = this.gameObject.GetComponent<Rigidbody>();
            // The rigidbody is cached first because reset uses it.
            reset();
        }
		
		void FixedUpdate () {
			_ballDist = Vector3.Distance(ball.transform.position, this.gameObject.transform.position);
			
			if(_ballDist < 5 && !_isJumped) {
				_isJumped = true;
				// Int Range gives 0 to 99, applied as upward acceleration for this one physics
				// step.
				_rigidBody.AddForce(new Vector3(0,Random.Range(0,100),0),ForceMode.Acceleration);
			}
		}

		public void reset() {
			_isJumped = false;
			_rigidBody.velocity = Vector3.zero;
			_rigidBody.angularVelocity = Vector3.zero;
		}
	}
}

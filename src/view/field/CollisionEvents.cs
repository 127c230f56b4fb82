using UnityEngine;

namespace view.field {
	/// <summary>
	/// Passes Unity's collision-enter message on to whatever handler is set in onCollisionEnter.
	/// </summary>
	public class CollisionEvents : MonoBehaviour {
		public delegate void CollisionEnterDelegate(Collision collision);
		public CollisionEnterDelegate onCollisionEnter;

		void OnCollisionEnter(Collision collision) {
			onCollisionEnter(collision);
		}

		void OnDestroy() {
			onCollisionEnter = null;
		}
	}
}

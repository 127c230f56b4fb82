/*
 * Turns this object every frame so it faces the camera's direction and up.
 */
using UnityEngine;

namespace view.common {
	public class BilboardFaceToCam : MonoBehaviour {
		public Camera cam;

		void Update() {
			transform.LookAt(transform.position + cam.transform.rotation * Vector3.forward,
				cam.transform.rotation * Vector3.up);
		}
	}
}

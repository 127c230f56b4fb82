// Stand-in for Unity's physics types: Physics, Rigidbody, Collider, BoxCollider, Collision, ForceMode, Ray and
// RaycastHit. There is no physics simulation: no collider is ever hit or touched, so Raycast answers false and
// no collision message is sent. A Rigidbody keeps its velocities; forces change them as Unity's force modes do
// (mass 1, over one fixed step), but nothing moves the body.
namespace UnityEngine
{
	public enum ForceMode
	{
		Force = 0,
		Acceleration = 5,
		VelocityChange = 2
	}

	public struct Ray
	{
		public Ray(Vector3 origin, Vector3 direction)
		{
		}
	}

	public struct RaycastHit
	{
		public Collider collider { get; }
		public Vector3 point { get; }
	}

	public class Collider : Component
	{
	}

	public class BoxCollider : Collider
	{
	}

	public class Collision
	{
		public GameObject gameObject { get; }
	}

	public class Rigidbody : Component
	{
		private Vector3 _velocity;
		private Vector3 _angularVelocity;
		private bool _useGravity = true;

		public Vector3 velocity
		{
			get { return _velocity; }
			set { _velocity = value; }
		}

		public Vector3 angularVelocity
		{
			get { return _angularVelocity; }
			set { _angularVelocity = value; }
		}

		public bool useGravity
		{
			get { return _useGravity; }
			set { _useGravity = value; }
		}

		private static Vector3 velocityChange(Vector3 amount, ForceMode mode)
		{
			switch (mode)
			{
			case ForceMode.VelocityChange:
				return amount;
			default:
				// Force on a body of mass 1 and Acceleration both act over one fixed step.
				return amount * Time.fixedDeltaTime;
			}
		}

		public void AddForce(Vector3 force, ForceMode mode)
		{
			_velocity = _velocity + velocityChange(force, mode);
		}

		public void AddRelativeTorque(Vector3 torque)
		{
			_angularVelocity = _angularVelocity + velocityChange(transform.rotation * torque, ForceMode.Force);
		}
	}

	public static class Physics
	{
		public static Vector3 gravity
		{
			get { return new Vector3(0f, -9.81f, 0f); }
		}

		// No pair of colliders ever collides here, so there is nothing to switch off.
		public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore)
		{
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo)
		{
			hitInfo = new RaycastHit();
			return false;
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = new RaycastHit();
			return false;
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = new RaycastHit();
			return false;
		}
	}
}

// Stand-in for the Unity engine (UnityEngine), not Unity itself: rigidbodies and colliders, geometry
// only. Nothing is simulated: the host moves objects and sends the collision messages physics would.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	[System.Flags]
	public enum RigidbodyConstraints { None = 0, FreezePositionZ = 8 }

	public class Rigidbody : Component
	{
		const float FixedStep = 0.02f;	// a force acts for one fixed step on a mass of 1

		public Vector3 velocity;
		public Vector3 angularVelocity;
		public bool isKinematic;
		public bool useGravity = true;
		public RigidbodyConstraints constraints;

		public void AddForce(Vector3 force) { velocity += force * FixedStep; }
		public void AddTorque(Vector3 torque) { angularVelocity += torque * FixedStep; }
		public bool IsSleeping() { return false; }
	}

	public class Collider : Component
	{
		public bool isTrigger;
	}

	public class SphereCollider : Collider
	{
		public float radius = 0.5f;
	}

	// built by the host for OnCollisionEnter
	public class Collision
	{
		public Transform transform;
		public Vector3 relativeVelocity;

		public Collision(Transform other, Vector3 relativeVelocity)
		{
			transform = other;
			this.relativeVelocity = relativeVelocity;
		}
	}

	public struct RaycastHit
	{
		public Transform transform;
		public float distance;
	}

	public static class Physics
	{
		static IEnumerable<SphereCollider> Spheres() { return Host.LiveComponents().OfType<SphereCollider>(); }

		// every live sphere that reaches into the given sphere
		public static Collider[] OverlapSphere(Vector3 position, float radius)
		{
			return Spheres().Where(s => (s.transform.position - position).magnitude <= radius + s.radius).ToArray();
		}

		// the nearest sphere the ray enters; one that holds the origin is not hit
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo)
		{
			hitInfo = new RaycastHit { distance = float.MaxValue };
			Vector3 dir = direction.normalized;
			foreach(SphereCollider s in Spheres())
			{
				Vector3 toCenter = s.transform.position - origin;
				float along = Vector3.Dot(toCenter, dir);
				float missSqr = toCenter.sqrMagnitude - along * along;
				if(toCenter.sqrMagnitude <= s.radius * s.radius || along < 0 || missSqr > s.radius * s.radius)
					continue;
				float distance = along - (float)System.Math.Sqrt(s.radius * s.radius - missSqr);
				if(distance < hitInfo.distance)
					hitInfo = new RaycastHit { transform = s.transform, distance = distance };
			}
			return hitInfo.transform;
		}
	}
}

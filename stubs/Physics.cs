// Stand-in for the engine's physics: axis-aligned box colliders, rigidbodies that move by their
// velocity, ray and line casts by layer mask, and a layer collision matrix. HostLoop moves the
// bodies and sends the contact messages each frame, skipping the pairs the matrix keeps apart.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		internal virtual bool Bounds(out Vector3 min, out Vector3 max) { min = max = transform.position; return false; }

		internal bool Live { get { return !destroyed && enabled && gameObject.activeInHierarchy; } }

		internal Rigidbody Body
		{
			get
			{
				Rigidbody body = GetComponentInParent<Rigidbody>();
				return body != null && body.detectCollisions ? body : null;
			}
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		internal override bool Bounds(out Vector3 min, out Vector3 max)
		{
			// The box stays on the world axes and keeps its size, and only its center turns;
			// Unity's BoxCollider turns with the transform's rotation and is scaled by its scale.
			Vector3 c = transform.position + transform.rotation * center;
			min = c - size / 2;
			max = c + size / 2;
			return true;
		}
	}

	public class Rigidbody : Component
	{
		public bool isKinematic;
		public bool detectCollisions = true;
		public bool useGravity = true;
		public float mass = 1;
		public Vector3 velocity;
		public Vector3 angularVelocity;
		internal bool sleeping;

		public void Sleep() { sleeping = true; }
		public void WakeUp() { sleeping = false; }
		// A push over one physics step of 0.02 s.
		public void AddForce(Vector3 force) { velocity += force * (0.02f / mass); sleeping = false; }
		public void AddTorque(Vector3 torque) { angularVelocity += torque * (0.02f / mass); sleeping = false; }
	}

	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
		public float distance { get; internal set; }
		public Vector3 point { get; internal set; }
	}

	public class Collision
	{
		public Collider collider { get; internal set; }
		public GameObject gameObject { get { return collider.gameObject; } }
	}

	public static class Physics
	{
		// The layer collision matrix: pairs of layers whose colliders never touch.
		static readonly bool[,] ignored = new bool[32, 32];

		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
		{
			ignored[layer1, layer2] = ignored[layer2, layer1] = ignore;
		}

		internal static bool Ignored(int layer1, int layer2) { return ignored[layer1, layer2]; }

		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance, int layerMask)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			Vector3 d = direction.normalized;
			foreach (Collider c in HostLoop.Colliders())
			{
				if ((layerMask & 1 << c.gameObject.layer) == 0 || !c.Bounds(out Vector3 min, out Vector3 max)) continue;
				// near starts at 0, so a ray that begins inside a box hits it at distance 0;
				// Unity's raycasts skip colliders that contain the ray's origin.
				float near = 0, far = maxDistance;
				if (Slab(origin.x, d.x, min.x, max.x, ref near, ref far) && Slab(origin.y, d.y, min.y, max.y, ref near, ref far) && Slab(origin.z, d.z, min.z, max.z, ref near, ref far))
					hits.Add(new RaycastHit { collider = c, distance = near, point = origin + d * near });
			}
			return hits.ToArray();
		}

		static bool Slab(float o, float d, float min, float max, ref float near, ref float far)
		{
			if (d == 0) return o >= min && o <= max;
			float t1 = (min - o) / d, t2 = (max - o) / d;
			near = Mathf.Max(near, Mathf.Min(t1, t2));
			far = Mathf.Min(far, Mathf.Max(t1, t2));
			return near <= far;
		}

		public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask)
		{
			hitInfo = default(RaycastHit);
			bool any = false;
			foreach (RaycastHit h in RaycastAll(start, end - start, (end - start).magnitude, layerMask))
				if (!any || h.distance < hitInfo.distance)
				{
					hitInfo = h;
					any = true;
				}
			return any;
		}
	}
}

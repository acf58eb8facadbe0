// Stand-in for the Unity engine: colliders, rigidbodies, raycasts and trigger/collision events.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

		internal virtual bool Sphere(out Vector3 c, out float r) { c = Vector3.zero; r = 0; return false; }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		public override Bounds bounds
		{
			get
			{
				Vector3 min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue), max = -min;
				for (int i = 0; i < 8; i++)
				{
					Vector3 h = size * 0.5f;
					Vector3 p = transform.TransformPoint(center + new Vector3((i & 1) == 0 ? -h.x : h.x, (i & 2) == 0 ? -h.y : h.y, (i & 4) == 0 ? -h.z : h.z));
					min = new Vector3(Math.Min(min.x, p.x), Math.Min(min.y, p.y), Math.Min(min.z, p.z));
					max = new Vector3(Math.Max(max.x, p.x), Math.Max(max.y, p.y), Math.Max(max.z, p.z));
				}
				return new Bounds((min + max) * 0.5f, max - min);
			}
		}
	}

	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;

		public override Bounds bounds
		{
			get
			{
				Sphere(out Vector3 c, out float r);
				return new Bounds(c, Vector3.one * 2f * r);
			}
		}

		internal override bool Sphere(out Vector3 c, out float r)
		{
			Vector3 s = transform.lossyScale;
			c = transform.TransformPoint(center);
			r = radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
			return true;
		}
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public bool isKinematic;
		public bool useGravity = true;
		public float mass = 1;
		public float drag;

		/// <summary>
		/// The velocity changes at once and is scaled by Time.deltaTime, unlike Unity, where a
		/// default-mode force is applied during the next physics step over the fixed time step.
		/// </summary>
		public void AddForce(Vector3 force) { velocity += force * Time.deltaTime / mass; }
	}

	public class Collision
	{
		public Collider collider;
	}

	public struct RaycastHit
	{
		public Vector3 point, normal;
		public float distance;
		public Collider collider;
		public Transform transform { get { return collider == null ? null : collider.transform; } }
	}

	public static class Physics
	{
		public const int AllLayers = ~0;
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);

		static List<(Collider, Collider)> triggers = new List<(Collider, Collider)>(), contacts = new List<(Collider, Collider)>();

		internal static void Reset()
		{
			gravity = new Vector3(0, -9.81f, 0);
			triggers.Clear();
			contacts.Clear();
		}

		static List<Collider> Live(int mask)
		{
			List<Collider> all = new List<Collider>();
			foreach (GameObject g in Engine.objects.ToArray())
				if (!g.destroyed && (mask & (1 << g.layer)) != 0 && g.activeInHierarchy)
					foreach (Component c in g.components)
						if (c is Collider col && col.enabled && !col.destroyed)
							all.Add(col);
			return all;
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = new RaycastHit();
			Vector3 d = direction.normalized;
			bool found = false;
			foreach (Collider c in Live(layerMask))
			{
				if (Ray(c, origin, d, out float t, out Vector3 n) && t <= maxDistance && (!found || t < hitInfo.distance))
				{
					found = true;
					hitInfo = new RaycastHit { point = origin + d * t, normal = n, distance = t, collider = c };
				}
			}
			return found;
		}

		// Distance along the unit ray to where it enters the collider; rays starting inside miss it.
		static bool Ray(Collider c, Vector3 o, Vector3 d, out float t, out Vector3 n)
		{
			t = 0;
			n = Vector3.zero;
			if (c.Sphere(out Vector3 sc, out float r))
			{
				Vector3 m = o - sc;
				float b = Vector3.Dot(m, d), cc = m.sqrMagnitude - r * r;
				if (cc <= 0 || b > 0)
					return false;
				float disc = b * b - cc;
				if (disc < 0)
					return false;
				t = -b - (float)Math.Sqrt(disc);
				n = (o + d * t - sc).normalized;
				return true;
			}
			// Any collider that is not a sphere is hit-tested against its world axis-aligned
			// bounds, so a rotated box can be struck where Unity, which tests the oriented box,
			// would miss it.
			Bounds bb = c.bounds;
			float[] oo = { o.x, o.y, o.z }, dd = { d.x, d.y, d.z }, lo = { bb.min.x, bb.min.y, bb.min.z }, hi = { bb.max.x, bb.max.y, bb.max.z };
			float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
			int axis = -1;
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(dd[i]) < 1e-8f)
				{
					if (oo[i] < lo[i] || oo[i] > hi[i])
						return false;
					continue;
				}
				float t1 = (lo[i] - oo[i]) / dd[i], t2 = (hi[i] - oo[i]) / dd[i];
				if (t1 > t2)
					(t1, t2) = (t2, t1);
				if (t1 > tmin)
				{
					tmin = t1;
					axis = i;
				}
				tmax = Math.Min(tmax, t2);
			}
			if (axis < 0 || tmin > tmax || tmin < 0)
				return false;
			t = tmin;
			float[] nn = new float[3];
			nn[axis] = dd[axis] > 0 ? -1 : 1;
			n = new Vector3(nn[0], nn[1], nn[2]);
			return true;
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
		{
			return Live(layerMask).FindAll(c => SphereHits(c, position, radius)).ToArray();
		}

		static bool SphereHits(Collider c, Vector3 p, float r)
		{
			if (c.Sphere(out Vector3 sc, out float sr))
				return (sc - p).magnitude <= r + sr;
			Bounds b = c.bounds;
			Vector3 q = new Vector3(Mathf.Clamp(p.x, b.min.x, b.max.x), Mathf.Clamp(p.y, b.min.y, b.max.y), Mathf.Clamp(p.z, b.min.z, b.max.z));
			return (q - p).magnitude <= r;
		}

		static bool Overlap(Collider a, Collider b)
		{
			if (a.Sphere(out Vector3 c, out float r))
				return SphereHits(b, c, r);
			if (b.Sphere(out c, out r))
				return SphereHits(a, c, r);
			return Boxes(a.bounds, b.bounds);
		}

		static bool Boxes(Bounds x, Bounds y)
		{
			return x.min.x <= y.max.x && y.min.x <= x.max.x && x.min.y <= y.max.y && y.min.y <= x.max.y && x.min.z <= y.max.z && y.min.z <= x.max.z;
		}

		internal static void Step(float dt)
		{
			foreach (GameObject g in Engine.objects.ToArray())
			{
				Rigidbody rb = g.GetComponent<Rigidbody>();
				if (rb == null || rb.isKinematic || g.destroyed || !g.activeInHierarchy)
					continue;
				if (rb.useGravity)
					rb.velocity += gravity * dt;
				rb.velocity *= Mathf.Clamp01(1f - rb.drag * dt);
				g.transform.position += rb.velocity * dt;
			}
			List<Collider> all = Live(AllLayers);
			Rigidbody[] body = all.Select(c => c.attachedRigidbody).ToArray();
			List<(Collider, Collider)> nowT = new List<(Collider, Collider)>(), nowC = new List<(Collider, Collider)>();
			for (int i = 0; i < all.Count; i++)
				for (int j = i + 1; j < all.Count; j++)
				{
					Collider a = all[i], b = all[j];
					Rigidbody ra = body[i], rb = body[j];
					if (a.go == b.go || (ra != null && ra == rb) || !Overlap(a, b))
						continue;
					// Trigger pairs are reported even when neither collider has a Rigidbody,
					// unlike Unity, which needs a Rigidbody on at least one side before it sends
					// trigger messages.
					if (a.isTrigger || b.isTrigger)
						nowT.Add((a, b));
					else if (ra != null || rb != null)
						nowC.Add((a, b));
				}
			HashSet<(Collider, Collider)> was = new HashSet<(Collider, Collider)>(triggers), touched = new HashSet<(Collider, Collider)>(contacts), now = new HashSet<(Collider, Collider)>(nowT);
			foreach ((Collider a, Collider b) p in nowT)
				Notify(p.a, p.b, was.Contains(p) ? "OnTriggerStay" : "OnTriggerEnter", false);
			foreach ((Collider a, Collider b) p in triggers)
				if (!now.Contains(p))
					Notify(p.a, p.b, "OnTriggerExit", false);
			// Only OnCollisionEnter is sent, and overlapping bodies are never pushed apart, unlike
			// Unity, which also sends OnCollisionStay and OnCollisionExit and resolves the
			// contact.
			foreach ((Collider a, Collider b) p in nowC)
				if (!touched.Contains(p))
					Notify(p.a, p.b, "OnCollisionEnter", true);
			triggers = nowT;
			contacts = nowC;
		}

		static void Notify(Collider a, Collider b, string msg, bool collision)
		{
			Send(a, b, msg, collision);
			Send(b, a, msg, collision);
		}

		static void Send(Collider to, Collider other, string msg, bool collision)
		{
			if (to.destroyed)
				return;
			object arg = collision ? new Collision { collider = other } : (object)other;
			Engine.SendAll(to.gameObject, msg, arg);
			Rigidbody rb = to.attachedRigidbody;
			if (rb != null && rb.gameObject != to.gameObject)
				Engine.SendAll(rb.gameObject, msg, arg);
		}
	}
}

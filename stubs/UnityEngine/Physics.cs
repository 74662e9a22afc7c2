// Stand-in for the Unity engine: the physics step (rigid bodies, triggers, contacts) and the scene queries on collider shapes.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public struct RaycastHit
	{
		internal RaycastHit(Collider collider, float distance, Vector3 point, Vector3 normal)
		{
			this.collider = collider;
			this.distance = distance;
			this.point = point;
			this.normal = normal;
		}

		public Collider collider { get; private set; }
		public float distance { get; set; }
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }

		public Transform transform
		{
			get { return collider != null ? collider.transform : null; }
		}
	}

	public struct ContactPoint
	{
		public Vector3 point { get; internal set; }
		public Vector3 normal { get; internal set; }
	}

	/// <summary>A contact as seen by one side: the members name the other side.</summary>
	public class Collision
	{
		internal Collider Other;
		internal Rigidbody OtherBody;

		public ContactPoint[] contacts { get; internal set; }

		public GameObject gameObject
		{
			get { return Other != null ? Other.gameObject : null; }
		}

		public Transform transform
		{
			get { return OtherBody != null ? OtherBody.transform : Other != null ? Other.transform : null; }
		}
	}

	public static class Physics
	{
		/// <summary>Every layer but 2, "Ignore Raycast".</summary>
		const int DefaultRaycastLayers = -5;
		const int AllLayers = -1;

		static readonly int[] IgnoredLayers = new int[32];
		static Dictionary<(Collider, Collider), bool> _touching = new Dictionary<(Collider, Collider), bool>();

		static Physics()
		{
			EngineHost.FixedStep += Step;
		}

		/// <summary>Makes sure the step runs (the static constructor hooks it).</summary>
		internal static void Use()
		{
		}

		public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

		/// <summary>A fresh start (EngineHost.Reset): Unity's gravity, every layer colliding with every layer, no contacts.</summary>
		internal static void Reset()
		{
			gravity = new Vector3(0f, -9.81f, 0f);
			System.Array.Clear(IgnoredLayers);
			_touching.Clear();
		}

		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
		{
			if (ignore)
			{
				IgnoredLayers[layer1] |= 1 << layer2;
				IgnoredLayers[layer2] |= 1 << layer1;
			}
			else
			{
				IgnoredLayers[layer1] &= ~(1 << layer2);
				IgnoredLayers[layer2] &= ~(1 << layer1);
			}
		}

		internal static bool Ignored(Collider a, Collider b)
		{
			return (IgnoredLayers[a.gameObject.layer] & (1 << b.gameObject.layer)) != 0;
		}

		static (Collider, Collider) Key(Collider a, Collider b)
		{
			return a.GetInstanceID() < b.GetInstanceID() ? (a, b) : (b, a);
		}

		// Queries.

		public static bool Raycast(Vector3 origin, Vector3 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			return Raycast(new Ray(origin, direction), out RaycastHit hit, distance, layerMask);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			return Raycast(new Ray(origin, direction), out hitInfo, distance, layerMask);
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			return First(Cast(ray, 0f, distance, layerMask), out hitInfo);
		}

		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			return Cast(new Ray(origin, direction), 0f, distance, layerMask).ToArray();
		}

		public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask = DefaultRaycastLayers)
		{
			return Raycast(new Ray(start, end - start), out hitInfo, (end - start).magnitude, layerMask);
		}

		public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			return First(Cast(new Ray(origin, direction), radius, distance, layerMask), out hitInfo);
		}

		public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			return Cast(new Ray(origin, direction), radius, distance, layerMask).ToArray();
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers)
		{
			return Live(layerMask).Where(c => c.TouchesSphere(position, radius)).ToArray();
		}

		static List<Collider> Live(int layerMask)
		{
			Collider.All.RemoveAll(c => c.IsDestroyed);
			return Collider.All.FindAll(c => (layerMask & (1 << c.gameObject.layer)) != 0 && c.IsLive);
		}

		/// <summary>Hits of the ray (swept by a sphere of the radius), nearest first.</summary>
		static List<RaycastHit> Cast(Ray ray, float radius, float maxDistance, int layerMask)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			if (ray.direction == Vector3.zero)
			{
				return hits;
			}
			foreach (Collider c in Live(layerMask))
			{
				if (c.Cast(ray, radius, out float distance, out Vector3 normal) && distance <= maxDistance)
				{
					hits.Add(new RaycastHit(c, distance, ray.GetPoint(distance) - normal * radius, normal));
				}
			}
			hits.Sort((a, b) => a.distance.CompareTo(b.distance));
			return hits;
		}

		static bool First(List<RaycastHit> hits, out RaycastHit hitInfo)
		{
			hitInfo = hits.Count > 0 ? hits[0] : default(RaycastHit);
			return hits.Count > 0;
		}

		// The fixed step.

		/// <summary>Overlap of a with b: the normal pushes a out of b by depth.</summary>
		internal static bool Overlap(Collider a, Collider b, out Vector3 normal, out float depth, out Vector3 point)
		{
			return Overlap(a, a.WorldBounds(), b, b.WorldBounds(), out normal, out depth, out point);
		}

		static bool Overlap(Collider a, Bounds ba, Collider b, Bounds bb, out Vector3 normal, out float depth, out Vector3 point)
		{
			normal = Vector3.up;
			depth = 0f;
			point = Vector3.zero;
			if (!ba.Intersects(bb))
			{
				return false;
			}
			SphereCollider sa = a as SphereCollider, sb = b as SphereCollider;
			if (sa != null && sb != null)
			{
				Vector3 d = sa.WorldCenter - sb.WorldCenter;
				float dist = d.magnitude;
				depth = sa.WorldRadius + sb.WorldRadius - dist;
				normal = dist > 0f ? d / dist : Vector3.up;
				point = sb.WorldCenter + normal * sb.WorldRadius;
				return depth > 0f;
			}
			if (sa != null || sb != null)
			{
				SphereCollider s = sa ?? sb;
				Vector3 closest = (sa != null ? bb : ba).ClosestPoint(s.WorldCenter);
				Vector3 d = s.WorldCenter - closest;
				float dist = d.magnitude;
				if (dist > 0f)
				{
					depth = s.WorldRadius - dist;
					normal = sa != null ? d / dist : -d / dist;
					point = closest;
					return depth > 0f;
				}
			}
			// Any shape other than a sphere is taken here as its world-space axis-aligned bounds,
			// so a rotated box collides as its enclosing box. Unity instead tests the rotated
			// shape itself.
			Vector3 lo = Vector3.Max(ba.min, bb.min), hi = Vector3.Min(ba.max, bb.max);
			Vector3 overlap = hi - lo;
			int axis = overlap.x <= overlap.y && overlap.x <= overlap.z ? 0 : overlap.y <= overlap.z ? 1 : 2;
			depth = overlap[axis];
			Vector3 n = Vector3.zero;
			n[axis] = ba.center[axis] >= bb.center[axis] ? 1f : -1f;
			normal = n;
			point = (lo + hi) * 0.5f;
			// A sphere that gets here has its centre inside the box (a flat box too).
			return depth > 0f || sa != null || sb != null;
		}

		static void Step()
		{
			float dt = Time.fixedDeltaTime;
			Rigidbody.All.RemoveAll(r => r.IsDestroyed);
			foreach (Rigidbody body in Rigidbody.All.ToList())
			{
				if (body.IsLive)
				{
					body.Integrate(dt);
				}
			}
			Collider.All.RemoveAll(c => c.IsDestroyed);
			List<Collider> live = Collider.All.Where(c => c.IsLive).ToList();
			Dictionary<Collider, Bounds> bounds = live.ToDictionary(c => c, c => c.WorldBounds());
			Dictionary<Collider, Rigidbody> moving = new Dictionary<Collider, Rigidbody>();
			foreach (Rigidbody body in Rigidbody.All.Where(r => r.IsLive))
			{
				foreach (Collider c in body.GetComponentsInChildren<Collider>().Where(c => c.IsLive && ReferenceEquals(c.attachedRigidbody, body)))
				{
					moving[c] = body;
				}
			}
			foreach (Collider c in live.OfType<CharacterController>())
			{
				moving[c] = c.attachedRigidbody;
			}
			Dictionary<(Collider, Collider), bool> now = new Dictionary<(Collider, Collider), bool>();
			List<(Collider A, Collider B, Vector3 Normal, Vector3 Point)> contacts = new List<(Collider, Collider, Vector3, Vector3)>();
			foreach (KeyValuePair<Collider, Rigidbody> entry in moving)
			{
				Collider a = entry.Key;
				Rigidbody ra = entry.Value;
				Bounds ba = bounds[a];
				foreach (Collider b in live)
				{
					if (ReferenceEquals(a, b) || !ba.Intersects(bounds[b]))
					{
						continue;
					}
					bool bothMoving = moving.TryGetValue(b, out Rigidbody rb);
					if (!bothMoving)
					{
						rb = b.attachedRigidbody;
					}
					if (bothMoving && b.GetInstanceID() < a.GetInstanceID() || ra != null && ReferenceEquals(ra, rb)
						|| ReferenceEquals(a.gameObject, b.gameObject) || Ignored(a, b))
					{
						continue;
					}
					bool trigger = a.isTrigger || b.isTrigger;
					bool dynamic = ra != null && !ra.isKinematic || rb != null && !rb.isKinematic;
					if (!trigger && !dynamic || !Overlap(a, ba, b, bounds[b], out Vector3 normal, out float depth, out Vector3 point))
					{
						continue;
					}
					now[Key(a, b)] = trigger;
					if (!trigger)
					{
						Separate(ra, rb, normal, depth);
						contacts.Add((a, b, normal, point));
					}
				}
			}
			Dictionary<(Collider, Collider), bool> before = _touching;
			_touching = now;
			foreach (KeyValuePair<(Collider, Collider), bool> pair in now)
			{
				bool entered = !before.ContainsKey(pair.Key);
				if (pair.Value)
				{
					SendTrigger(pair.Key.Item1, pair.Key.Item2, entered ? "OnTriggerEnter" : "OnTriggerStay");
				}
				else
				{
					(Collider a, Collider b, Vector3 normal, Vector3 point) = contacts.First(c => Key(c.A, c.B).Equals(pair.Key));
					SendCollision(a, b, normal, point, entered ? "OnCollisionEnter" : "OnCollisionStay");
				}
			}
			foreach (KeyValuePair<(Collider, Collider), bool> pair in before.Where(p => !now.ContainsKey(p.Key)))
			{
				if (pair.Value)
				{
					SendTrigger(pair.Key.Item1, pair.Key.Item2, "OnTriggerExit");
				}
				else
				{
					// Exit gets a Collision with one contact at the zero point and normal here,
					// unlike Unity, where a Collision in OnCollisionExit holds no contacts.
					SendCollision(pair.Key.Item1, pair.Key.Item2, Vector3.zero, Vector3.zero, "OnCollisionExit");
				}
			}
		}

		/// <summary>Moves the non-kinematic bodies apart (a along the normal, b against it).</summary>
		static void Separate(Rigidbody ra, Rigidbody rb, Vector3 normal, float depth)
		{
			bool moveA = ra != null && !ra.isKinematic, moveB = rb != null && !rb.isKinematic;
			// The depth goes half to each of two moving bodies, or all to one, whatever their
			// masses. Unity's solver instead shares the correction by mass.
			float share = moveA && moveB ? 0.5f : 1f;
			if (moveA)
			{
				ra.PushOut(normal, depth * share);
			}
			if (moveB)
			{
				rb.PushOut(-normal, depth * share);
			}
		}

		/// <summary>Sends the message to the collider's object and its Rigidbody's object, if they still live.</summary>
		static void Send(Collider to, string message, object argument)
		{
			if (to.IsDestroyed || to.gameObject == null)
			{
				return;
			}
			List<GameObject> targets = new List<GameObject> { to.gameObject };
			Rigidbody body = to.attachedRigidbody;
			if (body != null && body.gameObject != to.gameObject)
			{
				targets.Add(body.gameObject);
			}
			Messages.Send(targets, message, argument);
		}

		static void SendTrigger(Collider a, Collider b, string message)
		{
			Send(a, message, b);
			Send(b, message, a);
		}

		static void SendCollision(Collider a, Collider b, Vector3 normal, Vector3 point, string message)
		{
			Send(a, message, Describe(a, b, normal, point));
			Send(b, message, Describe(b, a, -normal, point));
		}

		static Collision Describe(Collider self, Collider other, Vector3 normal, Vector3 point)
		{
			Rigidbody theirs = other.IsDestroyed ? null : other.attachedRigidbody;
			return new Collision { Other = other, OtherBody = theirs, contacts = new[] { new ContactPoint { point = point, normal = normal } } };
		}
	}
}

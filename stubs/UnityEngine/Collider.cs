// Stand-in for the Unity engine: colliders (world bounds from shape and transform, ray tests) and the character controller.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider : Component
	{
		internal static readonly List<Collider> All = new List<Collider>();
		bool _enabled = true;
		Pose[] _poses;
		Bounds _bounds;

		struct Pose
		{
			internal Transform T;
			internal Vector3 P;
			internal Quaternion R;
			internal Vector3 S;
		}

		public Collider()
		{
			Physics.Use();
			All.Add(this);
		}

		public bool enabled
		{
			get { return _enabled; }
			set { _enabled = value; }
		}

		public bool isTrigger { get; set; }

		internal bool IsLive
		{
			get { return !IsDestroyed && _enabled && gameObject != null && gameObject.activeInHierarchy; }
		}

		/// <summary>The Rigidbody on this object or the nearest parent.</summary>
		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					Rigidbody body = t.GetComponent<Rigidbody>();
					if (body != null)
					{
						return body;
					}
				}
				return null;
			}
		}

		/// <summary>World-space box around the collider.</summary>
		public Bounds bounds
		{
			get { return WorldBounds(); }
		}

		internal virtual Bounds LocalBox
		{
			get { return new Bounds(Vector3.zero, Vector3.zero); }
		}

		/// <summary>The world box, worked out again only when the shape or a transform up the chain changed.</summary>
		internal Bounds WorldBounds()
		{
			if (_poses == null || Moved())
			{
				Pose[] poses = new Pose[Depth()];
				int i = 0;
				for (Transform t = transform; t != null; t = t.parent)
				{
					poses[i++] = new Pose { T = t, P = t.localPosition, R = t.localRotation, S = t.localScale };
				}
				_poses = poses;
				_bounds = Compute(transform.localToWorldMatrix);
			}
			return _bounds;
		}

		/// <summary>Shape changed: the next query works the bounds out again.</summary>
		internal void Invalidate()
		{
			_poses = null;
		}

		int Depth()
		{
			int n = 0;
			for (Transform t = transform; t != null; t = t.parent)
			{
				n++;
			}
			return n;
		}

		bool Moved()
		{
			int i = 0;
			for (Transform t = transform; t != null; t = t.parent, i++)
			{
				if (i >= _poses.Length)
				{
					return true;
				}
				Pose p = _poses[i];
				if (!ReferenceEquals(p.T, t) || !p.P.Equals(t.localPosition) || !p.R.Equals(t.localRotation) || !p.S.Equals(t.localScale))
				{
					return true;
				}
			}
			return i != _poses.Length;
		}

		internal virtual Bounds Compute(Matrix4x4 m)
		{
			return Geometry.TransformBounds(LocalBox, m);
		}

		/// <summary>Ray (swept by a sphere of the radius) against the shape; no hit when the ray starts inside.</summary>
		internal virtual bool Cast(Ray ray, float radius, out float distance, out Vector3 normal)
		{
			// Boxes and capsules are cast against their axis-aligned world bounds, grown by the
			// radius on every side, so a rotated box or a capsule's rounded ends can report a hit
			// where Unity, which tests the true shape, reports none.
			Bounds b = WorldBounds();
			b.Expand(radius * 2f);
			return CastBox(b, ray, out distance, out normal);
		}

		internal static bool CastBox(Bounds b, Ray ray, out float distance, out Vector3 normal)
		{
			distance = 0f;
			normal = Vector3.zero;
			float tMin = float.NegativeInfinity, tMax = float.PositiveInfinity;
			int axis = -1;
			Vector3 origin = ray.origin, direction = ray.direction, min = b.min, max = b.max;
			for (int i = 0; i < 3; i++)
			{
				float o = origin[i], d = direction[i], lo = min[i], hi = max[i];
				if (Mathf.Abs(d) < 1e-8f)
				{
					if (o < lo || o > hi)
					{
						return false;
					}
					continue;
				}
				float t1 = (lo - o) / d, t2 = (hi - o) / d;
				if (t1 > t2)
				{
					(t1, t2) = (t2, t1);
				}
				if (t1 > tMin)
				{
					tMin = t1;
					axis = i;
				}
				tMax = Mathf.Min(tMax, t2);
			}
			if (axis < 0 || tMin > tMax || tMin < 0f)
			{
				return false;
			}
			distance = tMin;
			Vector3 n = Vector3.zero;
			n[axis] = direction[axis] > 0f ? -1f : 1f;
			normal = n;
			return true;
		}

		/// <summary>Whether the shape reaches within the radius of the point.</summary>
		internal virtual bool TouchesSphere(Vector3 center, float radius)
		{
			return WorldBounds().SqrDistance(center) <= radius * radius;
		}
	}

	public sealed class BoxCollider : Collider
	{
		Vector3 _center;
		Vector3 _size = Vector3.one;

		public Vector3 center
		{
			get { return _center; }
			set { _center = value; Invalidate(); }
		}

		public Vector3 size
		{
			get { return _size; }
			set { _size = value; Invalidate(); }
		}

		internal override Bounds LocalBox
		{
			get { return new Bounds(center, size); }
		}
	}

	public sealed class SphereCollider : Collider
	{
		Vector3 _center;
		float _radius = 0.5f;

		public Vector3 center
		{
			get { return _center; }
			set { _center = value; Invalidate(); }
		}

		public float radius
		{
			get { return _radius; }
			set { _radius = value; Invalidate(); }
		}

		internal Vector3 WorldCenter
		{
			get { return WorldBounds().center; }
		}

		internal float WorldRadius
		{
			get { return WorldBounds().extents.x; }
		}

		internal override Bounds Compute(Matrix4x4 m)
		{
			Vector3 s = transform.lossyScale;
			float r = _radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
			return new Bounds(m.MultiplyPoint3x4(_center), Vector3.one * (2f * r));
		}

		internal override bool Cast(Ray ray, float radius, out float distance, out Vector3 normal)
		{
			distance = 0f;
			normal = Vector3.zero;
			Vector3 c = WorldCenter;
			float r = WorldRadius + radius;
			Vector3 m = ray.origin - c;
			float b = Vector3.Dot(m, ray.direction), cc = Vector3.Dot(m, m) - r * r;
			float disc = b * b - cc;
			if (cc < 0f || b > 0f || disc < 0f)
			{
				return false;
			}
			distance = -b - Mathf.Sqrt(disc);
			normal = (ray.GetPoint(distance) - c).normalized;
			return true;
		}

		internal override bool TouchesSphere(Vector3 point, float radius)
		{
			float r = WorldRadius + radius;
			return (point - WorldCenter).sqrMagnitude <= r * r;
		}
	}

	/// <summary>Unity's default capsule (radius 0.5, height 2, along y): nothing sets another.</summary>
	public sealed class CapsuleCollider : Collider
	{
		internal override Bounds LocalBox
		{
			get { return new Bounds(Vector3.zero, new Vector3(1f, 2f, 1f)); }
		}
	}

	[Flags]
	public enum CollisionFlags
	{
		None = 0,
		Sides = 1,
		Above = 2,
		Below = 4
	}

	/// <summary>Moves by Move, pushed out of the solid colliders it runs into.</summary>
	public sealed class CharacterController : Collider
	{
		public Vector3 velocity { get; private set; }

		/// <summary>Unity's default capsule (radius 0.5, height 2): nothing sets another.</summary>
		internal override Bounds LocalBox
		{
			get { return new Bounds(Vector3.zero, new Vector3(1f, 2f, 1f)); }
		}

		public CollisionFlags Move(Vector3 motion)
		{
			Vector3 start = transform.position;
			// The whole motion is applied at once and overlaps are pushed out afterwards, so a
			// motion longer than a thin collider goes through it; Unity's controller sweeps its
			// capsule along the motion, slides along surfaces and honours step offset and slope
			// limit.
			transform.position = start + motion;
			CollisionFlags flags = CollisionFlags.None;
			// A disabled or inactive controller still moves here, only without collisions; Unity
			// does not move it and logs an error instead.
			if (IsLive)
			{
				foreach (Collider other in All.ToArray())
				{
					if (other == this || !other.IsLive || other.isTrigger || Physics.Ignored(this, other)
						|| !Physics.Overlap(this, other, out Vector3 normal, out float depth, out Vector3 point))
					{
						continue;
					}
					transform.position += normal * depth;
					flags |= normal.y > 0.7f ? CollisionFlags.Below : normal.y < -0.7f ? CollisionFlags.Above : CollisionFlags.Sides;
				}
			}
			float dt = Time.deltaTime;
			velocity = dt > 0f ? (transform.position - start) / dt : Vector3.zero;
			return flags;
		}
	}
}

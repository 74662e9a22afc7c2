// Stand-in for the Unity engine: the base of every engine object, with Unity's null for destroyed objects.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public partial class Object
	{
		static int _nextId;
		internal static readonly List<Object> All = new List<Object>();

		int _id = ++_nextId;
		string _name;
		internal bool IsDestroyed;
		internal float DestroyAt = -1f;

		public Object()
		{
			All.Add(this);
		}

		public virtual string name
		{
			get { return _name ?? string.Empty; }
			set { _name = value; }
		}

		public HideFlags hideFlags { get; set; }

		public int GetInstanceID()
		{
			return _id;
		}

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}

		public override bool Equals(object other)
		{
			return other is Object o ? this == o : other == null && !this;
		}

		public override int GetHashCode()
		{
			return _id;
		}

		static bool IsNull(Object o)
		{
			return (object)o == null || o.IsDestroyed;
		}

		public static bool operator ==(Object x, Object y)
		{
			bool xNull = IsNull(x), yNull = IsNull(y);
			if (xNull || yNull)
			{
				return xNull && yNull;
			}
			return ReferenceEquals(x, y);
		}

		public static bool operator !=(Object x, Object y)
		{
			return !(x == y);
		}

		public static implicit operator bool(Object o)
		{
			return !IsNull(o);
		}

		public static void Destroy(Object obj, float t = 0f)
		{
			if (IsNull(obj))
			{
				return;
			}
			float at = Time.time + Mathf.Max(0f, t);
			obj.DestroyAt = obj.DestroyAt < 0f ? at : Mathf.Min(obj.DestroyAt, at);
			EngineHost.PendingDestroy.Add(obj);
		}

		public static void DestroyObject(Object obj, float t = 0f)
		{
			Destroy(obj, t);
		}

		/// <summary>
		/// The flag is ignored in this stub, so assets are destroyed too, unlike Unity, which
		/// refuses to destroy an asset unless allowDestroyingAssets is true.
		/// </summary>
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets = false)
		{
			if (!IsNull(obj))
			{
				obj.DestroyNow();
			}
		}

		internal virtual void DestroyNow()
		{
			IsDestroyed = true;
			All.Remove(this);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go != null)
			{
				go.transform.root.gameObject.KeepOnLoad = true;
			}
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			return (T)FindObjectOfType(typeof(T));
		}

		public static Object FindObjectOfType(Type type)
		{
			return FindObjectsOfType(type).FirstOrDefault();
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			return FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			return Typed(type, All.Where(o => !o.IsDestroyed && type.IsInstanceOfType(o) && IsLoaded(o)));
		}

		public static Object[] FindObjectsOfTypeAll(Type type)
		{
			return Typed(type, All.Where(o => !o.IsDestroyed && type.IsInstanceOfType(o)));
		}

		/// <summary>An array of the asked type, as Unity gives, so that callers may cast it.</summary>
		static Object[] Typed(Type type, IEnumerable<Object> found)
		{
			Object[] list = found.ToArray();
			Array typed = Array.CreateInstance(typeof(Object).IsAssignableFrom(type) ? type : typeof(Object), list.Length);
			Array.Copy(list, typed, list.Length);
			return (Object[])typed;
		}

		static bool IsLoaded(Object o)
		{
			if (o is GameObject go)
			{
				return go.activeInHierarchy;
			}
			if (o is Component c)
			{
				return c.gameObject != null && c.gameObject.activeInHierarchy;
			}
			return true;
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Cloner.Clone(original, null, null);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Cloner.Clone(original, position, rotation);
		}

		/// <summary>Copy of a plain (non-scene) object; the scene objects' copy is in Cloner.</summary>
		internal virtual Object ShallowCopy()
		{
			Object copy = (Object)MemberwiseClone();
			All.Add(copy);
			copy._id = ++_nextId;
			return copy;
		}
	}

	[Flags]
	public enum HideFlags
	{
		None = 0,
		HideInHierarchy = 1,
		HideInInspector = 2,
		DontSave = 4,
		NotEditable = 8,
		HideAndDontSave = 13
	}

	public enum SendMessageOptions
	{
		RequireReceiver,
		DontRequireReceiver
	}

	public enum PrimitiveType
	{
		Sphere,
		Capsule,
		Cylinder,
		Cube,
		Plane,
		Quad
	}
}

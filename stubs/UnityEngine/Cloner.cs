// Stand-in for the Unity engine: Instantiate's copy of a hierarchy, serialized fields copied, references
// inside the copy pointing at the copy, as Unity's serializer does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	internal static class Cloner
	{
		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			GameObject source = original as GameObject ?? (original as Component)?.gameObject;
			if (source == null)
			{
				Object copy = original.ShallowCopy();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject root = null;
			EngineHost.Build(() =>
			{
				root = CopyTree(source, null, map);
				root.name = source.name + "(Clone)";
				if (position.HasValue)
				{
					root.transform.position = position.Value;
				}
				if (rotation.HasValue)
				{
					root.transform.rotation = rotation.Value;
				}
				foreach (KeyValuePair<Object, Object> pair in map.ToList())
				{
					if (pair.Key is Component from && !(from is Transform))
					{
						CopyFields(from, (Component)pair.Value, map);
					}
				}
			});
			return original is GameObject ? root : map[original];
		}

		static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject(source.name) { tag = source.tag, layer = source.layer, hideFlags = source.hideFlags };
			map[source] = go;
			map[source.transform] = go.transform;
			if (!source.activeSelf)
			{
				go.SetActive(false);
			}
			go.transform.SetParent(parent, false);
			go.transform.localPosition = source.transform.localPosition;
			go.transform.localRotation = source.transform.localRotation;
			go.transform.localScale = source.transform.localScale;
			foreach (Component c in source.Components.Where(c => !(c is Transform) && !c.IsDestroyed))
			{
				Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
				if (c is Behaviour b && !b.enabled)
				{
					((Behaviour)copy).enabled = false;
				}
				copy.Attach(go);
				map[c] = copy;
			}
			foreach (Transform child in source.transform.Children.ToArray())
			{
				CopyTree(child.gameObject, go.transform, map);
			}
			foreach (Component c in go.Components.Where(c => !(c is Transform)))
			{
				EngineHost.ComponentAdded(c);
			}
			return go;
		}

		static void CopyFields(object from, object to, Dictionary<Object, Object> map)
		{
			for (Type t = from.GetType(); t != null && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(Object); t = t.BaseType)
			{
				// Types from the engine's own assembly or the Plugins assembly get every declared
				// field copied, serialized or not, and shallowly, so their lists and arrays are
				// shared with the original; Unity's Instantiate copies only serialized fields of
				// scripts and gives the clone its own lists and arrays.
				bool engineType = t.Assembly == typeof(Object).Assembly || t.Assembly.GetName().Name == "Plugins";
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (engineType || IsSerialized(f))
					{
						f.SetValue(to, CopyValue(f.GetValue(from), map, engineType));
					}
				}
			}
		}

		/// <summary>
		/// Unity's serializer leaves no serialized field null on a new component: arrays and lists are
		/// empty, strings empty, [Serializable] classes made.
		/// </summary>
		internal static void FillDefaults(object target, int depth = 0)
		{
			for (Type t = target.GetType(); t != null && t.Assembly != typeof(Object).Assembly && t.Assembly.GetName().Name != "Plugins"; t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!IsSerialized(f) || f.GetValue(target) != null)
					{
						continue;
					}
					Type type = f.FieldType;
					if (type == typeof(string))
					{
						f.SetValue(target, string.Empty);
					}
					else if (type.IsArray && type.GetArrayRank() == 1)
					{
						f.SetValue(target, Array.CreateInstance(type.GetElementType(), 0));
					}
					else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) || type == typeof(AnimationCurve))
					{
						f.SetValue(target, Activator.CreateInstance(type));
					}
					else if (depth < 7 && type.IsClass && !type.IsAbstract && !type.IsGenericType && type.IsSerializable && type.Assembly != typeof(object).Assembly
						&& !type.Assembly.GetName().Name.StartsWith("System") && !typeof(Object).IsAssignableFrom(type)
						&& !typeof(Delegate).IsAssignableFrom(type) && type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
					{
						object value = Activator.CreateInstance(type, true);
						FillDefaults(value, depth + 1);
						f.SetValue(target, value);
					}
				}
			}
		}

		static bool IsSerialized(FieldInfo f)
		{
			return (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && !f.IsNotSerialized && !f.IsInitOnly
				&& !typeof(Delegate).IsAssignableFrom(f.FieldType);
		}

		static object CopyValue(object value, Dictionary<Object, Object> map, bool shallow)
		{
			switch (value)
			{
				case null:
					return null;
				case Object o:
					return map.TryGetValue(o, out Object mapped) ? mapped : o;
				case string _:
					return value;
				case Array array when !shallow:
					Array copy = (Array)array.Clone();
					for (int i = 0; i < copy.Length; i++)
					{
						copy.SetValue(CopyValue(array.GetValue(i), map, false), i);
					}
					return copy;
				case IList list when !shallow && value.GetType().IsGenericType:
					IList newList = (IList)Activator.CreateInstance(value.GetType());
					foreach (object item in list)
					{
						newList.Add(CopyValue(item, map, false));
					}
					return newList;
			}
			Type type = value.GetType();
			if (!shallow && type.IsClass && type.IsSerializable && !typeof(Delegate).IsAssignableFrom(type))
			{
				object copy = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
					? Activator.CreateInstance(type, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
				CopyFields(value, copy, map);
				return copy;
			}
			return value;
		}
	}
}

using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// What a scene file does for the engine: objects with the game's components, their serialized
/// fields set before Awake. As Unity's serializer does, a serialized field left null holds an empty
/// string, array or list, or a new instance of its serializable class.
/// </summary>
public static class SceneKit
{
	const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

	/// <summary>A new object holding the components, under parent; set runs before their Awake.</summary>
	public static GameObject Make(string name, Transform parent = null, params Type[] components)
	{
		GameObject go = new GameObject(name);
		go.transform.SetParent(parent, false);
		foreach (Type type in components)
		{
			go.Add(type);
		}
		return go;
	}

	/// <summary>Adds a component with its serialized defaults.</summary>
	public static T Add<T>(this GameObject go) where T : Component
	{
		return (T)go.Add(typeof(T));
	}

	public static Component Add(this GameObject go, Type type)
	{
		return (Component)Defaults(go.AddComponent(type), 0);
	}

	/// <summary>Sets a serialized field, public or private, as the scene file would.</summary>
	public static T Set<T>(this T target, string field, object value)
	{
		Field(target.GetType(), field).SetValue(target, value);
		return target;
	}

	/// <summary>Reads a field, public or private.</summary>
	public static object Get(this object target, string field)
	{
		return Field(target.GetType(), field).GetValue(target);
	}

	static FieldInfo Field(Type type, string field)
	{
		for (Type t = type; t != null; t = t.BaseType)
		{
			FieldInfo f = t.GetField(field, Fields);
			if (f != null)
			{
				return f;
			}
		}
		throw new MissingFieldException(type.Name, field);
	}

	/// <summary>A plain serializable object (an asset's part) as deserialized: its null serialized fields filled.</summary>
	public static T Defaults<T>(T target) where T : class
	{
		return (T)Defaults(target, 0);
	}

	static object Defaults(object target, int depth)
	{
		for (Type t = target.GetType(); t != null && t.Assembly != typeof(MonoBehaviour).Assembly && t != typeof(object); t = t.BaseType)
		{
			foreach (FieldInfo f in t.GetFields(Fields))
			{
				if (f.IsInitOnly || f.IsNotSerialized || !(f.IsPublic || f.IsDefined(typeof(SerializeField), true)) || f.GetValue(target) != null)
				{
					continue;
				}
				Type ft = f.FieldType;
				object value = null;
				if (ft == typeof(string))
				{
					value = string.Empty;
				}
				else if (ft.IsArray)
				{
					value = Array.CreateInstance(ft.GetElementType(), 0);
				}
				else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>) || ft == typeof(AnimationCurve))
				{
					value = Activator.CreateInstance(ft);
				}
				else if (depth < 7 && ft.IsClass && ft.IsSerializable && !ft.IsAbstract && !typeof(UnityEngine.Object).IsAssignableFrom(ft)
					&& !typeof(Delegate).IsAssignableFrom(ft) && ft.GetConstructor(Type.EmptyTypes) != null)
				{
					value = Defaults(Activator.CreateInstance(ft), depth + 1);
				}
				if (value != null)
				{
					f.SetValue(target, value);
				}
			}
		}
		return target;
	}
}

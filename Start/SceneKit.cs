using System;
using System.Reflection;
using UnityEngine;

/// <summary>
/// What a scene file does for the engine: objects with the game's components, their serialized
/// fields set before Awake.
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
			go.AddComponent(type);
		}
		return go;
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
}

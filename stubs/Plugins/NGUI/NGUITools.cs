// Stand-in for NGUI (third-party Unity asset): NGUITools, ByteReader, UILocalize and UISpriteAnimation.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;

public static class NGUITools
{
	/// <summary>The component on the object or the nearest of its parents.</summary>
	public static T FindInParents<T>(GameObject go) where T : Component
	{
		for (Transform t = go != null ? go.transform : null; t != null; t = t.parent)
		{
			T comp = t.gameObject.GetComponent<T>();
			if (comp != null)
			{
				return comp;
			}
		}
		return null;
	}

	/// <summary>The object's path in the hierarchy, quoted: "Root/Panel/Button".</summary>
	public static string GetHierarchy(GameObject obj)
	{
		string path = obj.name;
		for (Transform t = obj.transform.parent; t != null; t = t.parent)
		{
			path = t.name + "/" + path;
		}
		return "\"" + path + "\"";
	}

	public static bool IsChild(Transform parent, Transform child)
	{
		if (parent == null || child == null)
		{
			return false;
		}
		for (; child != null; child = child.parent)
		{
			if (child == parent)
			{
				return true;
			}
		}
		return false;
	}

	public static bool GetActive(GameObject go)
	{
		return go != null && go.activeInHierarchy;
	}

	public static void SetActiveSelf(GameObject go, bool state)
	{
		go.SetActive(state);
	}

	/// <summary>Activates the object and, when none of its children is active, its children too (the same way down); or deactivates it.</summary>
	public static void SetActive(GameObject go, bool state)
	{
		if (state)
		{
			Activate(go.transform);
		}
		else
		{
			go.SetActive(false);
		}
	}

	public static void SetActiveChildren(GameObject go, bool state)
	{
		foreach (Transform child in go.transform.Cast<Transform>().ToList())
		{
			SetActive(child.gameObject, state);
		}
	}

	static void Activate(Transform t)
	{
		t.gameObject.SetActive(true);
		List<Transform> children = t.Cast<Transform>().ToList();
		if (children.Any(c => c.gameObject.activeSelf))
		{
			return;
		}
		foreach (Transform child in children)
		{
			Activate(child);
		}
	}

	/// <summary>Plays the clip once through the scene's audio listener (silent here); null when there is none.</summary>
	public static AudioSource PlaySound(AudioClip clip, float volume, float pitch)
	{
		AudioListener listener = clip != null && volume > 0.01f ? UnityEngine.Object.FindObjectOfType<AudioListener>() : null;
		if (listener == null || !listener.enabled)
		{
			return null;
		}
		AudioSource source = listener.audio != null ? listener.audio : listener.gameObject.AddComponent<AudioSource>();
		source.pitch = pitch;
		source.PlayOneShot(clip, volume);
		return source;
	}

	/// <summary>Bounds of the active widgets under root, in root's local space (scale of root not applied).</summary>
	internal static Bounds RelativeWidgetBounds(Transform root)
	{
		UIWidget[] widgets = root.GetComponentsInChildren<UIWidget>();
		if (widgets.Length == 0)
		{
			return new Bounds(Vector3.zero, Vector3.zero);
		}
		Vector3 min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue), max = -min;
		foreach (UIWidget w in widgets)
		{
			Rect r = w.LocalRect;
			foreach (Vector2 corner in new[] { r.min, r.max, new Vector2(r.xMin, r.yMax), new Vector2(r.xMax, r.yMin) })
			{
				Vector3 p = root.InverseTransformPoint(w.cachedTransform.TransformPoint(corner));
				min = Vector3.Min(min, p);
				max = Vector3.Max(max, p);
			}
		}
		Bounds b = new Bounds();
		b.SetMinMax(min, max);
		return b;
	}
}

/// <summary>Reads text lines from bytes, and NGUI's "key = value" language files.</summary>
public class ByteReader
{
	readonly byte[] _buffer;
	int _offset;

	public ByteReader(byte[] bytes)
	{
		_buffer = bytes ?? new byte[0];
		// A UTF-8 byte order mark is not part of the first line.
		_offset = _buffer.Length >= 3 && _buffer[0] == 0xEF && _buffer[1] == 0xBB && _buffer[2] == 0xBF ? 3 : 0;
	}

	public ByteReader(TextAsset asset) : this(asset.bytes)
	{
	}

	/// <summary>The next line that is not empty (control characters before it are skipped), or null at the end.</summary>
	public string ReadLine()
	{
		while (_offset < _buffer.Length && _buffer[_offset] < 32)
		{
			++_offset;
		}
		if (_offset >= _buffer.Length)
		{
			return null;
		}
		int end = _offset;
		while (end < _buffer.Length && _buffer[end] != '\n' && _buffer[end] != '\r')
		{
			++end;
		}
		string line = Encoding.UTF8.GetString(_buffer, _offset, end - _offset);
		_offset = end;
		return line;
	}

	/// <summary>"key = value" lines (values may hold "\n" for a line break); lines starting with // are comments.</summary>
	public Dictionary<string, string> ReadDictionary()
	{
		Dictionary<string, string> dict = new Dictionary<string, string>();
		for (string line = ReadLine(); line != null; line = ReadLine())
		{
			if (line.StartsWith("//"))
			{
				continue;
			}
			string[] split = line.Split(new[] { '=' }, 2, StringSplitOptions.RemoveEmptyEntries);
			if (split.Length == 2)
			{
				dict[split[0].Trim()] = split[1].Trim().Replace("\\n", "\n");
			}
		}
		return dict;
	}
}

/// <summary>
/// Sets its label's text (or its sprite's name) from the game's Localization, found by name: its static `instance`,
/// its `Get(key)` and its `currentLanguage`. Localizes at start, when enabled again and on OnLocalize.
/// </summary>
public class UILocalize : MonoBehaviour
{
	static Type _localization;

	public string key;
	string _language;
	bool _started;

	static object Instance
	{
		get
		{
			_localization = _localization ?? AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType("Localization", false)).FirstOrDefault(t => t != null);
			return _localization?.GetProperty("instance", BindingFlags.Public | BindingFlags.Static)?.GetValue(null);
		}
	}

	static string Language(object loc)
	{
		return loc.GetType().GetProperty("currentLanguage")?.GetValue(loc) as string;
	}

	void OnLocalize(object loc)
	{
		if (loc != null && _language != Language(loc))
		{
			Localize();
		}
	}

	void OnEnable()
	{
		if (_started && Instance != null)
		{
			Localize();
		}
	}

	void Start()
	{
		_started = true;
		if (Instance != null)
		{
			Localize();
		}
	}

	public virtual void Localize()
	{
		object loc = Instance;
		if (loc == null)
		{
			return;
		}
		UIWidget w = GetComponent<UIWidget>();
		Ngui.UILabel label = w as Ngui.UILabel;
		UISprite sprite = w as UISprite;
		if (string.IsNullOrEmpty(_language) && string.IsNullOrEmpty(key) && label != null)
		{
			key = label.text;
		}
		string val = string.IsNullOrEmpty(key) ? string.Empty : (string)loc.GetType().GetMethod("Get", new[] { typeof(string) }).Invoke(loc, new object[] { key });
		if (label != null)
		{
			label.text = val;
		}
		else if (sprite != null)
		{
			sprite.spriteName = val;
		}
		_language = Language(loc);
	}
}

/// <summary>Cycles its sprite through an atlas's sprites; only drawing shows it, so here it only keeps its enabled state.</summary>
[RequireComponent(typeof(UISprite))]
public class UISpriteAnimation : MonoBehaviour
{
}

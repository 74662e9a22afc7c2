// Stand-in for the Unity engine: Resources loads assets the host registers and text files of the project's Resources folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		readonly byte[] _bytes;
		string _text;

		public TextAsset(string text)
		{
			_text = text ?? string.Empty;
			_bytes = Encoding.UTF8.GetBytes(_text);
		}

		public TextAsset(byte[] bytes)
		{
			_bytes = bytes ?? new byte[0];
		}

		public byte[] bytes => _bytes;

		public string text
		{
			get { return _text ??= new StreamReader(new MemoryStream(_bytes), Encoding.UTF8, true).ReadToEnd(); }
		}

		public override string ToString() => text;
	}

	public static class Resources
	{
		static readonly string[] TextExtensions = { ".txt", ".html", ".htm", ".xml", ".bytes", ".json", ".csv", ".yaml", ".fnt" };
		static readonly Dictionary<string, Object> Registered = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
		static readonly Dictionary<string, TextAsset> LoadedFiles = new Dictionary<string, TextAsset>(StringComparer.OrdinalIgnoreCase);
		static string _folder;

		/// <summary>The Resources folder text files load from; by default the first "Resources" folder found walking up
		/// from the program's folder or the current directory.</summary>
		public static string Folder
		{
			get { return _folder ??= FindFolder(AppContext.BaseDirectory) ?? FindFolder(Directory.GetCurrentDirectory()); }
			set { _folder = value; LoadedFiles.Clear(); }
		}

		static string FindFolder(string start)
		{
			for (DirectoryInfo dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
			{
				string candidate = Path.Combine(dir.FullName, "Resources");
				if (Directory.Exists(candidate))
				{
					return candidate;
				}
			}
			return null;
		}

		static string Key(string path) => (path ?? string.Empty).Replace('\\', '/').Trim('/');

		/// <summary>Makes an asset loadable under a path, as if it sat in a Resources folder.</summary>
		public static void Register(string path, Object asset)
		{
			Registered[Key(path)] = asset;
		}

		public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

		public static Object Load(string path, Type systemTypeInstance)
		{
			string key = Key(path);
			if (Registered.TryGetValue(key, out Object asset) && asset)
			{
				if (systemTypeInstance.IsInstanceOfType(asset))
				{
					return asset;
				}
				if (asset is GameObject go && typeof(Component).IsAssignableFrom(systemTypeInstance))
				{
					Component c = go.GetComponent(systemTypeInstance);
					if (c)
					{
						return c;
					}
				}
			}
			return systemTypeInstance.IsAssignableFrom(typeof(TextAsset)) ? LoadText(key) : null;
		}

		static TextAsset LoadText(string key)
		{
			if (LoadedFiles.TryGetValue(key, out TextAsset loaded) && loaded)
			{
				return loaded;
			}
			string dir = Folder;
			string[] parts = key.Split('/', StringSplitOptions.RemoveEmptyEntries);
			if (dir == null || parts.Length == 0)
			{
				return null;
			}
			for (int i = 0; i < parts.Length - 1 && dir != null; i++)
			{
				dir = Directory.EnumerateDirectories(dir).FirstOrDefault(d => Path.GetFileName(d).Equals(parts[i], StringComparison.OrdinalIgnoreCase));
			}
			string file = dir == null ? null : Directory.EnumerateFiles(dir).OrderBy(f => f, StringComparer.Ordinal).FirstOrDefault(f =>
				TextExtensions.Contains(Path.GetExtension(f).ToLowerInvariant())
				&& Path.GetFileNameWithoutExtension(f).Equals(parts[parts.Length - 1], StringComparison.OrdinalIgnoreCase));
			if (file == null)
			{
				return null;
			}
			TextAsset asset = new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileNameWithoutExtension(file) };
			LoadedFiles[key] = asset;
			return asset;
		}

		/// <summary>Drops a loaded file from memory; the next Load reads it again. Registered assets stay.</summary>
		public static void UnloadAsset(Object assetToUnload)
		{
			foreach (string key in LoadedFiles.Where(p => ReferenceEquals(p.Value, assetToUnload)).Select(p => p.Key).ToList())
			{
				LoadedFiles.Remove(key);
			}
		}

		/// <summary>Nothing is held that the game does not reference itself, so there is nothing to free.</summary>
		public static AsyncOperation UnloadUnusedAssets()
		{
			return new AsyncOperation { isDone = true };
		}

		public static Object[] FindObjectsOfTypeAll(Type type)
		{
			return Object.FindObjectsOfTypeAll(type);
		}
	}
}

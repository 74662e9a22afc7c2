// Stand-in for the Unity engine: PlayerPrefs kept in memory and in playerprefs.txt under Application.persistentDataPath.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	/// <summary>Each change is written at once (Unity writes at quit, which this host has no hook for), so values survive a restart.
	/// The file is read lazily on first use for the current persistentDataPath. Line format: type TAB key TAB value, escaped.</summary>
	public static class PlayerPrefs
	{
		static readonly Dictionary<string, object> Values = new Dictionary<string, object>(StringComparer.Ordinal);
		static string _loadedFrom;

		public static string FilePath => Path.Combine(Application.persistentDataPath, "playerprefs.txt");

		static Dictionary<string, object> Data
		{
			get
			{
				string path = FilePath;
				if (_loadedFrom != path)
				{
					Read(path);
				}
				return Values;
			}
		}

		public static int GetInt(string key, int defaultValue = 0) => Data.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
		public static float GetFloat(string key, float defaultValue = 0f) => Data.TryGetValue(key, out object v) && v is float f ? f : defaultValue;

		public static void SetInt(string key, int value) => Set(key, value);
		public static void SetFloat(string key, float value) => Set(key, value);

		static void Set(string key, object value)
		{
			Data[key] = value;
			Save();
		}

		public static void DeleteKey(string key)
		{
			if (Data.Remove(key))
			{
				Save();
			}
		}

		public static void DeleteAll()
		{
			Data.Clear();
			Save();
		}

		public static void Save()
		{
			StringBuilder sb = new StringBuilder();
			foreach (KeyValuePair<string, object> pair in Data)
			{
				string type = pair.Value is int ? "i" : "f";
				string value = pair.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(pair.Value, CultureInfo.InvariantCulture);
				sb.Append(type).Append('\t').Append(Escape(pair.Key)).Append('\t').Append(Escape(value)).Append('\n');
			}
			Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
			File.WriteAllText(FilePath, sb.ToString());
		}

		/// <summary>Forgets the values in memory; the next use reads the file again, as after a restart.</summary>
		public static void Reload()
		{
			_loadedFrom = null;
		}

		static void Read(string path)
		{
			Values.Clear();
			_loadedFrom = path;
			if (!File.Exists(path))
			{
				return;
			}
			foreach (string line in File.ReadAllLines(path))
			{
				string[] parts = line.Split('\t');
				if (parts.Length != 3)
				{
					continue;
				}
				string key = Unescape(parts[1]), value = Unescape(parts[2]);
				if (parts[0] == "i" && int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i))
				{
					Values[key] = i;
				}
				else if (parts[0] == "f" && float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out float f))
				{
					Values[key] = f;
				}
			}
		}

		static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");

		static string Unescape(string s)
		{
			StringBuilder sb = new StringBuilder(s.Length);
			for (int i = 0; i < s.Length; i++)
			{
				char c = s[i];
				if (c == '\\' && i + 1 < s.Length)
				{
					char n = s[++i];
					c = n == 't' ? '\t' : n == 'n' ? '\n' : n == 'r' ? '\r' : n;
				}
				sb.Append(c);
			}
			return sb.ToString();
		}
	}
}

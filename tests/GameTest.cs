/*
 * Copies, the first time the type is used, every non-constant static field in the assemblies of
 * Localization and UICamera, with the contents of any list or dictionary it holds. Each test's
 * constructor resets the engine host, writes those copies back and points persistent data at a new
 * temporary folder, which Dispose deletes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Each test starts as a new run of the game would: an empty world on a fresh clock, the game's and the
/// plug-ins' static fields as they were at the start, and its own save folder.
/// </summary>
public abstract class GameTest : IDisposable
{
	static readonly List<(FieldInfo Field, object Value, object[] Items)> Statics = Snapshot();

	/// <summary>
	/// Each test instance gets its own folder; the "N" format gives 32 hex digits with no hyphens.
	/// </summary>
	protected readonly string SaveFolder = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

	protected GameTest()
	{
		EngineHost.Reset();
		RestoreStatics();
		Directory.CreateDirectory(SaveFolder);
		Application.persistentDataPath = SaveFolder;
	}

	public void Dispose()
	{
		EngineHost.Reset();
		Directory.Delete(SaveFolder, true);
	}

	static List<(FieldInfo, object, object[])> Snapshot()
	{
		// Open generic types are skipped because their static fields cannot be read, and constants
		// because they cannot be set.
		return new[] { typeof(Localization).Assembly, typeof(UICamera).Assembly }
			.SelectMany(a => a.GetTypes())
			.Where(t => !t.ContainsGenericParameters)
			.SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			.Where(f => !f.IsLiteral)
			.Select(f =>
			{
				object value = f.GetValue(null);
				// Contents are copied as well as the reference, because a collection changed in
				// place by one test would otherwise reach the next one changed.
				return (f, value, value is IDictionary d ? Entries(d) : value is IList l ? l.Cast<object>().ToArray() : null);
			})
			.ToList();
	}

	static object[] Entries(IDictionary dictionary)
	{
		List<object> entries = new List<object>();
		for (IDictionaryEnumerator e = dictionary.GetEnumerator(); e.MoveNext();)
		{
			entries.Add(e.Entry);
		}
		return entries.ToArray();
	}

	static void RestoreStatics()
	{
		foreach ((FieldInfo field, object value, object[] items) in Statics)
		{
			// Read-only fields keep their current instance; only their contents are refilled
			// below.
			if (!field.IsInitOnly)
			{
				field.SetValue(null, value);
			}
			// Fixed-size lists such as arrays cannot take Add, so their contents are not refilled.
			if (value is IList list && !list.IsFixedSize)
			{
				list.Clear();
				items.ToList().ForEach(i => list.Add(i));
			}
			else if (value is IDictionary dictionary)
			{
				dictionary.Clear();
				foreach (DictionaryEntry entry in items)
				{
					dictionary.Add(entry.Key, entry.Value);
				}
			}
		}
	}
}

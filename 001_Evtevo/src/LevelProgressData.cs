/*
 * Holds one level's progress: named boolean flags that raise CustomDataChanged when set or loaded,
 * and growable lists of found relics and records. Load and Save move the two lists to and from
 * THPlayerPrefs under keys prefixed with the level number. The flags are serialized separately
 * into one string by SaveCustomData and read back by LoadCustomData, and storing that string is
 * left to the caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class LevelProgressData
	{
		public event Action<string> CustomDataChanged;
		
		public static class PredefinedKeys
		{
			// Level 5 item disguise
			public const string Level5DisguiseObject1 = "Level5DisguiseObject1";
			public const string Level5DisguiseObject2 = "Level5DisguiseObject2";
			public const string Level5DisguiseObject3 = "Level5DisguiseObject3";
			public const string Level5DisguiseObject4 = "Level5DisguiseObject4";
			public const string Level5DisguiseObject5 = "Level5DisguiseObject5";
			public const string Level5DisguiseObject6 = "Level5DisguiseObject6";

			/// <summary>
			/// Collects the six predefined keys in declaration order.
			/// </summary>
			public static List<string> AllKeys = new List<string>
			{
				Level5DisguiseObject1,
				Level5DisguiseObject2,
				Level5DisguiseObject3,
				Level5DisguiseObject4,
				Level5DisguiseObject5,
				Level5DisguiseObject6,
			};
		}

		private LevelProgressManager.LevelEnum _level;

		private Dictionary<string, bool> _customData = new Dictionary<string, bool>();

		private bool _customDataFoldout;
		private List<bool> RelicsFound = new List<bool>();
		

		private List<bool> RecordsFound = new List<bool>();
		
		protected virtual void OnCustomDataChanged(string key)
		{
			// Copied into a local so the null check and the call use the same delegate, even if a
			// handler unsubscribes in between.
			Action<string> customDataChanged = CustomDataChanged;
			if (customDataChanged != null)
			{
				customDataChanged(key);
			}
		}

		public void SetCustomData(string key, bool value)
		{
			_customData[key] = value;
			OnCustomDataChanged(key);
		}

		public bool GetCustomData(string key, bool defaultValue = false)
		{
			bool value;
			// A key that was never set returns defaultValue, and that value is not stored.
			if (!_customData.TryGetValue(key, out value))
			{
				value = defaultValue;
			}
			return value;
		}
		
		public int GetNumberOfFoundRelics()
		{
			return RelicsFound.Count(found => found);
		}
		
		public void SetRelicFound(int relicID)
		{
			// An index past the end grows the list with false up to relicID and puts true in the
			// last slot; e.g. Count 1 and relicID 3 gives [old, false, false, true].
			if (relicID >= RelicsFound.Count)
			{
				for (var index = RelicsFound.Count; index <= relicID; ++index)
				{
					if (relicID == RelicsFound.Count)
					{
						RelicsFound.Add(true);
						break;
					}
					RelicsFound.Add(false);
				}
			}
			else
				RelicsFound[relicID] = true;
		}
		
		public bool IsRelicFound(int relicID)
		{
			// An index that was never set counts as not found; a negative ID throws from the list
			// indexer.
			if (relicID >= RelicsFound.Count)
				return false;
			
			return RelicsFound[relicID];
		}
		
		public int GetNumberOfFoundRecords()
		{
			return RecordsFound.Count(found => found);
		}

		
		public void SetRecordFound(int recordID)
		{
			// Same growth rule as SetRelicFound: unseen indices before recordID become false.
			if (recordID >= RecordsFound.Count)
			{
				for (var index = RecordsFound.Count; index <= recordID; ++index)
				{
					if (recordID == RecordsFound.Count)
					{
						RecordsFound.Add(true);
						break;
					}
					RecordsFound.Add(false);
				}
			}
			else
				RecordsFound[recordID] = true;
		}
		
		public bool IsRecordFound(int recordID)
		{
			if (recordID >= RecordsFound.Count)
				return false;
			
			return RecordsFound[recordID];
		}

		public static LevelProgressData Load(LevelProgressManager.LevelEnum value)
		{
			LevelProgressData data = new LevelProgressData();
			data._level = value;
			// Keys look like Level_3_relic_count and Level_3_relic_found_0; a missing count reads
			// as 0 and gives an empty list.
			int relicCount = THPlayerPrefs.GetInt(string.Format("{0}relic_count", LevelString(value)), 0);
			
			for (int ii = 0; ii < relicCount; ++ii)
				data.RelicsFound.Add(THPlayerPrefs.GetInt(string.Format("{0}relic_found_{1}", LevelString(value), ii), 0) == 1);
			
			int recordCount = THPlayerPrefs.GetInt(string.Format("{0}record_count", LevelString(value)), 0);
			
			for (int i = 0; i < recordCount; ++i)
				data.RecordsFound.Add(THPlayerPrefs.GetInt(string.Format("{0}record_found_{1}", LevelString(value), i), 0) == 1);
			
			return data;
		}

		public void Save()
		{
			// The count is written first so Load knows how many flag keys to read; slots beyond a
			// smaller count are not removed here, but Load never reads them.
			THPlayerPrefs.SetInt(string.Format("{0}relic_count", LevelString(_level)), RelicsFound.Count);
			
			for (int ii = 0; ii < RelicsFound.Count; ++ii)
			{
				int val = RelicsFound[ii] ? 1 : 0;
				THPlayerPrefs.SetInt(string.Format("{0}relic_found_{1}", LevelString(_level), ii), val);
			}
			// Save records
			THPlayerPrefs.SetInt(string.Format("{0}record_count", LevelString(_level)), RecordsFound.Count);
			
			for (int i = 0; i < RecordsFound.Count; ++i)
			{
				int val = RecordsFound[i] ? 1 : 0;
				THPlayerPrefs.SetInt(string.Format("{0}record_found_{1}", LevelString(_level), i), val);
			}
		}

		public string SaveCustomData(string[] dontSaveCustomLevelDataKeys)
		{
			// Produces entries like "A|1ƒB|0" and skips keys in the exclusion array; keys must not
			// contain ƒ or |.
			return string.Join("ƒ",
				_customData
					.Where(o => !dontSaveCustomLevelDataKeys.Contains(o.Key))
					.Select(o => o.Key + "|" + (o.Value ? "1" : "0"))
					.ToArray());
		}

		public void LoadCustomData(string savedCustomData)
		{
			// Flags that are missing from the string are cleared rather than kept.
			_customData.Clear();
			var parts = savedCustomData.Split('ƒ');
			foreach (var part in parts)
			{
				// Empty segments, such as those from an empty string, are skipped.
				if (String.IsNullOrEmpty(part))
				{
					continue;
				}

				var split = part.Split('|');
				var key = split[0];
				// Any value other than 1 loads as false; a segment without | throws
				// IndexOutOfRangeException, and a repeated key throws from Dictionary.Add.
				_customData.Add(key, split[1] == "1");
				OnCustomDataChanged(key);
			}
		}

		static object LevelString(LevelProgressManager.LevelEnum value)
		{
			// Level3 gives Level_3_, the prefix of every persisted list key.
			return string.Format("Level_{0}_", (int)value);
		}

		public void InpsectorDraw(string name, Action additionalDraw = null)
		{
		}
	}

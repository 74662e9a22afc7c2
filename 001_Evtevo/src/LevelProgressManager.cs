/*
 * Singleton that owns the LevelProgressData of each level and saves the active level's flags
 * through SaveManager. Awake loads either every real level or only the configured one, and Start
 * then registers for save and load. ActiveLevelData and GetSpecificLevelData index the dictionary
 * directly, so asking for a level that was not loaded throws.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LevelProgressManager : Singleton<LevelProgressManager>, ISaveLoad
{
		public enum LevelEnum
		{
			/// <summary>
			/// All only selects loading every level and never gets a data entry of its own.
			/// </summary>
			All = -1,
			/// <summary>
			/// Starting at 1 makes each member's number match its level number, which becomes the
			/// storage key prefix.
			/// </summary>
			Level1 = 1,
			Level2,
			Level3,
			Level4,
			Level5,
			Level6
		}

		[SerializeField]
		[InspectorReadOnly]
		private int _saveLoadId;

		[SerializeField]
		[InspectorComment("A higher number means this will be loaded later.", 0.8f, 0.8f, 0.8f, false)]
		private int _loadPriority;

		[SerializeField]
		private string[] _dontSaveCustomLevelDataKeys;

		[SerializeField]
		private LevelEnum _leveldataToLoad = LevelEnum.All;

		private Dictionary<LevelEnum, LevelProgressData> _levelProgressDatas = new Dictionary<LevelEnum, LevelProgressData>();

		public LevelEnum ActiveLevel
		{
			get
			{
				return _leveldataToLoad;
			}
		}

		public LevelProgressData ActiveLevelData
		{
			get
			{
				return _levelProgressDatas[ActiveLevel];
			}
		}

		protected override void Awake()
		{
			base.Awake();
			if (ActiveLevel == LevelEnum.All)
			{
				foreach (LevelEnum value in Enum.GetValues(typeof(LevelEnum)))
				{
					if (value != LevelEnum.All)
					{
						_levelProgressDatas.Add(value, LevelProgressData.Load(value));
					}
				}
			}
			else
			{
				_levelProgressDatas.Add(ActiveLevel, LevelProgressData.Load(ActiveLevel));
			}
		}

		private void Start()
		{
			SaveManager.Register(this);
		}

		public LevelProgressData GetSpecificLevelData(LevelEnum level)
		{
			return _levelProgressDatas[level];
		}

		public void ResetProgressInAllLevels()
		{
			// Deletes every PlayerPrefs key, not only progress keys, and empties the dictionary,
			// so level lookups throw until data is loaded again.
			PlayerPrefs.DeleteAll();
			_levelProgressDatas.Clear();
		}

		public int LoadPriority
		{
			get
			{
				return _loadPriority;
			}
			set
			{
				_loadPriority = value;
			}
		}

		public int SaveLoadID
		{
			get
			{
				return _saveLoadId;
			}
			set
			{
				_saveLoadId = value;
			}
		}

		public SaveDataHolder Save()
		{
			SaveDataHolder saveDataHolder = new SaveDataHolder();
			if (ActiveLevel == LevelEnum.All)
			{
				// With All active there is no entry behind ActiveLevelData, so nothing is saved.
				return null;
			}
			saveDataHolder.Add("customData", ActiveLevelData.SaveCustomData(_dontSaveCustomLevelDataKeys));
			return saveDataHolder;
		}

		public void Load(SaveDataHolder savedData, bool fromCheckpoint)
		{
			if (savedData != null)
			{
				// Needs the active level to be a loaded entry; null save data leaves the flags
				// unchanged.
				ActiveLevelData.LoadCustomData(savedData.GetString("customData"));
			}
		}
	}

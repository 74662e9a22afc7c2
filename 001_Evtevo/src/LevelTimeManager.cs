/*
 * Times play per chapter: Update adds frame time until Stop, and ChapterReached closes the current
 * chapter only when the next consecutive one is reached. Finished times go into seven slots. Best
 * times are sent to PlayerLevelRecords only once slot 0 holds a nonzero time. State is saved
 * through SaveManager and restored only by the first Load after the scene was entered while
 * LoadingManager was loading.
 */
using System.Collections.Generic;
using UnityEngine;
using Managers;

public class LevelTimeManager : Singleton<LevelTimeManager>, ISaveLoad
{
		[InspectorReadOnly]
		[SerializeField]
		private int _saveLoadId;

		[SerializeField]
		[InspectorReadOnly]
		private float _timeElapsed;

		[SerializeField]
		[InspectorComment("A higher number means this will be loaded later.", 0.8f, 0.8f, 0.8f, false)]
		private int _loadPriority;

		private bool _stop;

		private bool _fromMenu;

		private int _currentChapter = -1;

		private List<int> _times = new List<int>();

		/// <summary>
		/// The index matches the level number, and index 0 is empty.
		/// </summary>
		private string[] _steamLeaderboardNames = new string[]
		{
			string.Empty,
			"Mine",
			"Jungle",
			"Ruins",
			"Camp",
			"Hive",
			"Temple"
		};

		public bool CompleteLevelTime
		{
			get
			{
				// True once chapter 0 has a recorded time above zero; throws before Start fills
				// the list.
				return _times[0] > 0;
			}
		}

		public float TimeElapsed
		{
			get
			{
				return _timeElapsed;
			}
		}

		private void Update()
		{
			if (!_stop)
			{
				_timeElapsed += Time.deltaTime;
			}
		}

		private void Start()
		{
			for (int i = 0; i < 7; i++)
			{
				_times.Add(0);
			}
			SaveManager.Register(this);
			_fromMenu = LoadingManager.Instance.IsLoading;
		}

		public void Stop()
		{
			_stop = true;
			// Rounds to whole seconds, e.g. 65.4 becomes 65.
			int chapterTime = Mathf.RoundToInt(_timeElapsed);
			if (_currentChapter > -1)
			{
				// Nothing is recorded if no chapter was ever reached.
				_times[_currentChapter] = chapterTime;
				if (CompleteLevelTime)
				{
					int level = (int)Singleton<LevelProgressManager>.Instance.ActiveLevel;
					PlayerLevelRecords.SetBestTime(level, _currentChapter, chapterTime);
				}
			}
			_timeElapsed = 0f;
		}

		public int GetChapterTime(int chapter)
		{
			return _times[chapter];
		}

		public int GetCompleteTime()
		{
			int completeTime = 0;
			foreach (int chapterTime in _times)
			{
				completeTime += chapterTime;
			}
			return completeTime;
		}

		public void ChapterReached(int chapter)
		{
			// The first chapter reached starts timing; chapters that skip ahead or repeat are
			// ignored.
			if (_currentChapter == -1)
			{
				_currentChapter = chapter;
				_timeElapsed = 0f;
			}
			else if (chapter == _currentChapter + 1)
			{
				// E.g. current chapter 2, with chapter 3 reached after 65.4 s, stores 65 in slot 2
				// and then times chapter 3 from zero.
				int chapterTime = Mathf.RoundToInt(_timeElapsed);
				_times[_currentChapter] = chapterTime;
				if (CompleteLevelTime)
				{
					// Stores the finished chapter; _currentChapter then moves on in every case.
					PlayerLevelRecords.SetBestTime((int)Singleton<LevelProgressManager>.Instance.ActiveLevel, _currentChapter, chapterTime);
				}
				_currentChapter++;
				_timeElapsed = 0f;
			}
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
			saveDataHolder.Add("time", _timeElapsed);
			saveDataHolder.Add("currentchapter", _currentChapter);
			// Requires Start to have filled all seven slots.
			for (int i = 0; i < 7; i++)
			{
				saveDataHolder.Add("time_" + i, _times[i]);
			}
			return saveDataHolder;
		}

		public void Load(SaveDataHolder savedData, bool fromCheckpoint)
		{
			bool hasSavedTime = savedData.ContainsKey("time");
			// _fromMenu was captured in Start, so only a scene entered through loading restores
			// timing; clearing it makes later loads, such as checkpoint loads, skip the restore.
			if (_fromMenu && hasSavedTime)
			{
				_timeElapsed = savedData.GetFloat("time");
				_currentChapter = savedData.GetInt("currentchapter");
				_times.Clear();
				for (int i = 0; i < 7; i++)
				{
					_times.Add(savedData.GetInt("time_" + i));
				}
			}
			_fromMenu = false;
		}
	}

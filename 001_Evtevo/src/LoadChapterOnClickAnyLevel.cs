/*
 * Loads a chapter like the other chapter buttons, but marks a new game only when _newGame is set
 * and tolerates a missing current UI camera. A non-negative override replaces the level index
 * looked up from the scene name.
 */
using System.Collections.Generic;
using UnityEngine;

public class LoadChapterOnClickAnyLevel : MonoBehaviour
	{
		[SerializeField]
		private int _chapterIndex;

		[SerializeField]
		private string _levelToLoad;

		[SerializeField]
		private bool _newGame;

		/// <summary>
		/// A negative value means the index is looked up from _levelToLoad.
		/// </summary>
		[SerializeField]
		private int _overrideLevelIndex = -1;

		public int ChapterIndex
		{
			get
			{
				return _chapterIndex;
			}
			set
			{
				_chapterIndex = value;
			}
		}

		public string LevelToLoad
		{
			get
			{
				return _levelToLoad;
			}
			set
			{
				_levelToLoad = value;
			}
		}

		public bool NewGame
		{
			get
			{
				return _newGame;
			}
			set
			{
				_newGame = value;
			}
		}

		private void OnClick()
		{
			if (_newGame)
			{
				GameSettings.NewGameStarted = true;
			}
			if (UICamera.current != null)
			{
				UICamera.current.enabled = false;
			}
			GameObject loaderObject = new GameObject();
			loaderObject.hideFlags = HideFlags.HideAndDontSave;
			Object.DontDestroyOnLoad(loaderObject);
			MonoBehaviour coroutineHost = loaderObject.AddComponent<MonoBehaviour>();
			List<string> levelLoaderNames = new List<string>
			{
				"Level_1_Mine_loader",
				"Level_2_Jungle_loader",
				"Level_3_Ruins_loader",
				"Level_4_Camp_loader",
				"Level_5_Hive_loader",
				"Level_6_Temple_loader"
			};
			// E.g. override 4 loads index 4 whatever the name; with -1 and Level_2_Jungle_loader
			// the index is 1.
			coroutineHost.StartCoroutine(LoadingManager.LoadChapter(_levelToLoad, (_overrideLevelIndex < 0) ? levelLoaderNames.IndexOf(_levelToLoad) : _overrideLevelIndex, _chapterIndex, coroutineHost.StartCoroutine));
		}
	}

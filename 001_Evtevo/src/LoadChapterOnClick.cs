/*
 * On click, either loads the intro scene directly or starts loading a chapter of a level through
 * LoadingManager. A hidden object that persists across scene loads hosts the loading coroutines.
 */
using System.Collections.Generic;
using UnityEngine;

public class LoadChapterOnClick : MonoBehaviour
{
		[SerializeField]
		private int _chapterIndex;

		[SerializeField]
		private string _levelToLoad;

		[SerializeField]
		private bool _newGame;

		[SerializeField]
		private bool _showIntroMovie;

		[SerializeField]
		[InspectorReadOnly]
		private string _introLevelName = "Intro_Video";
		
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

		public bool ShowIntroMovie
		{
			get
			{
				return _showIntroMovie;
			}
			set
			{
				_showIntroMovie = value;
			}
		}

		private void OnClick()
		{
			if (_showIntroMovie)
			{
				Application.LoadLevel(_introLevelName);
				return;
			}
			GameSettings.NewGameStarted = true;
			// Turning off the current UI camera blocks further UI input from it while loading.
			UICamera.current.enabled = false;
			GameObject loaderObject = new GameObject();
			loaderObject.hideFlags = HideFlags.HideAndDontSave;
			// Hidden and kept across scene loads, so the coroutines it hosts survive the level
			// change.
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
			// The level index is the name's position in the list, e.g. Level_3_Ruins_loader gives
			// 2 and other names give -1; StartCoroutine is passed so LoadingManager can start more
			// coroutines on the same host.
			coroutineHost.StartCoroutine(LoadingManager.LoadChapter(_levelToLoad, levelLoaderNames.IndexOf(_levelToLoad), _chapterIndex, coroutineHost.StartCoroutine));
		}
	}

/*
 * On click, reloads the currently loaded scene at the last chapter recorded by CheckpointManager.
 * The loading coroutines run on a hidden object that persists across scene loads.
 */
using System.Collections.Generic;
using UnityEngine;

public class LoadLastReachedChapterOnClick : MonoBehaviour
	{
		private void OnClick()
		{
			UICamera.current.enabled = false;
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
			// A scene name that is not in the list gives index -1.
			coroutineHost.StartCoroutine(LoadingManager.LoadChapter(Application.loadedLevelName, levelLoaderNames.IndexOf(Application.loadedLevelName), Singleton<CheckpointManager>.Instance.LastReachedChapterIndex, coroutineHost.StartCoroutine));
		}
	}

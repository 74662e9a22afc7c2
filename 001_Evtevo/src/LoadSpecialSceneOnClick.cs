/*
 * When triggered or clicked, loads a named scene, by default the menu scene, through
 * LoadingManager, hosting the coroutines on a hidden object kept across scene loads.
 */
using Evtevo.TriggerSystem;
using UnityEngine;

public class LoadSpecialSceneOnClick : Action
	{
		[SerializeField]
		private string _levelName = "Level_Menu_new";

		public override void Trigger()
		{
			OnClick();
		}

		private void OnClick()
		{
			GameObject loaderObject = new GameObject();
			loaderObject.hideFlags = HideFlags.HideAndDontSave;
			Object.DontDestroyOnLoad(loaderObject);
			MonoBehaviour coroutineHost = loaderObject.AddComponent<MonoBehaviour>();
			coroutineHost.StartCoroutine(LoadingManager.LoadSpecialScene(_levelName, coroutineHost.StartCoroutine));
		}
	}

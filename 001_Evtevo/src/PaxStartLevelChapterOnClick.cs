/*
 * On click, starts loading the chapter chosen in the slide selection.
 */
using Managers;
using UnityEngine;

public class PAXStartLevelChapterOnClick : MonoBehaviour
{
	[SerializeField]
	private UISlideButtons _chapterSelection;

	private void OnClick()
	{
		// Disabling the current UI camera stops further UI input during the load.
		UICamera.current.enabled = false;
		// This object survives scene loads, so the coroutine hosted on it keeps running while the
		// scene is replaced. Its StartCoroutine is also passed to LoadingManager.
		var loaderObject = new GameObject {hideFlags = HideFlags.DontSave};
		DontDestroyOnLoad( loaderObject );
		var coroutineHost = loaderObject.AddComponent<MonoBehaviour>();
		coroutineHost.StartCoroutine( LoadingManager.LoadChapter( "Level_1_Mine_loader", 0, _chapterSelection.StartIndex, coroutineHost.StartCoroutine ) );
	}
}

/*
 * Routes from this scene to the next one according to the video kind. Start picks the target and
 * calls Load at once. Intro starts a new game by loading the mine chapter, and Outro loads the
 * credits. DemoEnd marks the demo as watched, opens a store page, restores pointer input and
 * returns to the menu.
 */
using UnityEngine;

public class IntroVideo : MonoBehaviour
{
    private UIRoot _root;
    [SerializeField] private UsedVideo _video;

	[InspectorReadOnly]
	[SerializeField] 
	private string _mineLoader = "Level_1_Mine_loader";
	
	[InspectorReadOnly]
	[SerializeField]
	private string _creditScene = "Credits";
	
	[InspectorReadOnly]
	[SerializeField]
	private string _menuScene = "Level_Menu_New";
	
	[SerializeField]
	private GameObject _panelMovie;
	
	[SerializeField]
	private GameObject _dialogMovie;

    private int _vSyncCount;
    private AudioSource _audio;

    private bool _showMovie;
    private float _duration;
    private string _levelToLoad;
    private float _factor = 16f / 9f;
    private float _runningTime;

	[InspectorReadOnly]
	[SerializeField]
	private int _chapterIndex;

    void Awake ()
    {
        _root = NGUITools.FindInParents<UIRoot>(gameObject);
    }

    void Start()
    {
        _showMovie = false;
        _runningTime = 0;
        // Outro and DemoEnd both set the credits scene here, but only Outro loads it; DemoEnd goes
        // to the menu scene instead.
        if (_video == UsedVideo.Intro)
        {
            _levelToLoad = _mineLoader;
            Load();
        }
        else
        {
            _levelToLoad = _creditScene;
            Load();
        }
    }

    void StartMovie()
    {

    }

    void Update()
    {
    }

    void Load()
    {
        if (_video == UsedVideo.DemoEnd)
        {
            THPlayerPrefs.SetBool("demo_scene_watched", true);
            Application.OpenURL("http://store.steampowered.com/app/231040/");
            // Cursor, NGUI input and touch-manager mouse input are all turned back on before the
            // menu loads.
            Screen.showCursor = true;
            UICamera.AcceptInput = true;
            Win8TouchManager.Instance.MouseInputEnabled = true;
            Application.LoadLevel(_menuScene);
        }
        else if (_video == UsedVideo.Outro)
        {
			Application.LoadLevel(_levelToLoad);
        }
        else
        {
			GameSettings.NewGameStarted = true;
			// The load coroutine runs on a new object that is kept across scene loads and hidden
			// from the hierarchy and from saving. It therefore keeps running after this scene
			// unloads.
			var loaderObject = new GameObject();
			loaderObject.hideFlags = HideFlags.HideAndDontSave;
			DontDestroyOnLoad(loaderObject);
			var coroutineHost = loaderObject.AddComponent<MonoBehaviour>();
			// LoadChapter receives the scene name, the chapter index and the host's
			// StartCoroutine, which it can use to start further coroutines on the same object.
			coroutineHost.StartCoroutine(LoadingManager.LoadChapter(_levelToLoad, 0, _chapterIndex, coroutineHost.StartCoroutine));
        }
    }

    private enum UsedVideo
    {
        Intro, Outro, DemoEnd
    }
}

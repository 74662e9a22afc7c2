/*
 * Button handler that loads the level and chapter set by SetLevel and setChapter. Chapter 0 of the
 * mine scene loads the intro level instead. Other choices start LoadingManager.LoadChapter on a
 * coroutine host that survives the scene change.
 */
using UnityEngine;

public class StartLevelChapterOnClick : MonoBehaviour
{
    string _currentSceneName;
    int _currentChapter;
    int _currentLevel;

    [InspectorReadOnly]
    [SerializeField]
    private string _introLevelName = "Intro_Video";

    [SerializeField, InspectorReadOnly]
    private string _mineSceneName = "Level_1_Mine_loader";

    void Start()
    {
    }

    void OnClick()
    {
        Debug.Log(Time.realtimeSinceStartup + " - Button Clicked!");

        if (_currentSceneName == _mineSceneName && _currentChapter == 0)
        {
            Application.LoadLevel(_introLevelName);
            return;
        }

        // Turns off UI input on the main camera before loading starts.
        Camera.main.GetComponent<UICamera>().enabled = false;

        var loaderObject = new GameObject();
        // Hidden and DontDestroyOnLoad, so the host object outlives the current scene while the
        // chapter loads.
        loaderObject.hideFlags = HideFlags.HideAndDontSave;
        DontDestroyOnLoad(loaderObject);
        var coroutineHost = loaderObject.AddComponent<MonoBehaviour>();

        Debug.Log(Time.realtimeSinceStartup + " - GameObject made!");

        // Passing the host's StartCoroutine lets LoadChapter start further coroutines on the same
        // persistent object.
        coroutineHost.StartCoroutine(LoadingManager.LoadChapter(_currentSceneName, _currentLevel, _currentChapter, coroutineHost.StartCoroutine));
    }

    public void SetLevel(string sceneName, int level)
    {
        _currentLevel = level;
        _currentSceneName = sceneName;
    }

    public void setChapter(int chapter)
    {
        _currentChapter = chapter;
    }
}

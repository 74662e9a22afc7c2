/*
 * On click, disables the main camera's UICamera and loads the scene named by _introLevelName.
 * Update also loads it on any key once _keyboardWarningShown is set, but the only code that writes
 * that flag is OnEnable, which sets it to false.
 */
using UnityEngine;

public class MenuStartStory : MonoBehaviour
{
	[SerializeField]
	private UIPanel _panelThis;

    [SerializeField]
    private UIPanel _panelKeyboardWarning;

    [SerializeField]
    private float _minWaitTime = 1.0f;

    [SerializeField]
	[InspectorReadOnly]
	private int _chapterIndex;
	private bool _keyboardWarningShown;
	
    [SerializeField]
	[InspectorReadOnly]
    private string _levelToLoad = "Level_1_Mine_loader";
    [SerializeField]
    [InspectorReadOnly]
    private string _introLevelName = "Intro_Video";

    [InspectorReadOnly]
    [SerializeField]
    private bool _showIntroMovie = true;


    void OnEnable()
    {
        _keyboardWarningShown = false;
    }


    void OnClick()
    {

        InputDevice currentInputDevice = (InputDevice) PlayerPrefs.GetInt("InputDevice", (int)InputDeviceManager.EnumTouchDevice);
		
			((Camera.main.GetComponent<UICamera>() as UICamera)).enabled = false;
			StartLoading();


    }

    void Update()
    {
	    if (_keyboardWarningShown && Input.anyKey && UICamera.AcceptInput)
        {
            StartLoading();
        }
    }

    void StartLoading()
    {
        // Loads the intro scene, not _levelToLoad.
        Application.LoadLevel(_introLevelName);
	}
}

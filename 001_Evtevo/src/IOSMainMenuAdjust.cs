using UnityEngine;
using System.Collections;

/// <summary>
/// Handles all main menu stuff with iOS platform
/// </summary>
public class IOSMainMenuAdjust : MonoBehaviour
{
	#region VARIABLES
	#region Inspector
	//reference to NormalPad button (Options-> Controls -> Normal Input button)
	[SerializeField] private GameObject _optionsControlsNormalButton;
	
	//reference to HTC pad button (Options -> Controls -> Touch Input button)
	[SerializeField] private GameObject _optionsControlsTouchButton;

	/// <summary>
	/// Hidden by the delayed callback whenever the options panel is enabled.
	/// </summary>
	[SerializeField] private GameObject _optionsGraphicsButton;

	/// <summary>
	/// Required: Awake subscribes to it without a null check.
	/// </summary>
	[SerializeField] private GameObject _optionsPanel;

	/// <summary>
	/// Optional; when set, every slide button under it is doubled in size.
	/// </summary>
	[SerializeField] private UITable _levelSelectionTable;

	/// <summary>
	/// Get soundtrack button
	/// </summary>
	[SerializeField] private GameObject _getSoundtrackButton;

	/// <summary>
	/// Exit button.
	/// </summary>
	[SerializeField] private GameObject _exitToDesktopButton;

	[SerializeField] private GameObject _gameCenterButton;
	[SerializeField] private GameObject _merchButton;

	//touch controls button shown on PC
	[SerializeField] private GameObject _pcControlsTouchButton;

	/// <summary>
	/// Serialized but not read by the code in this class.
	/// </summary>
	[SerializeField] private UIPanel   _notSupportedDevicesPanel;
	[SerializeField] private iPhoneGeneration[] _notSupportedDevices;

	[SerializeField] private UIPanel _japaneseSplashPanel;
	[SerializeField] private GameObject _languagesButton;
	#endregion

	#region Private
	/// <summary>
	/// Not read or written by the code in this class.
	/// </summary>
	private bool _splashActive;
	#endregion
	#endregion

	#region UNITY MESSAGES
	/// <summary>
	/// Awake this instance.
	/// </summary>
	void Awake()
	{
		// Hidden on every enable, and once right away because the button may already be active
		// before the hook exists.
		if(_getSoundtrackButton != null)
		{
			EventForwarder.Get(_getSoundtrackButton.gameObject).onEnable += GetSoundtrackButtonOnEnable;
			GetSoundtrackButtonOnEnable(_getSoundtrackButton.gameObject);
		} 

		if(_exitToDesktopButton != null)
		{
			EventForwarder.Get(_exitToDesktopButton.gameObject).onEnable += ExitButtonOnEnable;
			ExitButtonOnEnable(_exitToDesktopButton.gameObject);
		}

		// No null check here, so a missing options panel throws in Awake.
		EventForwarder.Get(_optionsPanel.gameObject).onEnable += OptionsTableEnabled;
		if(_levelSelectionTable != null)
		{
			var sliders = _levelSelectionTable.GetComponentsInChildren<UISlideButtons>(true);
			foreach(var slider in sliders)
			{
				// Scale and both tween ends are doubled together, so the hover tween does not snap
				// the button back to its old size.
				slider.LeftButton.transform.localScale *= 2;
				slider.RightButton.transform.localScale *= 2;
				slider.LeftButton.GetComponent<TweenScale>().from *= 2;
				slider.LeftButton.GetComponent<TweenScale>().to *= 2;
				slider.RightButton.GetComponent<TweenScale>().from *= 2;
				slider.RightButton.GetComponent<TweenScale>().to *= 2;
			}
		}

		// Only on machines without touch is the PC touch button hidden each time it is enabled.
		if(!Win8TouchManager.HasTouchCapability)
		{
			EventForwarder.Get(_pcControlsTouchButton).onEnable += PCControlsButtonOnEnabled;
		}

		// The merch button is shifted right by 0.2 world units to fill the hidden button's place,
		// so it must be set whenever this one is.
		if(_gameCenterButton != null)
		{
			_gameCenterButton.SetActive(false);
			_merchButton.transform.position += new Vector3(0.2f, 0, 0);
		}
	}

	/// <summary>
	/// Japanese Splash screen.
	/// </summary>
	private IEnumerator JapaneseSplash()
	{
		// Shown fully for 1.5 seconds, then faded out over 0.5 seconds; any key skips straight to
		// the end.
		var timer = 1.5f;
		while(timer > 0.0f)
		{
			yield return null;
			timer -= Time.deltaTime;

			//if any key is pressed, finish
			if(Input.anyKey)
			{
				FinishJapaneseSplash();
				yield break;
			}
		}

		var fadeTime = 0.5f;
		while(fadeTime > 0.0f)
		{
			yield return null;
			fadeTime -= Time.deltaTime;
			// Alpha runs from 1 down to 0, e.g. 0.25 seconds left gives 0.5; it may dip slightly
			// below 0 on the last frame.
			_japaneseSplashPanel.alpha = fadeTime / 0.5f;

			//if any key is pressed, finish
			if(Input.anyKey)
			{
				FinishJapaneseSplash();
				yield break;
			}
		}

		FinishJapaneseSplash();
	}

	/// <summary>
	/// Finishes the japanese splash screen.
	/// </summary>
	private void FinishJapaneseSplash()
	{
		NGUITools.SetActive(_japaneseSplashPanel.gameObject, false);
		// Input is turned back on here, so every exit path of the splash must call this.
		UICamera.AcceptInput = true;
	}
    #endregion

    #region PRIVATE METHODS
    /// <summary>
    /// Waiting one frame lets this hide win over scripts that turn the button on again in the same
    /// frame.
    /// </summary>
    private void PCControlsButtonOnEnabled(GameObject go)
    {
        //Delay exec to make sure other scripts don't set the active state back to on
        this.DelayExec(0, () =>
            {
                go.SetActive(false);
            }, false, false);
    }
	
    /// <summary>
    /// Disables the HTC pad button
    /// </summary>
    private void DisableTouchButtons(GameObject go)
    {
        //Delay exec to make sure other scripts don't set the active state back to on
        this.DelayExec(0, () =>
            {
				//Set the touch button as inactive
                _optionsControlsTouchButton.SetActive(false);
				//Activate normal button
				_optionsControlsNormalButton.SetActive(true);
				//Activate normal button as selected - hightlight
				UICamera.selectedObject = _optionsControlsNormalButton;

				//Stop all Localization coroutines to prevent overlapping label flashing
				Localization.instance.StopAllCoroutines();
			}, false, false);
    }

    /// <summary>
    /// Disable exit button to desktop
    /// </summary>
    private void ExitButtonOnEnable(GameObject go)
    {
        go.SetActive(false);
    }

    private void GetSoundtrackButtonOnEnable(GameObject go)
    {
		go.SetActive(false);
		// The parent table must be repositioned, or the gap left by the hidden button stays.
		NGUITools.FindInParents<UITable>(_getSoundtrackButton.gameObject).Reposition();
    }

    /// <summary>
    /// Called when the options table is enabled
    /// </summary>
    /// <param name="go"></param>
    private void OptionsTableEnabled(GameObject go)
    {
        // Delayed one frame so these states are applied after other scripts set up the panel.
        this.DelayExec(0, () =>
        {
            _optionsGraphicsButton.SetActive(false);
			_optionsControlsTouchButton.SetActive(true);
			_optionsControlsNormalButton.SetActive(false);
            UICamera.selectedObject = _optionsControlsTouchButton;
        }, false, false);
    }
    #endregion
}

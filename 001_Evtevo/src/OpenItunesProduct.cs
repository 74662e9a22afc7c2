/*
 * Drives a menu button that opens a web link, and fades the main menu music. Static load callbacks
 * record success or failure and, if an instance exists, swap the loading indicator back to the
 * enabled button; ShowLoading does the reverse. HandleDidFinish starts a fade-in through the Fade
 * coroutine, which steps the music volume by _fadeFactor per second until it clamps at 0 or 1.
 */
using UnityEngine;
using System.Collections;
using Ngui;

public class OpenItunesProduct : Singleton<OpenItunesProduct>
{
	#region VARIABLES
	[SerializeField] private GameObject _loadingParent;
	
	public string ItemIdentifier = "694699544";
	public AudioSource MainMenuMusic;
	public string NonIosURL;

	/// <summary>
	/// Volume change per second; positive values fade in, negative values fade out.
	/// </summary>
	private float _fadeFactor = -1f;
	private bool _fade;

	private UIButtonMultipleAlpha _button;
	private UISpriteAnimation _uiLoadingAnim;
	private UISprite _uiLoadingSprite;
	private UILabel _loadingLabel;
	private UILabel _label;
	/// <summary>
	/// Static so load results are kept even when no instance exists to update the UI.
	/// </summary>
	private static bool _loaded;
	private static bool _loadFailed;
	#endregion

    #region UNITY MESSAGES
    private void Start()
    {
    }
	#endregion

    #region New in iOS 9
    private void InitView()
    {
    }
    #endregion

    #region PRIVATE METHODS
    private void ShowLoading()
    {
        Debug.Log("GetMusic: ShowLoading");
        _label.enabled = false;
        _button.isEnabled = false;
        _loadingLabel.enabled = true;
        _uiLoadingSprite.enabled = true;
        _uiLoadingAnim.enabled = true;
    }

    private static void OnLoadedFailed()
    {
        Debug.Log("GetMusic: LoadFailed");
        _loadFailed = true;

        // With no live instance, only the static flag is kept and the UI is left alone.
        if (Instance == null)
        {
            return;
        }

        Instance._label.enabled = true;
        Instance._uiLoadingSprite.enabled = false;
        Instance._uiLoadingAnim.enabled = false;
        Instance._loadingLabel.enabled = false;
        Instance._button.isEnabled = true;
    }

    private static void OnLoaded()
    {
        Debug.Log("GetMusic: Loaded");
        _loaded = true;

        if (Instance == null)
        {
            return;
        }

        Instance._label.enabled = true;
        Instance._uiLoadingSprite.enabled = false;
        Instance._uiLoadingAnim.enabled = false;
        Instance._loadingLabel.enabled = false;
        Instance._button.isEnabled = true;
    }

	private static void HandleDidFinish()
	{
		Debug.Log("GetMusic: FinishShowing");
		if (Instance != null)
		{
			Instance.ActivateMusic();
		}
		
		// On iOS 8 devices, InitView also runs after the music starts fading in.
		if (SystemInfo.operatingSystem.StartsWith("iPhone OS 8") && Instance != null)
		{
			Instance.InitView();
		}
	}

	private void ActivateMusic()
	{
		// At 4 per second, a full fade from 0 to 1 takes a quarter second.
		_fadeFactor = 4f;
		_fade = true;
		StartCoroutine(Fade());
	}

	private void DeactivateMusic()
	{
		_fadeFactor = -4f;
		_fade = true;
		StartCoroutine(Fade());
	}

	public void OnClick()
	{
		OpenURL(NonIosURL);
	}

	private void OpenURL(string url)
	{
		Application.OpenURL(url);
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
	}

	/// <summary>
	/// Fades the music.
	/// </summary>
	/// <returns>The corountine.</returns>
	private IEnumerator Fade()
	{
		// Without an audio source the fade is dropped and the flag cleared.
		if (MainMenuMusic == null)
		{
			_fade = false;
			yield break;
		}
		// _fade forces at least one step, since a volume sitting at exactly 0 or 1 fails the range
		// test; e.g. fading in from 0 with deltaTime 0.02 gives 0.08, after which the range test
		// keeps looping until the clamp reaches 1.
		while (_fade || (MainMenuMusic.volume < 1f && MainMenuMusic.volume > 0f))
		{
			_fade = false;
			MainMenuMusic.volume = Mathf.Clamp01(MainMenuMusic.volume + _fadeFactor * Time.deltaTime);
			yield return null;
		}
	}
	#endregion
}

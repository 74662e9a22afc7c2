/*
 * Runs music and input for the credits scene. While the scene exists it swaps an on-screen mobile
 * input setting for plain mobile, and on touch devices it shows a cursor. It pauses the music
 * while a system overlay is up and fades the music out before triggering the return to the menu.
 * StartFadeout only sets a flag; the next Update starts a one-second fade coroutine, which fires
 * the menu trigger once the volume reaches zero.
 */
using UnityEngine;
using System.Collections;

public class Credits : Singleton<Credits>
{
    [SerializeField] private AudioSource _audioSource;
    [SerializeField] private GameObject _backButtonParent;
    [SerializeField] private UIPanel _panel;
    [SerializeField] private GameObject _creditsNormalContainer;
    [SerializeField] private GameObject _creditsMobileContainer;
    [SerializeField] private GameObject _goToMenuTrigger;
    
    private bool _systemOverlayActive;
    private float _timeCurrent;
    
    private bool _fadeOut;
    
    private Texture2D _texture;
    
    private bool _changeBackToOnscreen;
    
    private bool _startFadeout;
    
    protected override void OnDestroy()
    {
        base.OnDestroy();
        
        // Restores the on-screen input preference that Start replaced.
        if (_changeBackToOnscreen)
        {
            PlayerPrefs.SetInt("InputDevice", (int) InputDevice.MobileOnScreen);
        }
        
        // Releases the cursor texture loaded in Start.
        if (_texture != null)
            Resources.UnloadAsset(_texture);
    }
    
    protected override void Awake()
    {
        base.Awake();
        _creditsNormalContainer.SetActive(false);
    }
    
    private void Start()
    {
        _systemOverlayActive = false;
        _timeCurrent = 0;
        // True means the fade has not started yet; Update clears it so the fade runs only once.
        _fadeOut = true;
        
        if (Singleton<InputDeviceManager>.Instance.InputDeviceSelect == InputDevice.MobileOnScreen)
        {
            // Noted so that OnDestroy can restore MobileOnScreen.
            _changeBackToOnscreen = true;
            PlayerPrefs.SetInt("InputDevice", (int) InputDevice.Mobile);
            Singleton<InputDeviceManager>.Instance.ResetToNewInputDevice();
        }
        
        if (InputDeviceManager.IsTouch)
        {
            this.DelayExec(0.3f, () =>
            {
                _texture = Resources.Load<Texture2D>("cursor");
                // Puts the hotspot at the texture's center; a 32×32 cursor gets (16, 16).
                Cursor.SetCursor(_texture, new Vector2(_texture.width / 2, _texture.height / 2), CursorMode.Auto);
                Screen.showCursor = true;
            });
        }
        else
        {
            _backButtonParent.SetActive(false);
        }
    }
    
    private void Update()
    {
        if (_fadeOut && _startFadeout)
        {
            _fadeOut = false;
            StartCoroutine(MusicFade(1f));
        }
        
        // Tracks the overlay state across frames, so Pause and Play are called only when it
        // changes.
        if (_systemOverlayActive)
        {
            if (!SystemOverlay.SystemOverlayActive)
            {
                _systemOverlayActive = false;
                _audioSource.Play();
            }
        }
        else
        {
            if (SystemOverlay.SystemOverlayActive)
            {
                _systemOverlayActive = true;
                _audioSource.Pause();
            }
        }
    }
    
    public void StartFadeout()
    {
        _startFadeout = true;
    }
    
    private IEnumerator MusicFade(float _fadeOutTime)
    {
        // Starts from full volume, whatever the source's current volume is.
        float volume = 1.0f;
        float time = _fadeOutTime;
        while (time >= 0)
        {
            time -= Time.deltaTime;
            // Linear ramp: with 1 second, after 0.25 s the volume is 0.75; the last step can go
            // below zero and is clamped.
            volume = time / _fadeOutTime;
            if (volume < 0)
            {
                volume = 0;
            }
            _audioSource.volume = volume;
            yield return null;
        }
        
        TriggerUtility.Trigger(_goToMenuTrigger, this);
    }
    
}

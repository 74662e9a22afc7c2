using System;
using Jaltetix;
using Jaltetix.Input;
using Evtevo;
using UnityEngine;

/// <summary>
/// Chooses the active input device, turns its input into camera-relative movement, and lets
/// possession devices take over control and later hand it back.
/// </summary>
public class InputDeviceManager : Singleton<InputDeviceManager>
{
    [SerializeField]
    private InputDevice _inputDeviceSelect;

    [SerializeField]
    private InputPlatform _keyboard;

    [SerializeField]
    private InputPlatform _keyboardAndMouse;

    [SerializeField]
    private InputPlatform _gamepadPC;

    [SerializeField]
    private InputPlatform _gamepadMac;

    [SerializeField]
    private InputPlatform _gamepadLinux;

    [SerializeField]
    private InputPlatform _playStation;

    [SerializeField]
    private InputPlatform _xbox;

    [SerializeField]
    private TouchInput _mobile;

    [SerializeField]
    private InputPlatform _shield;

    [SerializeField]
    private WiiUInputDevice _wiiu;

    [SerializeField]
    private InputPlatform _xboxOne;

    [SerializeField]
    private bool _mouseDebugObject;


    [SerializeField]
    private bool _hideMouseDebugObjectOnNoMovement;

    [SerializeField]
    private float _deadZoneRadius = 50;

    [SerializeField]
    private float _maxMovementRadius = 200;

    [SerializeField]
    private float _mouseDebugObjectSize = 1;


    [SerializeField]
    private float _mouseDebugObjectMovementMultiplier = 1;

    [SerializeField]
    private GameObject _mouseDebugObjectPrefab;

    [SerializeField]
    private KeyCode _mouseMoveKey = KeyCode.W;

    [SerializeField]
    private MouseMovePressType _mouseMoveOnPress;

    [SerializeField]
    private float _mouseSensitivity = 3.5f;

    private IInputDevice _inputDevice;

    private IInputDevice _lastInputDevice;

    private Matrix4x4 _inputToViewMatrix = Matrix4x4.identity;
    private Vector3 _mousePos;

    private Transform _debugMouseObject;

    private bool _noClip;

    private bool _forceHideMouseDebugObject;

    private bool _mouseDebugObjectHiddenExternal;

    private bool _debugMove;

    private GameObject _hudRoot;

    private bool _xboxController;

    private bool _toggleNoClipTouch;

    public static event Action<bool> IsTouchChanged;

    public IInputDevice InputDeviceCurrent
    {
        get
        {
            return _inputDevice;
        }
    }

    public InputDevice InputDeviceSelect
    {
        get
        {
            return _inputDeviceSelect;
        }
    }

    public IInputDevice LastInputDevice
    {
        get
        { 
            return _lastInputDevice;
        }    
    }

    protected override void Awake()
    {
        base.Awake();   

        // Maps the stored setting onto a sensitivity scale. For example, a setting of 0.5 gives 2
        // + 0.5 * 3 = 3.5.
        _mouseSensitivity = 2.0f + GameSettings.MouseSensitivity * 3.0f;

        ResetToNewInputDevice();
    }

    /// <summary>
    /// Reads the saved choice and builds the matching device. It also locks the cursor or creates
    /// the mouse marker to suit that device. It runs again whenever the saved choice changes.
    /// </summary>
    public void ResetToNewInputDevice()
    {
        // A stored value below zero falls back to the touch device, and so does a missing key.
        int input = PlayerPrefs.GetInt("InputDevice", (int)EnumTouchDevice);
        if (input >= 0)
        {
            _inputDeviceSelect = (InputDevice)input;
        }
        else
        {
            _inputDeviceSelect = EnumTouchDevice;
        }

        // Any selection other than the two mobile kinds is replaced with Mobile. After this point
        // only Mobile or MobileOnScreen can reach the device switch.
        if (_inputDeviceSelect != InputDevice.Mobile && _inputDeviceSelect != InputDevice.MobileOnScreen)
        {
            _inputDeviceSelect = InputDevice.Mobile;
        }

        // IsTouch and IsMouseTouchEmulation are static, so listeners are told through the static
        // event rather than through the instance.
        IsTouch = _inputDeviceSelect == InputDevice.Mobile || _inputDeviceSelect == InputDevice.TouchWindows;

        IsMouseTouchEmulation = _inputDeviceSelect == InputDevice.TouchWindows;
    
        if (IsTouchChanged != null)
        {
            IsTouchChanged(IsTouch);
        }

        // This must run before the UseMouse check below, because that check reads the device it
        // picks.
        ManualInputSelect();
         
        if (_inputDevice.UseMouse)
        {
            Screen.lockCursor = true;

            // The marker is created only once. A second reset with a mouse device keeps the marker
            // that already exists.
            if (_mouseDebugObject && _debugMouseObject == null)
            {
                GameObject mouseObject;

                if (_mouseDebugObjectPrefab != null)
                {
                    mouseObject = (GameObject)Instantiate(_mouseDebugObjectPrefab);
                }
                else
                {
                    mouseObject = GameObject.CreatePrimitive(PrimitiveType.Sphere);
                    // The sphere's collider is turned off so the marker does not collide with
                    // anything in the scene.
                    mouseObject.collider.enabled = false;
                }

                _debugMouseObject = mouseObject.transform;

                _debugMouseObject.transform.localScale = new Vector3(_mouseDebugObjectSize, _mouseDebugObjectSize, _mouseDebugObjectSize);
            }
        }
        else
        {
            if (_debugMouseObject != null)
            {
                Destroy(_debugMouseObject.gameObject);
            }
            _debugMouseObject = null;

            Screen.lockCursor = false;
        }
    }

    public static bool IsTouch { get; private set; }

    public static bool IsMouseTouchEmulation { get; private set; }

    private void Start() 
    {
        // Movement stays blocked until the loading screen closes. When there is no loading
        // manager, it is unblocked at once.
        PlayerPollingStation.Instance.PlayerValues.Set(PlayerValuesPollingTypeBool.CanMove, false, this);

        if (LoadingManager.Instance != null)
        {
            LoadingManager.Instance.LoadingScreenClosed += InstanceOnLoadingScreenClosed;
        }
        else
        {
            PlayerPollingStation.Instance.PlayerValues.Set(PlayerValuesPollingTypeBool.CanMove, true, this);
        }
            
        _hudRoot = GameObject.FindGameObjectWithTag("HUDRoot");
    }

    private void InstanceOnLoadingScreenClosed()
    {
        // This unsubscribes right away so the handler runs only for the first close.
        LoadingManager.Instance.LoadingScreenClosed -= InstanceOnLoadingScreenClosed;

        Debug.Log("Loadnig Screen Closed");

        // The unblock is deferred through DelayExec. Both instances are checked for null inside,
        // since they may already be gone when it runs.
        this.DelayExec(0, () =>
        {
            if (PlayerPollingStation.Instance != null)
            {
                PlayerPollingStation.Instance.PlayerValues.Set(PlayerValuesPollingTypeBool.CanMove, true, this);
            }

            if (IsTouch && TouchInputManager.Instance != null)
            {
                // This drops any tap movement that was queued while the loading screen was up.
                TouchInputManager.Instance.CancelTapMovement();
            }
        },
        false, false);
    }
    
    private void Update()
    {
        bool canMove = PlayerPollingStation.Instance.PlayerValues.Get(PlayerValuesPollingTypeBool.CanMove, this);
        if (canMove != _debugMove)
        {
            Debug.Log("CanMove: " + canMove);
        }
        _debugMove = canMove;

        // The virtual mouse offset builds up from axis deltas each frame and is clamped to
        // _maxMovementRadius. For example, with a radius of 200, an offset of (300,0,400) becomes
        // (120,0,160).
        if (_inputDevice.UseMouse || ForceMouse)
        {
            Screen.lockCursor = true;

            _mousePos += new Vector3(Input.GetAxis("Mouse Horizontal"), 0.0f, Input.GetAxis("Mouse Vertical")) * _mouseSensitivity;

            // The cutoff is worked out every frame but is used only when the magnitude is over the
            // radius.
            Vector3 maxMagnitudeCutoff = Instance._mousePos.normalized * Instance._maxMovementRadius;
            if (_mousePos.magnitude > Instance._maxMovementRadius)
            {
                Instance._mousePos = maxMagnitudeCutoff;
            }

            if (_mouseDebugObject)
            {
                Vector3 mouseDebugObjectPosition = PlayerInteractions.Instance.Player.transform.position + Instance._inputToViewMatrix.MultiplyVector(_mousePos * _mouseDebugObjectMovementMultiplier);
                // The marker is kept on the ground plane whatever the player's height.
                mouseDebugObjectPosition.y = 0;
                _debugMouseObject.position = mouseDebugObjectPosition;
            }
        }
    }

    /// <summary>
    /// When set, the mouse offset keeps updating even if the current device does not use the mouse.
    /// </summary>
    public bool ForceMouse { get; set; }

    public static InputDevice EnumTouchDevice
    {
        get
        {
            var touchDevice = InputDevice.Mobile;

            return touchDevice;
        }
    }

    /// <summary>
    /// The request is remembered even while the no-movement rule is hiding the marker. That way the
    /// marker can stay hidden when movement starts again.
    /// </summary>
    public void HideMouseObject(bool hide)
    {
        if (_debugMouseObject != null)
        {
            if (!_forceHideMouseDebugObject)
            {
                _debugMouseObject.gameObject.SetActive(!hide);
            }

            _mouseDebugObjectHiddenExternal = hide;
        }
    }

    /// <summary>
    /// The possession devices are never stored as the last device. Because of this, chained
    /// possessions still revert to the device that was active before the first one.
    /// </summary>
    public void ChangeInputDevice(IInputDevice newInputDevice)
    {
        if (_inputDevice != BeatbuddyPossessed.Instance && _inputDevice != BeatmobilePossessed.Instance)
        {
            _lastInputDevice = _inputDevice;
        }

        _inputDevice = newInputDevice;
    }

    /// <summary>
    /// This only does something while a possession device is active. Otherwise the current device
    /// is left alone.
    /// </summary>
    public void RevertInputDevice()
    {
        if (_inputDevice == BeatbuddyPossessed.Instance || _inputDevice == BeatmobilePossessed.Instance)
        {
            ChangeInputDevice(LastInputDevice);
        }
    }

    /// <summary>
    /// Touch directions are used as they are. Device axes are rotated into camera space, and the
    /// mouse path does its own rotation.
    /// </summary>
    public static Vector3 GetDirectionVector()
    {
        IInputDevice inputDevice = Instance._inputDevice;

        Vector3 result;

        if (IsTouch)
        {
            result = inputDevice.GetDirectionVector();
        }
        else if (!inputDevice.UseMouse)
        {
            result = Instance._inputToViewMatrix.MultiplyVector(inputDevice.GetDirectionVector());
        }
        else
        {
            result = GetMouseDirectionVector();
        }

        return result;
    }

    public static Vector3 GetMouseDirectionVector()
    {
        // Offsets inside the dead zone give no movement. With the default values, anything under
        // 50 of the 200 radius counts as still.
        if (Instance._mousePos.magnitude < Instance._deadZoneRadius)
        {
            if (Instance._hideMouseDebugObjectOnNoMovement)
            {
                Instance._forceHideMouseDebugObject = true;
                // This assumes the marker exists whenever the hide-on-no-movement option is on.
                Instance._debugMouseObject.gameObject.SetActive(false);
            }
            
            return Vector3.zero;
        }
    
        // Move means the key must be held to walk. Stop means holding the key halts movement.
        if ((Instance._mouseMoveOnPress == MouseMovePressType.Move && !Input.GetKey(Instance._mouseMoveKey)) ||
            (Instance._mouseMoveOnPress == MouseMovePressType.Stop && Input.GetKey(Instance._mouseMoveKey)))
        {
            return Vector3.zero;
        }

        
        if (Instance._hideMouseDebugObjectOnNoMovement)
        {
            Instance._forceHideMouseDebugObject = false;

            if (!Instance._mouseDebugObjectHiddenExternal)
            {
                Instance._debugMouseObject.gameObject.SetActive(true);
            }
        }        

        // The offset is normalised by the radius, so the length runs up to 1. For example,
        // (100,0,-200) with a radius of 200 gives (0.5,0,-1) before rotation.
        return Instance._inputToViewMatrix.MultiplyVector(new Vector3(Instance._mousePos.x / Instance._maxMovementRadius, 0,Instance._mousePos.z / Instance._maxMovementRadius));
    }

    public static bool IsPrimaryActionButtonPressed()
    {
        return Instance._inputDevice.IsPrimaryActionButtonPressed();
    }

    public static bool IsPrimaryActionButtonDown()
    {
        return Instance._inputDevice.IsPrimaryActionButtonDown();
    }

    public static bool IsPrimaryActionButtonUp()
    {
        return Instance._inputDevice.IsPrimaryActionButtonUp();
    }

    public static bool IsUseButtonPressed()
    {
        return Instance._inputDevice.IsUseButtonPressed();
    }

    public static bool IsUseButtonDown()
    {
        return Instance._inputDevice.IsUseButtonDown();
    }

    public static bool IsUseButtonUp()
    {
        return Instance._inputDevice.IsUseButtonUp();
    }

    public static bool IsAttackButtonPressed()
    {
        return Instance._inputDevice.IsAttackButtonPressed();
    }

    public static bool IsAttackButtonDown()
    {
        return Instance._inputDevice.IsAttackButtonDown();
    }

    public static bool IsAttackButtonUp()
    {
        return Instance._inputDevice.IsAttackButtonUp();
    }

    public static bool IsSoundInfoModeButtonDown()
    {
        return Instance._inputDevice.IsSoundInfoModeButtonDown();
    }

    public static bool IsPauseButtonDown()
    {
        return Instance._inputDevice.IsPauseButtonDown();
    }

    /// <summary>
    /// Pitch is zeroed for a moment, so the captured matrix only reflects yaw and roll. This keeps
    /// movement flat on the ground, and the camera's real rotation is put back straight after.
    /// </summary>
    public static void UpdateInputDirections()
    {
        Vector3 rotation = Camera.main.transform.localEulerAngles;
        Vector3 rot = rotation;
        rot.x = 0;
        Camera.main.transform.localEulerAngles = rot;
        // Translation in this matrix has no effect, because only MultiplyVector is used on it.
        Instance._inputToViewMatrix = Camera.main.transform.localToWorldMatrix;
        Camera.main.transform.localEulerAngles = rotation;
    }

    public static Vector3 GetForewardDirection()
    {
        return Instance._inputToViewMatrix.GetColumn(2);
    }

    public static Vector2 GetViewDependentDirection(Vector3 direction)
    {
        Vector3 viewDirection = Instance._inputToViewMatrix.MultiplyVector(direction);
        return new Vector2(viewDirection.x, viewDirection.z);
    }

    /// <summary>
    /// All three touch selections share the single TouchInput device.
    /// </summary>
    private void ManualInputSelect()
    {
        switch (InputDeviceSelect)
        {
            case InputDevice.GamepadPC:
                _inputDevice =_gamepadPC;
                break;
            case InputDevice.GamepadLinux:
                _inputDevice = _gamepadLinux;
                break;
            case InputDevice.GamepadMac:
                _inputDevice = _gamepadMac;
                break;
            case InputDevice.Keyboard:
                _inputDevice = _keyboard;
                break;
            case InputDevice.KeyboardAndMouse:
                _inputDevice = _keyboardAndMouse;
                break;
            case InputDevice.Ps3:
                _inputDevice = _playStation;
                break;
            case InputDevice.Xbox:
                _inputDevice = _xbox;
                break;
            case InputDevice.Mobile:
            case InputDevice.MobileOnScreen:
            case InputDevice.TouchWindows:
                _inputDevice = _mobile;
                break;
            case InputDevice.Shield:
                _inputDevice = _shield;
                break;
            case InputDevice.wiiu:
                _inputDevice = _wiiu;
                break;
            case InputDevice.XboxOne:
                _inputDevice = _xboxOne;
                break;
            default:
                _inputDevice = _keyboard;
                break;
        }

        // The touch manager exists only while the touch device is active. It is created once and
        // destroyed when another device is picked.
        if (_inputDevice == _mobile)
        {
            if (_mobile.TouchInputManager == null)
            {
                _mobile.TouchInputManager = (TouchInputManager)Instantiate(_mobile.InputManagerPrefab);
            }
        }
        else if (_mobile.TouchInputManager != null)
        {
            Destroy(_mobile.TouchInputManager.gameObject);
        }
    }
}

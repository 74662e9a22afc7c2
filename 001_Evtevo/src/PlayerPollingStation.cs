/*
 * Singleton component that feeds two polling stations. One holds player input flags and the
 * direction vector; the other holds player values such as position, orientation and external
 * force. Awake initialises both stations with enum comparers and subscribes to the loading screen
 * closing event. Start registers the function that computes each entry, including combined entries
 * that also require the matching usable flag. Update latches button presses into FixedUpdate
 * flags, and FixedUpdate clears them. The class also tracks the current, last and animation HSM
 * states and exposes the carried pickup, rotatable and last bullet setter as plain properties.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TouchScript.Gestures;


public class PlayerPollingStation : Singleton<PlayerPollingStation>
{
    // Serialized objects & others
    [SerializeField]
    private GenericPollingStation<BBInputPollingTypeBool, NoValues, BBInputPollingTypeVector3> _inputPollingStation = new GenericPollingStation<BBInputPollingTypeBool, NoValues, BBInputPollingTypeVector3>();
	
	[SerializeField]
    private GenericPollingStation<PlayerValuesPollingTypeBool, PlayerValuesPollingTypeFloat, PlayerValuesPollingTypeVector3> _playerValuesPollingStation =
        new GenericPollingStation<PlayerValuesPollingTypeBool, PlayerValuesPollingTypeFloat, PlayerValuesPollingTypeVector3>();

    // Private members
    private HSMState _currentState;
    /// <summary>
    /// Set only by ChangeState, and only when the state actually changes.
    /// </summary>
    private HSMState _lastState;
    private HSMState _animationState;

    private bool _actionButtonDownFixedUpdate;
    private bool _attackButtonDownFixedUpdate;
    private bool _useButtonDownFixedUpdate;

    /// <summary>
    /// Stays false until the loading screen reports closed; the pause button check reads it.
    /// </summary>
    private bool _loadingScreenClosed;

    // Properties
    public HSMState AnimationState
    {
        get { return _animationState; }
    }

    public IPickupable CarriedPickup { get; set; }

    public HSMState CurrentState
    {
        get { return _currentState; }
    }

    public GenericPollingStation<BBInputPollingTypeBool, NoValues, BBInputPollingTypeVector3> Input
    {
        get { return _inputPollingStation; }
    }

    public HSMState LastState
    {
        get { return _lastState; }
    }

    public GenericPollingStation<PlayerValuesPollingTypeBool, PlayerValuesPollingTypeFloat, PlayerValuesPollingTypeVector3> PlayerValues
    {
        get { return _playerValuesPollingStation; }
    }

    public DragRotatable Rotatable { get; set; }

    public MonoBehaviour LastBulletSetter { get; set; }

    // Api
    protected override void Awake()
    {
        base.Awake();

        // Init runs here in Awake, before this component's Start registers update functions on the
        // stations.
        _inputPollingStation.Init(BBBoolComparer.Instance, NoValuesComparer.Instance, BBVector3Comparer.Instance);
        _playerValuesPollingStation.Init(PVBoolComparer.Instance, PVFloatComparer.Instance, PVVector3Comparer.Instance);

        _loadingScreenClosed = false;
        // Without a LoadingManager the flag stays false, but the pause check in Start treats a
        // missing LoadingManager as closed.
        if (LoadingManager.Instance != null)
        {
            LoadingManager.Instance.LoadingScreenClosed += OnLoadingScreenClosed;
        }
        else
        {
            Debug.LogError("PlayerPolingStation: Could not attach to Loading Manager - OnLoading Screen closed!", gameObject);
        }
    }

    // Use this for initialization
    private void Start()
    {
        // All four usable flags start true. The AndUsable entries below read them, so setting one
        // of them to false masks that button.
        Input.Set(BBInputPollingTypeBool.IsAttackButtonUsable, true, this);
        Input.Set(BBInputPollingTypeBool.IsActionButtonUsable, true, this);
        Input.Set(BBInputPollingTypeBool.IsUseButtonUsable, true, this);
        Input.Set(BBInputPollingTypeBool.IsSoundInfoModeUsable, true, this);

        Input.SetDataUpdateFunction(BBInputPollingTypeBool.IsActionButtonDown, InputDeviceManager.IsPrimaryActionButtonDown);
        Input.SetDataUpdateFunction(BBInputPollingTypeBool.IsActionButtonPressed, InputDeviceManager.IsPrimaryActionButtonPressed);
        Input.SetDataUpdateFunction(BBInputPollingTypeBool.IsAttackButtonDown, InputDeviceManager.IsAttackButtonDown);
        Input.SetDataUpdateFunction(BBInputPollingTypeBool.IsAttackButtonPressed, InputDeviceManager.IsAttackButtonPressed);
        Input.SetDataUpdateFunction(BBInputPollingTypeBool.IsAttackButtonUp, InputDeviceManager.IsAttackButtonUp);
        Input.SetDataUpdateFunction(BBInputPollingTypeBool.IsUseButtonDown, InputDeviceManager.IsUseButtonDown);
        Input.SetDataUpdateFunction(BBInputPollingTypeBool.IsUseButtonPressed, InputDeviceManager.IsUseButtonPressed);
        Input.SetDataUpdateFunction(BBInputPollingTypeBool.IsUseButtonUp, InputDeviceManager.IsUseButtonUp);
        // A pause press counts only once the loading screen has closed, or at any time when there
        // is no LoadingManager.
        Input.SetDataUpdateFunction(BBInputPollingTypeBool.IsPauseButtonDown, () => (InputDeviceManager.IsPauseButtonDown() && (LoadingManager.Instance == null || _loadingScreenClosed)));
        Input.SetDataUpdateFunction(BBInputPollingTypeBool.IsSoundInfoModeButtonDown, InputDeviceManager.IsSoundInfoModeButtonDown);

        Input.SetDataUpdateFunction(BBInputPollingTypeBool.IsSoundInfoModeButtonDown, InputDeviceManager.IsSoundInfoModeButtonDown);

        // The action combinations query InputDeviceManager directly, while the attack and use
        // combinations below read their registered Down, Pressed and Up entries through Input.Get.
        // Example: with IsAttackButtonUsable false, IsAttackButtonDownAndUsable stays false even
        // while the button goes down.
        Input.SetDataUpdateFunction(BBInputPollingTypeBool.IsActionButtonDownAndUsable, () =>
        {
            return
                Input.Get(BBInputPollingTypeBool.IsActionButtonUsable, this) ?
                InputDeviceManager.IsPrimaryActionButtonDown() :
                false;
        });

        Input.SetDataUpdateFunction(BBInputPollingTypeBool.IsActionButtonPressedAndUsable, () =>
        {
            return
                Input.Get(BBInputPollingTypeBool.IsActionButtonUsable, this) ?
                InputDeviceManager.IsPrimaryActionButtonPressed() :
                false;
        });

        Input.SetDataUpdateFunction(BBInputPollingTypeBool.IsActionButtonUpAndUsable, () =>
        {
            return
                Input.Get(BBInputPollingTypeBool.IsActionButtonUsable, this) ?
                InputDeviceManager.IsPrimaryActionButtonUp() :
                false;
        });

        Input.SetDataUpdateFunction(BBInputPollingTypeBool.IsAttackButtonDownAndUsable, () =>
        {
            return
                Input.Get(BBInputPollingTypeBool.IsAttackButtonUsable, this) ?
                Input.Get(BBInputPollingTypeBool.IsAttackButtonDown, this) :
                false;
        });

        Input.SetDataUpdateFunction(BBInputPollingTypeBool.IsAttackButtonPressedAndUsable, () =>
        {
            return
                Input.Get(BBInputPollingTypeBool.IsAttackButtonUsable, this) ?
                Input.Get(BBInputPollingTypeBool.IsAttackButtonPressed, this) :
                false;
        });

        Input.SetDataUpdateFunction(BBInputPollingTypeBool.IsAttackButtonUpAndUsable, () =>
        {
            return
                Input.Get(BBInputPollingTypeBool.IsAttackButtonUsable, this) ?
                Input.Get(BBInputPollingTypeBool.IsAttackButtonUp, this) :
                false;
        });

        Input.SetDataUpdateFunction(BBInputPollingTypeBool.IsUseButtonDownAndUsable, () =>
        {
            return
                Input.Get(BBInputPollingTypeBool.IsUseButtonUsable, this) ?
                Input.Get(BBInputPollingTypeBool.IsUseButtonDown, this) :
                false;
        });

        Input.SetDataUpdateFunction(BBInputPollingTypeBool.IsUseButtonPressedAndUsable, () =>
        {
            return
                Input.Get(BBInputPollingTypeBool.IsUseButtonUsable, this) ?
                Input.Get(BBInputPollingTypeBool.IsUseButtonPressed, this) :
                false;
        });

        Input.SetDataUpdateFunction(BBInputPollingTypeBool.IsUseButtonUpAndUsable, () =>
        {
            return
                Input.Get(BBInputPollingTypeBool.IsUseButtonUsable, this) ?
                Input.Get(BBInputPollingTypeBool.IsUseButtonUp, this) :
                false;
        });

        Input.SetDataUpdateFunction(BBInputPollingTypeBool.IsSoundInfoModeButtonDownAndUsable, () =>
        {
            return
                Input.Get(BBInputPollingTypeBool.IsSoundInfoModeUsable, this) ?
                InputDeviceManager.IsSoundInfoModeButtonDown() :
                false;
        });


        // These entries combine a usable flag with a FixedUpdate latch that Update sets and
        // FixedUpdate clears.
        Input.SetDataUpdateFunction(BBInputPollingTypeBool.IsActionButtonDownAndUsableFixedUpdate, () =>
        {
            return
                Input.Get(BBInputPollingTypeBool.IsActionButtonUsable, this) ?
                Input.Get(BBInputPollingTypeBool.IsActionButtonDownFixedUpdate, this) :
                false;
        }, direct: true);

        Input.SetDataUpdateFunction(BBInputPollingTypeBool.IsAttackButtonDownAndUsableFixedUpdate, () =>
        {
            return
                Input.Get(BBInputPollingTypeBool.IsAttackButtonUsable, this) ?
                Input.Get(BBInputPollingTypeBool.IsAttackButtonDownFixedUpdate, this) :
                false;
        }, direct: true);

        Input.SetDataUpdateFunction(BBInputPollingTypeBool.IsUseButtonDownAndUsableFixedUpdate, () =>
        {
            return
                Input.Get(BBInputPollingTypeBool.IsUseButtonUsable, this) ?
                Input.Get(BBInputPollingTypeBool.IsUseButtonDownFixedUpdate, this) :
                false;
        }, direct: true);

        Input.SetDataUpdateFunction(BBInputPollingTypeBool.IsUseButtonUpAndUsableFixedUpdate, () =>
        {
            return
                Input.Get(BBInputPollingTypeBool.IsUseButtonUsable, this) ?
                Input.Get(BBInputPollingTypeBool.IsUseButtonUpFixedUpdate, this) :
                false;
        }, direct: true);

        Input.SetDataUpdateFunction(BBInputPollingTypeBool.IsSoundInfoModeButtonDownAndUsableFixedUpdate, () =>
        {
            return
                Input.Get(BBInputPollingTypeBool.IsSoundInfoModeUsable, this) ?
                Input.Get(BBInputPollingTypeBool.IsSoundInfoModeButtonDownFixedUpdate, this) :
                false;
        }, direct: true);

        Input.SetDataUpdateFunction(BBInputPollingTypeVector3.DirectionVector, InputDeviceManager.GetDirectionVector);

        // ForceManager.Instance is read once here, so these delegates stay bound to the instance
        // that exists at Start.
        PlayerValues.SetDataUpdateFunction(PlayerValuesPollingTypeVector3.ExternalForce, ForceManager.Instance.GetAccumulatedForce, direct: true);
        PlayerValues.SetDataUpdateFunction(PlayerValuesPollingTypeFloat.DragForceMagnitude, ForceManager.Instance.GetAccumulatedDragForceMagnitude, direct: true);

        // PlayerInteractions.Instance is looked up on every call, unlike ForceManager above.
        PlayerValues.SetDataUpdateFunction(PlayerValuesPollingTypeVector3.Position, () => PlayerInteractions.Instance.Player.transform.position, direct: true);
        // Unity returns Euler angles in degrees in the 0 to 360 range, so this is the yaw in that
        // range.
        PlayerValues.SetDataUpdateFunction(PlayerValuesPollingTypeFloat.PhysicsOrientationAngle, () => PlayerInteractions.Instance.Player.transform.rotation.eulerAngles.y, direct: true);
        PlayerValues.SetDataUpdateFunction(PlayerValuesPollingTypeFloat.RespawnHitPoints, () => PlayerInteractions.Instance.RespawnHeatlthPoints, direct: false);
    }

    // Update is called once per frame
    private void Update()
    {
        // A press seen in any frame latches its FixedUpdate flag to true. It stays true until this
        // component's next FixedUpdate clears it, which can be several frames later when frames
        // are shorter than the fixed step.
        if ( Input.Get(BBInputPollingTypeBool.IsActionButtonDown, this) )
            Input.Set(BBInputPollingTypeBool.IsActionButtonDownFixedUpdate, true, this);

        if ( Input.Get(BBInputPollingTypeBool.IsAttackButtonDown, this) )
            Input.Set(BBInputPollingTypeBool.IsAttackButtonDownFixedUpdate, true, this);

        if ( Input.Get(BBInputPollingTypeBool.IsUseButtonDown, this) )
            Input.Set(BBInputPollingTypeBool.IsUseButtonDownFixedUpdate, true, this);

        if (Input.Get(BBInputPollingTypeBool.IsUseButtonUp, this))
            Input.Set(BBInputPollingTypeBool.IsUseButtonUpFixedUpdate, true, this);

        if (Input.Get(BBInputPollingTypeBool.IsSoundInfoModeButtonDown, this))
            Input.Set(BBInputPollingTypeBool.IsSoundInfoModeButtonDownFixedUpdate, true, this);

        // Releasing the attack button resets the AttackButtonUsed player value to false.
        if (Input.Get(BBInputPollingTypeBool.IsAttackButtonUp, this))
            PlayerValues.Set(PlayerValuesPollingTypeBool.AttackButtonUsed, false, this);
    }

    private void FixedUpdate()
    {
        // All five latches that Update can set are cleared together at each physics step.
        Input.Set(BBInputPollingTypeBool.IsActionButtonDownFixedUpdate, false, this);
        Input.Set(BBInputPollingTypeBool.IsAttackButtonDownFixedUpdate, false, this);
        Input.Set(BBInputPollingTypeBool.IsUseButtonDownFixedUpdate, false, this);
        Input.Set(BBInputPollingTypeBool.IsUseButtonUpFixedUpdate, false, this);
        Input.Set(BBInputPollingTypeBool.IsSoundInfoModeButtonDownFixedUpdate, false, this);
    }

    /// <summary>
    /// Unsubscribes itself first, so it runs at most once per subscription.
    /// </summary>
    public void OnLoadingScreenClosed()
    {
        LoadingManager.Instance.LoadingScreenClosed -= OnLoadingScreenClosed;
        _loadingScreenClosed = true;
    }

    /// <summary>
    /// Example: changing from A to B makes the last state A, and then changing to B again keeps the
    /// last state at A; StateChangeObserved is reset in both cases.
    /// </summary>
    public void ChangeState(HSMState newState)
    {
        if ( newState != CurrentState)
        {
            _lastState = CurrentState;
        }

        _currentState = newState;

        // Reset the PlayerValue state change observed variable
        PlayerPollingStation.Instance.PlayerValues.Set(PlayerValuesPollingTypeBool.StateChangeObserved, false, this);
    }

    public void ChangeAnimationState(HSMState newAnimationState)
    {
        _animationState = newAnimationState;
    }
}

//----------------------------------

class NoValuesComparer : IEqualityComparer<NoValues>
{
    /// <summary>
    /// Each comparer in this file matches enum keys with == and hashes them by their integer value.
    /// Awake passes their shared Instance fields to Init.
    /// </summary>
    public static readonly NoValuesComparer Instance = new NoValuesComparer();

    public bool Equals(NoValues x, NoValues y)
    {
        return x == y;
    }

    public int GetHashCode(NoValues obj)
    {
        return (int)obj;
    }
}

class BBBoolComparer : IEqualityComparer<BBInputPollingTypeBool>
{
    public static readonly BBBoolComparer Instance = new BBBoolComparer();

    public bool Equals(BBInputPollingTypeBool x, BBInputPollingTypeBool y)
    {
        return x == y;
    }

    public int GetHashCode(BBInputPollingTypeBool obj)
    {
        return (int)obj;
    }
}

class BBVector3Comparer : IEqualityComparer<BBInputPollingTypeVector3>
{
    public static readonly BBVector3Comparer Instance = new BBVector3Comparer();

    public bool Equals(BBInputPollingTypeVector3 x, BBInputPollingTypeVector3 y)
    {
        return x == y;
    }

    public int GetHashCode(BBInputPollingTypeVector3 obj)
    {
        return (int)obj;
    }
}

class PVVector3Comparer : IEqualityComparer<PlayerValuesPollingTypeVector3>
{
    public static readonly PVVector3Comparer Instance = new PVVector3Comparer();

    public bool Equals(PlayerValuesPollingTypeVector3 x, PlayerValuesPollingTypeVector3 y)
    {
        return x == y;
    }

    public int GetHashCode(PlayerValuesPollingTypeVector3 obj)
    {
        return (int)obj;
    }
}

class PVBoolComparer : IEqualityComparer<PlayerValuesPollingTypeBool>
{
    public static readonly PVBoolComparer Instance = new PVBoolComparer();

    public bool Equals(PlayerValuesPollingTypeBool x, PlayerValuesPollingTypeBool y)
    {
        return x == y;
    }

    public int GetHashCode(PlayerValuesPollingTypeBool obj)
    {
        return (int)obj;
    }
}

class PVFloatComparer : IEqualityComparer<PlayerValuesPollingTypeFloat>
{
    public static readonly PVFloatComparer Instance = new PVFloatComparer();

    public bool Equals(PlayerValuesPollingTypeFloat x, PlayerValuesPollingTypeFloat y)
    {
        return x == y;
    }

    public int GetHashCode(PlayerValuesPollingTypeFloat obj)
    {
        return (int)obj;
    }
}

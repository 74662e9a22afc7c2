/*
 * Acts as the player's central control point: it owns two vehicle GameObjects, keeps one active
 * according to _state, and routes requests to the active vehicle, the ForceManager singleton, or
 * values in PlayerPollingStation's PlayerValues. Awake finds and unparents both vehicles, and
 * Start seeds health and the respond flags and schedules a camera-distance refresh every 0.2
 * seconds. Heal and damage read and write the shared Health value and raise events. Switching
 * vehicles teleports the new one to the old one's spot and raises PlayerSwitched. Several toggles
 * take a duration after which DelayExec restores the flag.
 */
using System;
using UnityEngine;

public class PlayerInteractions : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; a later second instance only logs and does not replace it.
    /// </summary>
    private static PlayerInteractions _instance;

    [SerializeField]
    private PlayerState _state;

    [SerializeField]
    private bool _godMode;

    [SerializeField]
    private float _startHealthPoints = 25f;

    [SerializeField]
    private float _respawnHeatlthPoints = 10f;

    [SerializeField]
    private float _maxHealthPoints = 50f;

    [SerializeField]
    private UIPanel _beatbuddyPanel;

    [SerializeField]
    private UIPanel _beatmobilePanel;

    private GameObject _beatbuddy;

    private GameObject _beatmobile;

    private bool _bulletSet;

    /// <summary>
    /// Half of the screen's world-space diagonal, refreshed by CalcCameraViewDistance; it is at
    /// least 20 once a main camera has been seen.
    /// </summary>
    [InspectorReadOnly]
    [SerializeField]
    private float _cameraViewDistance;

    [SerializeField]
    private float _activateSoundStuffDistanceBeatbuddy = 50f;

    [SerializeField]
    private float _activateSoundStuffDistanceBeatmobile = 80f;

    public event Action PlayerSwitched;

    public event Action<float> PlayerHurt;

    public event Action<float> PlayerHeal;

    public event Action SoundStuffDistanceChanged;

    public static PlayerInteractions Instance
    {
        get
        {
            return _instance;
        }
    }

    protected virtual void OnPlayerHeal(float obj)
    {
        var handler = PlayerHeal;
        if (handler != null)
        {
            handler(obj);
        }
    }

    public float ActivateSoundStuffDistance
    {
        get
        {
            // Example: a camera distance of 20 with the Beatbuddy value of 50 gives 70.
            return CameraViewDistance + (_state == PlayerState.Beatbuddy ? _activateSoundStuffDistanceBeatbuddy : _activateSoundStuffDistanceBeatmobile);
        }
    }

    public GameObject Beatbuddy
    {
        get
        {
            return _beatbuddy;
        }
        set
        {
            _beatbuddy = value;
        }
    }

    public GameObject Beatmobile
    {
        get
        {
            return _beatmobile;
        }
        set
        {
            _beatmobile = value;
        }
    }

    private float _lastBreadCrumbTrackTime;
    [SerializeField]
    private float _breadCrumbTrackInterval = 1.0f;

    public float MaxHealthPoints
    {
        get
        {
            return _maxHealthPoints;
        }
    }

    public GameObject Player
    {
        get;
        private set;
    }

    public float RespawnHeatlthPoints
    {
        get
        {
            return _respawnHeatlthPoints;
        }
    }


    public float StartHealthPoints
    {
        get
        {
            return _startHealthPoints;
        }
    }

    public PlayerState State
    {
        get
        {
            return _state;
        }
    }

    private PlayerVehicle CurrentVehicle
    {
        get
        {
            // The cast gives both branches the type PlayerVehicle; the vehicle is chosen anew each
            // time the property is read.
            return State == PlayerState.Beatbuddy ? BB_Vehicle.Instance : HSMBeatmobileVehicle.Instance as PlayerVehicle;
        }
    }

    public float CameraViewDistance
    {
        get
        {
            return _cameraViewDistance;
        }
    }

    void Awake()
    {
        if (_instance != null && _instance != this)
        {
            Debug.Log(string.Format("Multiple instances of script {0}!", GetType()), gameObject);
            Debug.Log("Other instance: " + _instance, _instance);
        }
        else
        {
            _instance = this;
        }

        // Both vehicles are searched for among the children of the object tagged Player, inactive
        // ones included, and the first match of each type is used. They are then unparented, so
        // their transforms no longer follow the holder.
        var playerHolder = GameObject.FindGameObjectWithTag("Player");
        _beatbuddy = playerHolder.GetComponentsInChildren(typeof(BB_Vehicle), true)[0].gameObject;
        _beatmobile = playerHolder.GetComponentsInChildren(typeof(HSMBeatmobileVehicle), true)[0].gameObject;
        _beatbuddy.transform.parent = null;
        _beatmobile.transform.parent = null;

        this.DelayExec(0f, () =>
        {
            _beatbuddy.collider.enabled = true;
            _beatmobile.collider.enabled = true;
        });

        // Player and the active vehicle come from the serialized _state, so the Inspector value
        // decides which vehicle the player starts in.
        Player = State == PlayerState.Beatbuddy ? Beatbuddy : Beatmobile;
        _beatbuddy.SetActive(State == PlayerState.Beatbuddy);
        _beatmobile.SetActive(State == PlayerState.Beatmobile);
    }

    void Start()
    {
        // Seeds health from StartHealthPoints and turns every respond flag on; the Respond methods
        // below toggle these same flags.
        Singleton<PlayerPollingStation>.Instance.PlayerValues.Set(PlayerValuesPollingTypeFloat.Health, StartHealthPoints, this);
        Singleton<PlayerPollingStation>.Instance.PlayerValues.Set(PlayerValuesPollingTypeBool.RespondToInputForces, true, this);
        Singleton<PlayerPollingStation>.Instance.PlayerValues.Set(PlayerValuesPollingTypeBool.RespondToExternalForces, true, this);
        Singleton<PlayerPollingStation>.Instance.PlayerValues.Set(PlayerValuesPollingTypeBool.RespondToExternalJumpVelocity, true, this);
        Singleton<PlayerPollingStation>.Instance.PlayerValues.Set(PlayerValuesPollingTypeBool.RespondToDragForces, true, this);

        // only needs to be updated by occasion..
        InvokeRepeating("CalcCameraViewDistance", 0f, 0.2f);
    }

    protected virtual void OnSoundStuffDistanceChanged()
    {
        var handler = SoundStuffDistanceChanged;
        if (handler != null)
        {
            handler();
        }
    }

    /// <summary>
    /// Projects the bottom-left and top-right screen corners at a depth equal to the camera's
    /// height, then halves the distance between them and floors it at 20. Example: corners 30 units
    /// apart give 15, which is stored as 20. Listeners are notified on every run that has a main
    /// camera, whether or not the value changed.
    /// </summary>
    private void CalcCameraViewDistance()
    {
        if (Camera.main != null)
        {
            var left = Camera.main.ScreenToWorldPoint(new Vector3(0.0f, 0.0f, Camera.main.transform.position.y));
            var right = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, Camera.main.transform.position.y));

            _cameraViewDistance = Vector3.Distance(left, right) / 2f;

            if (_cameraViewDistance < 20f)
            {
                _cameraViewDistance = 20f;
            }

            OnSoundStuffDistanceChanged();
        }
    }

    #region ExternalForce

    /// <summary>
    /// These forward to ForceManager, which keeps only the first force registered for each
    /// GameObject.
    /// </summary>
    public void AddConstantForce(GameObject gObject, Vector3 currentForce)
    {
        Singleton<ForceManager>.Instance.AddConstantForce(gObject, currentForce);
    }

    public void AddTimeDependentForce(GameObject gObject, Vector3 forceDirection, AnimationCurve forceMagnitude)
    {
        Singleton<ForceManager>.Instance.AddTimeDependentForce(gObject, forceDirection, forceMagnitude);
    }

    public void AddDragForce(GameObject gObject, AnimationCurve forceMagnitude)
    {
        Singleton<ForceManager>.Instance.AddDragForce(gObject, forceMagnitude);
    }

    /// <summary>
    /// Stores direction multiplied by speed. Example: (0,1,0) with a speed of 8 stores (0,8,0); a
    /// non-unit direction also scales the result.
    /// </summary>
    public void SetExternalJumpVelocity(Vector3 direction, float speed)
    {
        Singleton<PlayerPollingStation>.Instance.PlayerValues.Set(PlayerValuesPollingTypeVector3.ExternalJumpVelocity, direction * speed, this);
    }

    #endregion ExternalForce

    #region TeleportPlayerPositions

    /// <summary>
    /// Goes to whichever vehicle _state names; the inactive vehicle is not moved.
    /// </summary>
    public void TeleportPlayer(Vector3 newPosition)
    {
        if (State == PlayerState.Beatbuddy)
        {
            BB_Vehicle.Instance.Teleport(newPosition);
        }
        else
        {
            HSMBeatmobileVehicle.Instance.Teleport(newPosition);
        }
    }

    public void TeleportPlayerInstantly(Vector3 newPosition)
    {
        if (State == PlayerState.Beatbuddy)
        {
            BB_Vehicle.Instance.TeleportInstant(newPosition);
        }
        else
        {
            HSMBeatmobileVehicle.Instance.TeleportInstant(newPosition);
        }
    }

    #endregion TeleportPlayerPositions

    #region Stun&FreezePlayer

    /// <summary>
    /// Stunning first stops all motion and forces, then disables translation on the active vehicle.
    /// A timeStun of zero or less leaves it disabled until Stun(false) is called. The delayed
    /// callback reads CurrentVehicle when it fires, so it re-enables whichever vehicle is active at
    /// that moment.
    /// </summary>
    public void Stun(bool stun, float timeStun = -1f)
    {
        if (!stun)
        {
            CurrentVehicle.TranslateDisabled = false;
            return;
        }

        this.StopPlayer();
        CurrentVehicle.TranslateDisabled = true;

        if (timeStun > 0f)
        {
            this.DelayExec(timeStun, () =>
            {
                CurrentVehicle.TranslateDisabled = false;
            });
        }
    }

    /// <summary>
    /// Freezing cancels a pending tap movement on touch devices and writes FreezeCollidersOff
    /// before Freeze; unfreezing clears only Freeze. A timeFreeze of zero or less keeps the player
    /// frozen until this is called with false.
    /// </summary>
    public void FreezePlayer(GameObject source, bool freeze, float timeFreeze = -1f, bool collidersOff = true)
    {
        if (!freeze)
        {
            Singleton<PlayerPollingStation>.Instance.PlayerValues.Set(PlayerValuesPollingTypeBool.Freeze, false, this);
            return;
        }

        if (InputDeviceManager.IsTouch)
        {
            Singleton<TouchInputManager>.Instance.CancelTapMovement();
        }

        Singleton<PlayerPollingStation>.Instance.PlayerValues.Set(PlayerValuesPollingTypeBool.FreezeCollidersOff, collidersOff, this);
        Singleton<PlayerPollingStation>.Instance.PlayerValues.Set(PlayerValuesPollingTypeBool.Freeze, true, this);

        if (timeFreeze > 0f)
        {
            this.DelayExec(timeFreeze, () =>
            {
                Singleton<PlayerPollingStation>.Instance.PlayerValues.Set(PlayerValuesPollingTypeBool.Freeze, false, this);
            });
        }
    }

    #endregion Stun&FreezePlayer

    #region ResponsePlayer

    /// <summary>
    /// Turning the flag on takes effect at once. Turning it off with a positive timeInactive
    /// schedules it back on after that many seconds; otherwise it stays off until this is called
    /// with true. The two methods below follow the same pattern for their own flags.
    /// </summary>
    public void RespondToInputForces(bool respond, float timeInactive = -1f)
    {
        if (respond)
        {
            Singleton<PlayerPollingStation>.Instance.PlayerValues.Set(PlayerValuesPollingTypeBool.RespondToInputForces, true, this);
            return;
        }

        Singleton<PlayerPollingStation>.Instance.PlayerValues.Set(PlayerValuesPollingTypeBool.RespondToInputForces, false, this);
        if (timeInactive > 0f)
        {
            this.DelayExec(timeInactive, () =>
            {
                Singleton<PlayerPollingStation>.Instance.PlayerValues.Set(PlayerValuesPollingTypeBool.RespondToInputForces, true, this);
            });
        }
    }

    public void RespondToExternalForces(bool respond, float timeInactive = -1f)
    {
        if (respond)
        {
            Singleton<PlayerPollingStation>.Instance.PlayerValues.Set(PlayerValuesPollingTypeBool.RespondToExternalForces, true, this);
            return;
        }

        Singleton<PlayerPollingStation>.Instance.PlayerValues.Set(PlayerValuesPollingTypeBool.RespondToExternalForces, false, this);
        if (timeInactive > 0f)
        {
            this.DelayExec(timeInactive, () =>
            {
                Singleton<PlayerPollingStation>.Instance.PlayerValues.Set(PlayerValuesPollingTypeBool.RespondToExternalForces, true, this);
            });
        }
    }

    public void RespondToExternalJumpVelocity(bool respond, float timeInactive = -1f)
    {
        if (respond)
        {
            Singleton<PlayerPollingStation>.Instance.PlayerValues.Set(PlayerValuesPollingTypeBool.RespondToExternalJumpVelocity, true, this);
            return;
        }

        Singleton<PlayerPollingStation>.Instance.PlayerValues.Set(PlayerValuesPollingTypeBool.RespondToExternalJumpVelocity, false, this);
        if (timeInactive > 0f)
        {
            this.DelayExec(timeInactive, () =>
            {
                Singleton<PlayerPollingStation>.Instance.PlayerValues.Set(PlayerValuesPollingTypeBool.RespondToExternalJumpVelocity, true, this);
            });
        }
    }

    #endregion ResponsePlayer

    /// <summary>
    /// Enabling cancels a pending bullet deactivation on the Beatbuddy vehicle, sets both IsBullet
    /// and StartBullet, and records the caller as LastBulletSetter. Disabling clears only IsBullet.
    /// </summary>
    public void SetBullet(bool state, MonoBehaviour source)
    {
        if (state)
        {
            if (BB_Vehicle.Instance != null)
            {
                BB_Vehicle.Instance.CancelDeactivateBullet();
            }

            Singleton<PlayerPollingStation>.Instance.PlayerValues.Set(PlayerValuesPollingTypeBool.IsBullet, true, this);
            Singleton<PlayerPollingStation>.Instance.PlayerValues.Set(PlayerValuesPollingTypeBool.StartBullet, true, this);
            Singleton<PlayerPollingStation>.Instance.LastBulletSetter = source;
        }
        else
        {
            Singleton<PlayerPollingStation>.Instance.PlayerValues.Set(PlayerValuesPollingTypeBool.IsBullet, false, this);
        }
    }

    /// <summary>
    /// Clears both external and drag forces in ForceManager, plus each vehicle's own forces,
    /// whichever vehicle is active.
    /// </summary>
    public void RemoveExternalForces()
    {
        Singleton<ForceManager>.Instance.RemoveAllForces();
        if (BB_Vehicle.Instance != null)
        {
            BB_Vehicle.Instance.RemoveForces();
        }
        if (HSMBeatmobileVehicle.Instance != null)
        {
            HSMBeatmobileVehicle.Instance.RemoveForces();
        }
    }

    public void StopPlayer()
    {
        RemoveExternalForces();
        if (BB_Vehicle.Instance != null)
        {
            BB_Vehicle.Instance.StopVehicle();
        }
        if (HSMBeatmobileVehicle.Instance != null)
        {
            HSMBeatmobileVehicle.Instance.StopVehicle();
        }
    }

    public void ChangeState()
    {
        if (State == PlayerState.Beatbuddy)
        {
            SwitchToBeatMobile();
        }
        else
        {
            SwitchToBeatBuddy();
        }
    }

    /// <summary>
    /// _state and Player change before PlayerSwitched fires, so handlers see the new vehicle. The
    /// new vehicle is teleported to the position of the one just deactivated, whose transform still
    /// holds its last position.
    /// </summary>
    public void SwitchToBeatBuddy()
    {
        Debug.Log("SWITCH TO BEATBUDDY");
        _state = PlayerState.Beatbuddy;
        Beatmobile.SetActive(false);
        Beatbuddy.SetActive(true);

        _beatbuddyPanel.gameObject.SetActive(true);
        _beatmobilePanel.gameObject.SetActive(false);

        Player = Beatbuddy;

        if (Singleton<PlayerPollingStation>.Instance != null)
        {
            // Resets the dialog position on every switch; this is skipped if no polling station
            // exists.
            Singleton<PlayerPollingStation>.Instance.PlayerValues.Set(PlayerValuesPollingTypeVector3.DialogPlayerPosition, Vector3.zero, this);
        }

        BB_Vehicle.Instance.Teleport(Beatmobile.transform.position);

        OnPlayerSwitched();
    }

    /// <summary>
    /// Mirrors SwitchToBeatBuddy with the two vehicles' roles reversed.
    /// </summary>
    public void SwitchToBeatMobile()
    {
        Debug.Log("SWITCH TO BEATMOBILE");
        _state = PlayerState.Beatmobile;
        Beatbuddy.SetActive(false);
        Beatmobile.SetActive(true);

        Player = Beatmobile;

        _beatbuddyPanel.gameObject.SetActive(false);
        _beatmobilePanel.gameObject.SetActive(true);

        if (Singleton<PlayerPollingStation>.Instance != null)
        {
            Singleton<PlayerPollingStation>.Instance.PlayerValues.Set(PlayerValuesPollingTypeVector3.DialogPlayerPosition, Vector3.zero, this);
        }

        HSMBeatmobileVehicle.Instance.Teleport(Beatbuddy.transform.position);

        OnPlayerSwitched();
    }

    /// <summary>
    /// Returns false if the player is at max health.
    /// </summary>
    public bool Heal(float health, bool withEffects = true)
    {
        // A dead player is not healed, and false is returned just as when health is capped.
        if (Singleton<PlayerPollingStation>.Instance.PlayerValues.Get(PlayerValuesPollingTypeBool.IsDead, this))
        {
            return false;
        }

        bool maxHealthNotReached = true;

        // Example with a maximum of 50: health 45 healed by 10 becomes 50 with a delta of 5 and
        // returns false; health 30 healed by 10 becomes 40 with a delta of 10 and returns true.
        float hp = Singleton<PlayerPollingStation>.Instance.PlayerValues.Get(PlayerValuesPollingTypeFloat.Health, this);
        float hpBefore = hp;
        hp += health;
        if (hp > MaxHealthPoints)
        {
            hp = MaxHealthPoints;
            maxHealthNotReached = false;
        }

        if (withEffects)
        {
            // The full flag is true whenever health ends exactly at the cap, including heals that
            // started below it.
            OnHeal.DoHeal(hp == MaxHealthPoints);
        }

        float delta = hp - hpBefore;

        // PlayerHeal fires with the actual gain before Health is written, so handlers that read
        // Health still see the old value.
        OnPlayerHeal(delta);

        Singleton<PlayerPollingStation>.Instance.PlayerValues.Set(PlayerValuesPollingTypeFloat.Health, hp, this);

        return maxHealthNotReached;
    }

    public void ReceiveDamage(float dmg, GameObject gObject)
    {
        // Invulnerability blocks only damage below 5000, so larger amounts still apply; a dead
        // player takes no damage.
        if ((Singleton<PlayerPollingStation>.Instance.PlayerValues.Get(PlayerValuesPollingTypeBool.Invulnerable, this) && dmg < 5000f) || Singleton<PlayerPollingStation>.Instance.PlayerValues.Get(PlayerValuesPollingTypeBool.IsDead, this))
        {
            return;
        }

        if (InputDeviceManager.IsTouch)
        {
            Singleton<TouchInputManager>.Instance.CancelTapMovement();
        }

        float hp = Singleton<PlayerPollingStation>.Instance.PlayerValues.Get(PlayerValuesPollingTypeFloat.Health, this);

        // Health is not clamped at zero. Example: health 10 and damage 12 store -2 and set IsDead.
        float newHP = hp - dmg;

        Singleton<PlayerPollingStation>.Instance.PlayerValues.Set(PlayerValuesPollingTypeFloat.Health, newHP, this);
        Singleton<PlayerPollingStation>.Instance.PlayerValues.Set(PlayerValuesPollingTypeBool.Hurt, true, this);
        // Hurt is set in both cases, but PlayerHurt fires only when the player survives.
        if (newHP <= 0)
        {
            Singleton<PlayerPollingStation>.Instance.PlayerValues.Set(PlayerValuesPollingTypeBool.IsDead, true, this);
        }
        else
        {
            if (PlayerHurt != null)
            {
                PlayerHurt(dmg);
            }
        }
    }

    // #### Interaction methods ####

    public void StartCarryingPickup(IPickupable pickup)
    {
        Singleton<PlayerPollingStation>.Instance.PlayerValues.Set(PlayerValuesPollingTypeBool.CarryingPickup, true, this);
        Singleton<PlayerPollingStation>.Instance.CarriedPickup = pickup;
    }

    public void StopCarryingPickup()
    {
        Singleton<PlayerPollingStation>.Instance.PlayerValues.Set(PlayerValuesPollingTypeBool.CarryingPickup, false, this);
        Singleton<PlayerPollingStation>.Instance.CarriedPickup = null;
    }

    /// <summary>
    /// Attaching stops the player and also sets CarryingPickup without setting CarriedPickup, so
    /// DropPickupForced returns early while the player is attached.
    /// </summary>
    public void AttachToRotateableObject(DragRotatable rotateable)
    {
        this.StopPlayer();
        Singleton<PlayerPollingStation>.Instance.Rotatable = rotateable;
        Singleton<PlayerPollingStation>.Instance.PlayerValues.Set(PlayerValuesPollingTypeBool.AttachedToRotatableObject, true, this);
        Singleton<PlayerPollingStation>.Instance.PlayerValues.Set(PlayerValuesPollingTypeBool.CarryingPickup, true, this);
    }

    public void ReleaseRotateableObject()
    {
        Singleton<PlayerPollingStation>.Instance.PlayerValues.Set(PlayerValuesPollingTypeBool.AttachedToRotatableObject, false, this);
        Singleton<PlayerPollingStation>.Instance.Rotatable = null;
        Singleton<PlayerPollingStation>.Instance.PlayerValues.Set(PlayerValuesPollingTypeBool.CarryingPickup, false, this);
    }

    public void DropPickupForced()
    {
        if (Singleton<PlayerPollingStation>.Instance.CarriedPickup == null)
        {
            return;
        }
        if (!Singleton<PlayerPollingStation>.Instance.PlayerValues.Get(PlayerValuesPollingTypeBool.CarryingPickup, this))
        {
            return;
        }
        Singleton<PlayerPollingStation>.Instance.CarriedPickup.ForceDrop();
        StopCarryingPickup();
    }

    /// <summary>
    /// Unlike ReleaseRotateableObject, this also clears RotateRotatableObject.
    /// </summary>
    public void StopRotatingWall()
    {
        Singleton<PlayerPollingStation>.Instance.PlayerValues.Set(PlayerValuesPollingTypeBool.CarryingPickup, false, this);
        Singleton<PlayerPollingStation>.Instance.PlayerValues.Set(PlayerValuesPollingTypeBool.AttachedToRotatableObject, false, this);
        Singleton<PlayerPollingStation>.Instance.Rotatable = null;
        Singleton<PlayerPollingStation>.Instance.PlayerValues.Set(PlayerValuesPollingTypeBool.RotateRotatableObject, false, this);
    }

    /// <summary>
    /// Only the Beatbuddy's animation is hidden; the mouse object is hidden or shown in either
    /// state.
    /// </summary>
    public void HidePlayer(bool hide)
    {
        if (_state == PlayerState.Beatbuddy)
        {
            Singleton<BBAnimationVehicle>.Instance.Hide = hide;
        }

        Singleton<InputDeviceManager>.Instance.HideMouseObject(hide);
    }

    private void OnPlayerSwitched()
    {
        if (PlayerSwitched != null)
        {
            PlayerSwitched();
        }
    }

    /// <summary>
    /// Routed by _state to the possessed controller of the active vehicle.
    /// </summary>
    public void SetPossessedDestination(Vector3 destination, BeatbuddyPossessedAlignment alignment, bool useNavAgent = false)
    {
        if (_state == PlayerState.Beatbuddy)
        {
            BeatbuddyPossessed.Instance.SetDestination(destination, alignment, useNavAgent);
        }
        else
        {
            BeatmobilePossessed.Instance.SetDestination(destination, alignment, useNavAgent);
        }
    }

    public void ResetPossessed()
    {
        if (_state == PlayerState.Beatbuddy)
        {
            if (BeatbuddyPossessed.Instance != null)
            {
                BeatbuddyPossessed.Instance.Reset();
            }
        }
        else
        {
            if (BeatmobilePossessed.Instance != null)
            {
                BeatmobilePossessed.Instance.Reset();
            }
        }
    }

    public void ChangeToInputDevicePossessed()
    {
        if (_state == PlayerState.Beatbuddy)
        {
            Singleton<InputDeviceManager>.Instance.ChangeInputDevice(BeatbuddyPossessed.Instance);
        }
        else
        {
            Singleton<InputDeviceManager>.Instance.ChangeInputDevice(BeatmobilePossessed.Instance);
        }
    }

    public void RevertInputDevice()
    {
        if (Singleton<InputDeviceManager>.Instance != null)
        {
            Singleton<InputDeviceManager>.Instance.RevertInputDevice();
        }
    }
}

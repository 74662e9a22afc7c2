/*
 * Limits how long the beatmobile gun can fire and ties its shots to notes of an audio track.
 * Update adds firing time to _shootTime. Outside touch mode, reaching _maxShootTime overheats the
 * gun and blocks fire until cooldown brings the heat down to _afterOverheatPercentShootAgain
 * percent. Once firing stops, a cooldown delay runs out before the heat drains. Note callbacks
 * open a short window in which the first shot runs the trigger and raises Shoot. On touch devices,
 * FixedUpdate decides auto-fire by scanning for shootable targets ahead of the player.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BeatmobileGunOverheatProtection : Evtevo.TriggerSystem.Trigger, IAudioNoteOffsetObserver, IAudioObserver
{
    private static BeatmobileGunOverheatProtection _instance;

    [SerializeField]
    private float _noteOffset;

    [SerializeField]
    private float _noteOnDuration;

    [SerializeField]
    private GameObject _onNoteEnd;

    [SerializeField]
    private GameObject _onNoteStart;

    [SerializeField]
    private GameObject _onOverheat;

    [SerializeField]
    private AudioTrack _sound;

    [SerializeField]
    private float _maxShootTime = 10;

    [SerializeField]
    private float _normalCooldownDelay = 0.5f;

    [SerializeField]
    private float _overheatCooldownDelay = 2;

    [SerializeField]
    private float _goDownTimeMultiplicator = 2;

    [SerializeField, Range(1, 100)]
    private int _afterOverheatPercentShootAgain = 70;

    [SerializeField, InspectorComment("This means after how many physics frames it will check, e.g. with a value of 5: every 0.02 x 5 = 0.1 seconds", 0.8f, 0.8f, 0.8f, false)]
    private int _autoShootCheckInterval = 10;

    /// <summary>
    /// Caches, per collider, whether it carries a Shootable, so GetComponent runs only once per
    /// collider.
    /// </summary>
    private Dictionary<Collider, bool> _autoShootCache = new Dictionary<Collider, bool>();


    /// <summary>
    /// True from a note callback until the first shot or until _noteOnDuration has passed.
    /// </summary>
    private bool _isOnNote;

    private float _noteEndDuration;

    private float _noteEndToNextNoteDuration;

    /// <summary>
    /// Set by a shot on the current note; TimeNoteEnd waits one extra frame only when it is false.
    /// </summary>
    private bool _wasTriggered;

    /// <summary>
    /// Seconds of cooldown left before _shootTime starts draining.
    /// </summary>
    private float _goDownDelay;

    private float _shootTime;

    private bool _lastFrameShot;

    private bool _hasOverheated;

    /// <summary>
    /// Physics steps left until the next auto-shoot scan.
    /// </summary>
    private int _autoShootCheck;
    private bool _autoShootActive;

    private int _layerMaskAutoShoot;

    private int _layerWall;

    /// <summary>
    /// Half-angle in degrees of the cone ahead of the player in which targets are aimed at
    /// directly.
    /// </summary>
    private float _maxAngle = 30;
    
    private bool _forceShoot;

    public static event Action Overheated;

    public event Action Shoot;

    public static BeatmobileGunOverheatProtection Instance
    {
        get { return _instance; }
    }
    
    private static void OnOverheated()
    {
        Action handler = Overheated;
        if (handler != null) handler();
    }

    public float Overheat
    {
        // Example: 5 seconds of firing with a maximum of 10 gives 0.5.
        get { return _shootTime / _maxShootTime; }
    }

    public void OnEnable()
    {
        _sound.Register(this, _noteOffset);

        DieHelper.Respawn += DieHelperOnRespawn;
    }

    private void DieHelperOnRespawn()
    {
        // A respawn clears heat, the overheat block and forced shooting.
        _shootTime = 0;
        _hasOverheated = false;
        _forceShoot = false;
    }

    public void OnDisable()
    {
        _sound.Remove(this, _noteOffset);
        
        DieHelper.Respawn -= DieHelperOnRespawn;
    }

    void Start()
    {
        // Walls are included in the mask so they block the line-of-sight raycasts.
        _layerMaskAutoShoot = (1 << LayerMask.NameToLayer("Enemies")) | (1 << LayerMask.NameToLayer("Wall")) | (1 << LayerMask.NameToLayer("FallingStones"));
    }

	void FixedUpdate()
	{
		if (InputDeviceManager.IsTouch)
		{
			// With the default interval of 10 and a 0.02 s physics step, a scan happens every 0.2
			// s, and auto-fire stays as decided until the next scan.
			if ((_autoShootCheck -= 1) <= 0)
			{
				_autoShootActive = false;
				_autoShootCheck = _autoShootCheckInterval;

				if (_forceShoot)
				{
					_autoShootActive = true;
				}

				else
				{
					Vector3 playerPosition = PlayerInteractions.Instance.Player.transform.position;

					foreach (Collider col in Physics.OverlapSphere(playerPosition, PlayerInteractions.Instance.CameraViewDistance, _layerMaskAutoShoot))
					{
						if (!_autoShootCache.ContainsKey(col))
						{
							_autoShootCache.Add(col, col.gameObject.GetComponent<Shootable>() != null);
						}

						if (_autoShootCache[col])
						{
							Vector3 target = col.transform.position;
							Vector3 direction = target - playerPosition;

							float angle = Vector3.Angle(PlayerInteractions.Instance.Player.transform.right, direction);

							// Inside the cone, a ray toward the target must hit that collider
							// first, so anything in between blocks auto-fire.
							if (angle < _maxAngle)
							{
								RaycastHit hit;
								Physics.Raycast(playerPosition, direction, out hit, direction.magnitude, _layerMaskAutoShoot);
								if (hit.collider == col)
								{
									_autoShootActive = true;
									break;
								}
							}
							else
							{
								// Outside the cone, a ray straight ahead, limited to the target's
								// distance, must hit the target collider.
								RaycastHit hit;
								Physics.Raycast(playerPosition, PlayerInteractions.Instance.Player.transform.right, out hit, direction.magnitude, _layerMaskAutoShoot);

								if (hit.collider == col)
								{
									_autoShootActive = true;
									break;
								}
							}
						}

					}
				}
			}
		}
	}

    void Update()
    {
        bool inputVerified = !Singleton<PlayerPollingStation>.Instance.PlayerValues.Get(PlayerValuesPollingTypeBool.Freeze, this) && !Singleton<PlayerPollingStation>.Instance.PlayerValues.Get(PlayerValuesPollingTypeBool.IsInDialog, this) && !Singleton<PlayerPollingStation>.Instance.PlayerValues.Get(PlayerValuesPollingTypeBool.IsDead, this);

        // Mouse touch emulation and button input check heat and the overheat block; touch uses
        // only the auto-shoot result, so heat never blocks it.
        bool shootButtonPressed = InputDeviceManager.IsMouseTouchEmulation ?
            cInput.GetKey("Attack_TouchStandalone") && _shootTime < _maxShootTime && !_hasOverheated && inputVerified :
			InputDeviceManager.IsTouch ?
			_autoShootActive && inputVerified :
            InputDeviceManager.IsAttackButtonPressed() && _shootTime < _maxShootTime && !_hasOverheated && inputVerified;

        if (shootButtonPressed)
        {
            _shootTime += Time.deltaTime;
            // Example: max 10, shootTime 9.99 and a 0.03 s frame give 10.02; the 0.02 overshoot is
            // cut from the overheat delay and shootTime is clamped to 10.
            if (_shootTime >= _maxShootTime)
            {
                // overheat
                float remainingTime = _shootTime - _maxShootTime;
                _shootTime = _maxShootTime;

				// In touch mode the heat is clamped but no overheat happens, and firing continues.
				if (!InputDeviceManager.IsTouch)
				{
					_goDownDelay = _overheatCooldownDelay - remainingTime;
					_hasOverheated = true;
					TriggerUtility.Trigger(_onOverheat, this);
					OnOverheated();
					return;
				}
            }

            _lastFrameShot = true;

            // Firing cancels any pending cooldown delay.
            _goDownDelay = 0;

            // Only the first shot inside a note window runs the trigger, with the time left until
            // the note ends.
            if (_isOnNote)
            {
                _isOnNote = false;

                _wasTriggered = true;

                FloatData data = new FloatData(_noteEndDuration);
                Run(data);

                OnShoot();

                if (_onNoteStart)
                {
                    TriggerUtility.Trigger(_onNoteStart, this, data);
                }
            }
        }
        else
        {
            if (_lastFrameShot)
            {
                _lastFrameShot = false;

                // A delay left from an overheat is kept; otherwise the normal delay starts.
                if (_goDownDelay <= 0)
                {
                    _goDownDelay = _normalCooldownDelay;
                }
            }

            // The delay and the heat both drain at _goDownTimeMultiplicator times real time.
            float toSubtract = Time.deltaTime * _goDownTimeMultiplicator;

            if (_goDownDelay > 0)
            {
                _goDownDelay -= toSubtract;

                // Drain that overshoots the delay carries over; e.g. a delay of 0.01 with
                // toSubtract 0.03 leaves 0.02 to take from _shootTime.
                if (_goDownDelay < 0)
                {
                    toSubtract = -_goDownDelay;
                    _goDownDelay = 0;
                }
            }

            if (_goDownDelay <= 0 && _shootTime > 0)
            {
                _shootTime -= toSubtract;

                // Example: with max 10 and 70 percent, firing is allowed again once _shootTime is
                // 7 or lower.
                if (_hasOverheated && _shootTime <= _maxShootTime * (_afterOverheatPercentShootAgain / 100f))
                {
                    _hasOverheated = false;
                }
                
                if (_shootTime < 0)
                {
                    _shootTime = 0;
                }
            }
        }

    }

    private IEnumerator ResetOnNote(float noteOnDuration)
    {
        yield return new WaitForSeconds(noteOnDuration);

        _isOnNote = false;
    }

    /// <summary>
    /// When the note ends, runs the trigger and _onNoteEnd with the time until the next note.
    /// </summary>
    private IEnumerator TimeNoteEnd(float noteDuration)
    {
        if (!_wasTriggered)
        {
            yield return null;
        }

        yield return new WaitForSeconds(noteDuration);

        FloatData data = new FloatData(_noteEndToNextNoteDuration);
        _wasTriggered = false;

        Run(data);

        if (_onNoteEnd)
        {
            TriggerUtility.Trigger(_onNoteEnd, this, data);
        }
    }

    protected virtual void OnShoot()
    {
        Action handler = Shoot;
        if (handler != null) handler();
    }

    protected virtual void Awake()
    {
        // The first instance wins; later ones are only logged and are not exposed through
        // Instance.
        if (_instance != null)
        {
            Debug.Log(String.Format("Multiple instances of script {0}!", GetType()), gameObject);
            Debug.Log("Other instance: " + _instance, _instance);
        }
        else
        {
            _instance = this;
        }
    }

    public virtual void OnDestroy()
    {
        if (_instance == this)
        {
            _instance = null;
        }
    }

    public void OnAudioNoteOffset(MidiNote note)
    {
        _isOnNote = true;

        // _noteOffset, the same offset used when registering with the track, is subtracted from
        // the note's duration to get the time to its end.
        _noteEndDuration = note.Duration - _noteOffset;
        _noteEndToNextNoteDuration = note.NextNoteOffset;

        StartCoroutine(ResetOnNote(_noteOnDuration));

        if (_onNoteEnd)
        {
            StartCoroutine(TimeNoteEnd(_noteEndDuration));
        }
    }

    public void ForceShoot(bool enable)
    {
        _forceShoot = enable;
    }
}

/*
 * Moves the camera each LateUpdate toward a target plus _cameraOffset: the player, an overridden
 * point, a fixed position pulled toward the player, or a bounded random wander. Height moves
 * toward TargetHeight separately at MaxSpeedHeight per second. CalculateMovement builds the next
 * position into _moveTowards. LateUpdate then applies it, adds a horizontal shake offset, and
 * records speeds and rotation. The next frame first subtracts that shake offset. Public methods
 * only set flags and targets that the next LateUpdate reads.
 */
using System;
using UnityEngine;

public class CameraMovement : Singleton<CameraMovement>
{
    [SerializeField]
    private Transform _target;
    [SerializeField]
    private float _randomMovementSpeed = 0.3f;
    [SerializeField]
    private float _maxRandomMovementDistance = 1f;
    [SerializeField]
    private Vector3 _cameraOffset;
    [InspectorReadOnlyAttribute]
    [SerializeField]
    private float _fixedPositionBeatbuddyAttraction = 1f;
    /// <summary>
    /// The setter restarts the one-second ramp in LateUpdate, so a new attraction value blends in
    /// from zero instead of jumping.
    /// </summary>
    public float FixedPositionBeatbuddyAttraction
    {
        get { return _fixedPositionBeatbuddyAttraction; }
        set
        {
            _fixedPositionBeatbuddyAttractionStartTime = 0f;
            _fixedPositionBeatbuddyAttraction = value;
        }
    }

    public float MaxSpeedHeight = 10;

    private float _maxSpeed = 10;
    public float MaxSpeed
    {
        get { return _maxSpeed; }
        set { _maxSpeed = value; }
    }

    private float _targetHeight = 30;

    /// <summary>
    /// A negative value means no height override. TargetHeight uses this only when it is 0 or more.
    /// </summary>
    private float _overrideTargetHeight = -1;

    private bool _doRandomMovement;
    private bool _isTargetOverridden;

    private Vector3 _moveTowards;
    private Vector3 _overrideTarget;
    private Vector3 _randomTarget;
    private bool _requestRandomMovement;
    /// <summary>
    /// When true, LateUpdate pulls the fixed point horizontally toward the live _target while
    /// keeping the computed height.
    /// </summary>
    private bool _fixedPosition;

    /// <summary>
    /// Last computed _moveTowards before the fixed-position pull. The fixed branch of
    /// CalculateMovement steps from here, so the pull toward the player does not build up from
    /// frame to frame.
    /// </summary>
    private Vector3 _currentPosition;

    // shake related
    private AnimationCurve _shakeCurve;
    private float _shakeDuration;
    private Vector3 _shakeOffset;
    /// <summary>
    /// Seconds left until a new random shake offset is picked. _currentShakeTime holds the full
    /// length of the current interval.
    /// </summary>
    private float _nextShake;
    private Vector3 _currentShakeOffset;
    private float _currentShakeTime;

    // speed calculations
    private Vector3 _lastActualPosition;
    private float _speedPosition;
    private float _speedHeight;

    private Quaternion _rotNormal;
    /// <summary>
    /// Two cached views of the camera rotation: the yaw only, and the full rotation. Both are sent
    /// by RotationChanged.
    /// </summary>
    private Quaternion _rotDialog;
    private Quaternion _lastRot;

    private float _fixedPositionBeatbuddyAttractionStartTime;

    private Transform _transform;

    public float SpeedHeight
    {
        get { return _speedHeight; }
    }

    public float SpeedPosition
    {
        get { return _speedPosition; }
    }

    public float TargetHeight
    {
        get { return OverrideTargetHeightValue >= 0 ? OverrideTargetHeightValue : _targetHeight; }
        set { _targetHeight = value; }
    }

    public Vector3 TargetPosition
    {
        get { return _isTargetOverridden ? _overrideTarget : _target.position; }
    }

    public float OverrideTargetHeightValue
    {
        get { return _overrideTargetHeight; }
    }

    public event Action<Quaternion, Quaternion> RotationChanged;

    protected override void Awake()
    {
        // Cached before base.Awake and UpdateRot, because UpdateRot reads _transform.
        _transform = transform;
        base.Awake();
        PlayerInteractions.Instance.PlayerSwitched += InstanceOnPlayerSwitched;
        UpdateRot();
    }


	// Use this for initialization
	void Start () 
    {
        if (_target == null)
        {
            // The player is used only when no target was set in the inspector.
            _target = PlayerInteractions.Instance.Player.transform;
        }

        _currentPosition = _transform.position;
        _lastActualPosition = _transform.position;
	}
	
    void FixedUpdate()
    {
    }

	// Update is called once per frame
	void LateUpdate () 
    {
        CalculateMovement();

        _currentPosition = _moveTowards;

        // Example: with attraction 1, the lerp factor grows from 0 to 0.5 over one second. The
        // camera then sits halfway between the fixed point and the player on the horizontal plane.
        if (_fixedPosition)
        {
            float reserveHeight = _moveTowards.y;
            Vector3 moveTowards = _moveTowards;
            moveTowards.y = _target.position.y;
            moveTowards = Vector3.Lerp(moveTowards, _target.position, FixedPositionBeatbuddyAttraction * 0.5f * _fixedPositionBeatbuddyAttractionStartTime);
            moveTowards.y = reserveHeight;

            _transform.position = moveTowards;

            if (_fixedPositionBeatbuddyAttractionStartTime < 1)
            {
                _fixedPositionBeatbuddyAttractionStartTime += Time.deltaTime;
                if (_fixedPositionBeatbuddyAttractionStartTime > 1)
                    _fixedPositionBeatbuddyAttractionStartTime = 1;
            }
        }
        else
        {
            _transform.position = _moveTowards;
        }

        // Shake
        if (_shakeDuration > 0)
        {
            // Shake
            _nextShake -= Time.deltaTime;
            if (_nextShake <= 0)
            {
                // The curve is read at elapsed time, which is its last key time minus the time
                // remaining. Strength therefore follows the curve from start to end.
                _shakeOffset = UnityEngine.Random.insideUnitSphere * _shakeCurve.Evaluate(_shakeCurve.keys[_shakeCurve.keys.Length - 1].time - _shakeDuration);
                _shakeOffset.y = 0;
                _nextShake = UnityEngine.Random.Range(0.01f, 0.1f);
                _currentShakeTime = _nextShake;
            }

            // The lerp factor goes from 0 right after a new offset is picked to 1 when the
            // interval runs out. This eases the offset toward each new random point.
            _currentShakeOffset = Vector3.Lerp(_currentShakeOffset, _shakeOffset, (_currentShakeTime - _nextShake) / _currentShakeTime);

            _transform.position += _currentShakeOffset;

            _shakeDuration -= Time.deltaTime;
            
            if (_shakeDuration <= 0)
            {
                _currentShakeOffset = Vector3.zero;
            }
        }

        // saving speed
        if (Time.deltaTime > 0)
        {
            _speedPosition = ((_lastActualPosition.THToVector2()) - (_transform.position.THToVector2())).magnitude / Time.deltaTime;
            _speedHeight = Mathf.Abs(_lastActualPosition.y - _transform.position.y) / Time.deltaTime;
        }

        _lastActualPosition = _transform.position;

        // RotationChanged fires only on frames where the rotation differs from the last cached
        // one.
        if (_lastRot != _transform.rotation)
        {
            UpdateRot();
            if(RotationChanged != null) RotationChanged(_rotNormal, _rotDialog);
        }
	}

    private void UpdateRot()
    {
        _lastRot = _transform.rotation;
        Vector3 euler = _transform.eulerAngles;
        _rotNormal = Quaternion.Euler(0, euler.y, 0);
        _rotDialog = _transform.rotation;
    }

    public void Shake(AnimationCurve shakeStrengthCurve)
    {
        _shakeCurve = shakeStrengthCurve;
        // Duration is the time of the curve's last key, so the curve needs at least one key.
        // Setting _nextShake to 0 picks a new offset on the next LateUpdate.
        _shakeDuration = _shakeCurve.keys[_shakeCurve.keys.Length - 1].time;
        _nextShake = 0;
    }

    public void OverrideTarget(Vector3 target)
    {
        _isTargetOverridden = true;
        _overrideTarget = target;
    }

    /// <summary>
    /// Only swaps the followed transform. A point override set through the Vector3 overload or
    /// SetFixedPosition still takes precedence.
    /// </summary>
    public void OverrideTarget(Transform target)
    {
        _target = target;
    }

    /// <summary>
    /// Resets the point override, fixed mode and height override together, then follows the current
    /// player again.
    /// </summary>
    public void StopOverrideTarget()
    {
        _isTargetOverridden = false;
        _fixedPosition = false;
        _overrideTargetHeight = -1f;
        _target = PlayerInteractions.Instance.Player.transform;
    }

    /// <summary>
    /// This only asks for wandering. It begins once the camera is within 0.2 units of the target
    /// horizontally.
    /// </summary>
    public void StartRandomMovement()
    {
        _requestRandomMovement = true;
    }

    public void StopRandomMovement()
    {
        _doRandomMovement = false;
        _requestRandomMovement = false;
        _randomTarget = Vector3.zero;
    }

    public void SetFixedPosition(Vector3 vector3)
    {
        _fixedPosition = true;
        _isTargetOverridden = true;
        _overrideTarget = vector3;
    }

    public void OverrideTargetHeight(float targetHeight)
    {
        _overrideTargetHeight = targetHeight;
    }

    public void SetPosition(Vector3 position)
    {
        // Only the fixed branch of CalculateMovement starts from _currentPosition. The other
        // branches recompute _moveTowards from the transform.
        _currentPosition = position;
        _moveTowards = position;
    }

    private void InstanceOnPlayerSwitched()
    {
        _target = PlayerInteractions.Instance.Player.transform;
    }

    private void CalculateMovement()
    {
        // Removes last frame's shake so movement is computed from the unshaken position.
        _transform.position -= _currentShakeOffset;
        Vector3 targetVector3 = _isTargetOverridden ? _overrideTarget : _target.position;

        targetVector3 += _cameraOffset;

        float maxSpeed = _maxSpeed;

        if (_requestRandomMovement)
        {
            Vector3 copyForDistance = targetVector3;
            copyForDistance.y = _transform.position.y;
            // The target's height is replaced with the camera's, so only horizontal distance
            // counts here and at the 2-unit check below.
            if (Vector3.Distance(copyForDistance, _transform.position) < 0.2f)
            {
                _doRandomMovement = true;
                _requestRandomMovement = false;
            }
        }

        if (_doRandomMovement)
        {
            Vector3 copyForDistance = targetVector3;
            copyForDistance.y = _transform.position.y;
            // When the wander drifts more than 2 units from the target, it stops and is requested
            // again. The camera then moves back normally until it is within 0.2 units.
            if (Vector3.Distance(copyForDistance, _transform.position) > 2f)
            {
                _doRandomMovement = false;
                _requestRandomMovement = true;
            }

            float distanceToMovementX = _transform.position.x - targetVector3.x;
            float distanceToMovementZ = _transform.position.z - targetVector3.z;

            float speed = _randomMovementSpeed;

            // Each axis takes a random step within plus or minus speed times deltaTime. Past the
            // limit, the step toward that side is cut off. Example: with a max distance of 1 and
            // the camera 1.5 units beyond the target in x, the range becomes from minus speed
            // times deltaTime to 0.
            _randomTarget.x += UnityEngine.Random.Range(distanceToMovementX < -_maxRandomMovementDistance ? 0 : -speed * Time.deltaTime, distanceToMovementX > _maxRandomMovementDistance ? 0 : speed * Time.deltaTime);
            _randomTarget.z += UnityEngine.Random.Range(distanceToMovementZ < -_maxRandomMovementDistance ? 0 : -speed * Time.deltaTime, distanceToMovementZ > _maxRandomMovementDistance ? 0 : speed * Time.deltaTime);

            targetVector3 = _transform.position + _randomTarget;

            // While wandering, the step speed is _randomMovementSpeed instead of _maxSpeed.
            maxSpeed = _randomMovementSpeed;

            _moveTowards = Vector3.MoveTowards(_transform.position, targetVector3, maxSpeed * Time.deltaTime);
            // Example: at height 20 with TargetHeight 30 and MaxSpeedHeight 10, the height reaches
            // 30 after one second.
            _moveTowards.y = Mathf.MoveTowards(_transform.position.y, TargetHeight, MaxSpeedHeight * Time.deltaTime);
        } 
        else if(_fixedPosition)
        {
            _moveTowards = Vector3.MoveTowards(_currentPosition, targetVector3, maxSpeed * Time.deltaTime);
            _moveTowards.y = Mathf.MoveTowards(_currentPosition.y, TargetHeight, MaxSpeedHeight * Time.deltaTime);
        }
        else
        {
            _moveTowards = Vector3.MoveTowards(_transform.position, targetVector3, maxSpeed * Time.deltaTime);
            _moveTowards.y = Mathf.MoveTowards(_transform.position.y, TargetHeight, MaxSpeedHeight * Time.deltaTime);
        }
    }

    /// <summary>
    /// Ends the shake right away, without waiting for the curve to finish.
    /// </summary>
    public void StopShake()
    {
        _shakeDuration = 0;
        _currentShakeOffset = Vector3.zero;
    }
}

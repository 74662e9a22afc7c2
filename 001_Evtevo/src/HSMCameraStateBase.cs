/*
 * Generic base for camera states. Each concrete subclass registers one static instance in Awake,
 * which is reachable through Instance. Entering a state pushes its target height to CameraMovement
 * and records the current speeds. Execute then blends CameraMovement's position and height max
 * speeds from those start values toward either an override polled from CameraPollingStation or
 * this state's tuned value, using state time as the Lerp factor. Once an override speed has been
 * reached and the camera is near its goal, the override is reset to -1, so later states fall back
 * to their own values.
 */
using System;
using UnityEngine;

public class HSMCameraStateBase<T> : HSMState where T : HSMCameraStateBase<T>
{
	private static HSMCameraStateBase<T> _instance;

	/// <summary>
	/// Used as the max-speed targets whenever the matching override is negative.
	/// </summary>
	[SerializeField]
	protected float _maxAccelerationHeight;

	[SerializeField]
	protected float _maxAccelerationPosition;

	[SerializeField]
	private float _targetHeight;

	[SerializeField]
	private float _targetHeightSmallScreen;

	/// <summary>
	/// Captured on Enter from CameraMovement as the starting point of each speed blend.
	/// </summary>
	protected float _startMaxSpeedHeight;

	protected float _startMaxSpeedPosition;

	protected float _stateExecutionTime;

	private bool _updateAccelerationHeight;

	private bool _updateAccelerationPosition;

	private Camera _camera;

	public static T Instance => _instance as T;

	public float TargetHeight
	{
		get
		{
			return _targetHeight;
		}
		set
		{
			_targetHeight = value;
		}
	}

	protected override void Awake()
	{
		_camera = Camera.main;
		base.Awake();
		// A duplicate is only logged; the first instance stays registered, and Instance never
		// returns the later one.
		if (_instance != null)
		{
			Debug.Log($"Multiple instances of script {GetType()}!", base.gameObject);
			Debug.Log($"Other instance: {_instance}", _instance);
		}
		else
		{
			_instance = this;
		}
	}

	protected override void Enter()
	{
		base.Enter();
		// Only leaf states report themselves to the polling station as the active camera state.
		if (IsLeafState())
		{
			Singleton<CameraPollingStation>.Instance.SetState(this);
		}
		float overrideMaxSpeedPosition = Singleton<CameraPollingStation>.Instance.Values.Get(CameraValuesFloat.OverrideMaxSpeedPosition, this);
		float overrideMaxSpeedHeight = Singleton<CameraPollingStation>.Instance.Values.Get(CameraValuesFloat.OverrideMaxSpeedHeight, this);
		// The timer resets only when both overrides are negative. Otherwise this state's elapsed
		// time from its previous run is kept, so an active override blend is not restarted.
		if (overrideMaxSpeedHeight < 0f && overrideMaxSpeedPosition < 0f)
		{
			_stateExecutionTime = 0f;
		}
		Singleton<CameraMovement>.Instance.TargetHeight = TargetHeight;
		_startMaxSpeedPosition = Singleton<CameraMovement>.Instance.SpeedPosition;
		_startMaxSpeedHeight = Singleton<CameraMovement>.Instance.SpeedHeight;
	}

	protected override void Execute()
	{
		_stateExecutionTime += Time.deltaTime;
		float overrideMaxSpeedPosition = Singleton<CameraPollingStation>.Instance.Values.Get(CameraValuesFloat.OverrideMaxSpeedPosition, this);
		float overrideMaxSpeedHeight = Singleton<CameraPollingStation>.Instance.Values.Get(CameraValuesFloat.OverrideMaxSpeedHeight, this);
		bool hasPositionOverride = overrideMaxSpeedPosition >= 0f;
		float targetMaxSpeed = (hasPositionOverride ? overrideMaxSpeedPosition : _maxAccelerationPosition);
		// Lerp clamps its factor to 0..1. Example: start speed 10 and target 20 give 15 at 0.5 s
		// and 20 from 1 s on, after which this branch stops running.
		if (Math.Abs(targetMaxSpeed - Singleton<CameraMovement>.Instance.MaxSpeed) > float.Epsilon)
		{
			Singleton<CameraMovement>.Instance.MaxSpeed = Mathf.Lerp(_startMaxSpeedPosition, targetMaxSpeed, _stateExecutionTime);
		}
		else if (hasPositionOverride)
		{
			// Once the override speed has been reached, the override is dropped when the player is
			// within 5 units of this state's transform in the XZ plane.
			Vector3 playerPosition = PlayerInteractions.Instance.Player.transform.position;
			Vector3 ownPosition = base.transform.position;
			float deltaX = playerPosition.x - ownPosition.x;
			float deltaZ = playerPosition.z - ownPosition.z;
			if (Math.Sqrt(deltaX * deltaX + deltaZ * deltaZ) < 5.0)
			{
				Singleton<CameraPollingStation>.Instance.Values.Set(CameraValuesFloat.OverrideMaxSpeedPosition, -1f, this);
			}
		}
		bool hasHeightOverride = overrideMaxSpeedHeight >= 0f;
		float targetMaxSpeedHeight = (hasHeightOverride ? overrideMaxSpeedHeight : _maxAccelerationHeight);
		if (Math.Abs(targetMaxSpeedHeight - Singleton<CameraMovement>.Instance.MaxSpeedHeight) > float.Epsilon)
		{
			Singleton<CameraMovement>.Instance.MaxSpeedHeight = Mathf.Lerp(_startMaxSpeedHeight, targetMaxSpeedHeight, _stateExecutionTime);
		}
		else if (hasHeightOverride && Math.Abs(Singleton<CameraMovement>.Instance.TargetHeight - HSMCameraStateBase<HSMCameraStateZero>.Instance.transform.position.y) < 1f)
		{
			Singleton<CameraPollingStation>.Instance.Values.Set(CameraValuesFloat.OverrideMaxSpeedHeight, -1f, this);
		}
	}

	protected override void Exit()
	{
		base.Exit();
	}

	/// <summary>
	/// Returns the camera distance at which the rectangle fills the screen. The height used is the
	/// rect's height, or its width divided by the aspect when the rect is too wide; half of that is
	/// divided by the tangent of half the vertical field of view. Example: a 16:9 screen and a 32
	/// by 9 rect give 9*1.78=16&lt;32, so the height is 18; with a 60 degree FOV this gives
	/// 9/tan30, about 15.6.
	/// </summary>
	protected float CalcTargetHeight(Rect visibeRect)
	{
		float screenAspect = (float)Screen.width / (float)Screen.height;
		float fitHeight = ((!(visibeRect.height * screenAspect < visibeRect.width)) ? visibeRect.height : (visibeRect.width / screenAspect));
		return fitHeight / 2f / Mathf.Tan(_camera.fieldOfView / 2f * Mathf.Deg2Rad);
	}
}

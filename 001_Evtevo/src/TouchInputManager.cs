// The game's own touch input manager (missing from the first commit), written from its callers.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Turns the screen touches into the touch device's input (TouchInput reads it). The on-screen
/// controls are JoystickS children: the Movement stick and the A, B, X, RB and pause pads, whose
/// fingers are latched (TouchRaycastManager ignores those). A free finger (not latched, not eaten
/// by a touch marker) sets a tap target: the player is steered toward it (ScreenMovement, at full
/// length from _maxDistance pixels, never below _minStrength) until arriving or CancelTapMovement;
/// with rotational input the steering lasts only while that finger stays down. Lifting it within
/// _tapTime is a tap: an attack (ButtonStateX for one frame), and two taps in a row raise DoubleTap.
/// A second free finger is a two finger tap instead. Touches are read in LateUpdate, after the
/// controls and TouchRaycastManager have seen them.
/// </summary>
public class TouchInputManager : Singleton<TouchInputManager>
{
	/// <summary>
	/// An on-screen button: held while its pad has a finger or FakeDown is set (X also for the
	/// frame of a tap); Down and Up hold for one frame after a change.
	/// </summary>
	public class ButtonState
	{
		public bool FakeDown;

		public bool IsFingerDown { get; private set; }

		public bool Down { get; private set; }

		public bool Up { get; private set; }

		internal void Refresh(JoystickS pad, bool pulse)
		{
			bool held = FakeDown || pulse || (pad != null && pad.IsFingerDown());
			Down = held && !IsFingerDown;
			Up = !held && IsFingerDown;
			IsFingerDown = held;
		}
	}

	[SerializeField]
	private JoystickS _movement;

	[SerializeField]
	private JoystickS _buttonA;

	[SerializeField]
	private JoystickS _buttonB;

	[SerializeField]
	private JoystickS _buttonX;

	[SerializeField]
	private JoystickS _buttonRB;

	[SerializeField]
	private JoystickS _buttonPause;

	/// <summary>
	/// Screen pixels between player and tap target that give full movement.
	/// </summary>
	[SerializeField]
	private float _maxDistance = 200f;

	/// <summary>
	/// The tap movement ends when the player is this close (screen pixels) to the target.
	/// </summary>
	[SerializeField]
	private float _arriveDistance = 20f;

	[SerializeField]
	private float _minStrength = 0.4f;

	[SerializeField]
	private float _tapTime = 0.25f;

	[SerializeField]
	private float _doubleTapTime = 0.3f;

	private readonly ButtonState _stateA = new ButtonState();
	private readonly ButtonState _stateB = new ButtonState();
	private readonly ButtonState _stateX = new ButtonState();
	private readonly ButtonState _stateRB = new ButtonState();
	private readonly ButtonState _statePause = new ButtonState();

	private readonly List<int> _latchedFingers = new List<int>();
	private readonly List<int> _cancelledFingers = new List<int>();
	private JoystickS[] _pads = new JoystickS[0];

	private int _moveFinger = -1;
	private float _moveFingerDownTime;
	private bool _moveFingerDragOnly;
	private bool _moveFingerTap;
	private bool _tapped;
	private bool _hasTarget;
	private Vector3 _target;
	private float _lastTapTime = float.NegativeInfinity;
	private bool _rotational;

	public event Action DoubleTap;

	public JoystickS Movement
	{
		get { return _movement; }
	}

	public JoystickS ButtonPause
	{
		get { return _buttonPause; }
	}

	public ButtonState ButtonStateA
	{
		get { return _stateA; }
	}

	public ButtonState ButtonStateB
	{
		get { return _stateB; }
	}

	public ButtonState ButtonStateX
	{
		get { return _stateX; }
	}

	public ButtonState ButtonStateRB
	{
		get { return _stateRB; }
	}

	public ButtonState ButtonStatePause
	{
		get { return _statePause; }
	}

	/// <summary>
	/// Direction and strength (length up to 1) from the player toward the tap target, on screen.
	/// </summary>
	public Vector2 ScreenMovement { get; private set; }

	/// <summary>
	/// Screen pixels between the player and the tap target (0 without one).
	/// </summary>
	public float TouchPlayerDistance { get; private set; }

	/// <summary>
	/// Set when a second free finger touches down; cleared when fewer than two stay down, or by
	/// callers.
	/// </summary>
	public bool TwoFingerTap { get; set; }

	/// <summary>
	/// Fingers held by the on-screen controls.
	/// </summary>
	public List<int> LatchedFingers
	{
		get { return _latchedFingers; }
	}

	protected override void Awake()
	{
		base.Awake();
		_pads = GetComponentsInChildren<JoystickS>(true);
		foreach (JoystickS pad in _pads)
		{
			pad.FingerLatched += OnFingerLatched;
			pad.FingerUnlatched += OnFingerUnlatched;
		}
	}

	private void OnFingerLatched(int fingerId)
	{
		if (!_latchedFingers.Contains(fingerId))
		{
			_latchedFingers.Add(fingerId);
		}
		if (fingerId == _moveFinger)
		{
			// A control took the finger: it no longer steers.
			CancelTapMovement();
		}
	}

	private void OnFingerUnlatched(int fingerId)
	{
		// Another control may have taken the finger over.
		foreach (JoystickS pad in _pads)
		{
			if (pad != null && pad.HasTouchLatched(fingerId))
			{
				return;
			}
		}
		_latchedFingers.Remove(fingerId);
	}

	/// <summary>
	/// Stops the tap movement; the finger giving it steers no more until it is lifted.
	/// </summary>
	public void CancelTapMovement()
	{
		if (_moveFinger != -1 && !_cancelledFingers.Contains(_moveFinger))
		{
			_cancelledFingers.Add(_moveFinger);
		}
		_moveFinger = -1;
		_hasTarget = false;
		ScreenMovement = Vector2.zero;
		TouchPlayerDistance = 0f;
	}

	/// <summary>
	/// While on (turning a rotatable object), a finger's steering ends when it is lifted instead
	/// of going on to the target.
	/// </summary>
	public void SetRotationalInput(bool rotational)
	{
		_rotational = rotational;
		if (rotational)
		{
			_moveFingerDragOnly = true;
		}
	}

	private void LateUpdate()
	{
		Touch[] touches = Input.touches;
		bool paused = PauseManager.Instance != null && PauseManager.Instance.Pause;
		if (paused)
		{
			CancelTapMovement();
		}
		// Lifted fingers are forgotten.
		_cancelledFingers.RemoveAll(id => !Array.Exists(touches, t => t.fingerId == id));
		int freeHeld = 0;
		bool freeBegan = false;
		bool moveFingerSeen = false;
		foreach (Touch touch in touches)
		{
			bool ended = touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled;
			if (touch.phase == TouchPhase.Began)
			{
				_cancelledFingers.Remove(touch.fingerId);
			}
			if (paused && !ended && !_cancelledFingers.Contains(touch.fingerId))
			{
				// Touches on the pause menu never steer, not even after the pause.
				_cancelledFingers.Add(touch.fingerId);
			}
			if (!IsFree(touch.fingerId))
			{
				continue;
			}
			if (!ended)
			{
				freeHeld++;
			}
			if (touch.phase == TouchPhase.Began)
			{
				freeBegan = true;
				if (_moveFinger == -1)
				{
					_moveFinger = touch.fingerId;
					_moveFingerDownTime = Time.time;
					_moveFingerDragOnly = _rotational;
					_moveFingerTap = true;
				}
			}
			if (touch.fingerId == _moveFinger)
			{
				moveFingerSeen = true;
				SetTarget(touch.position);
				if (ended)
				{
					ReleaseMoveFinger();
				}
			}
		}
		if (_moveFinger != -1 && !moveFingerSeen)
		{
			ReleaseMoveFinger();
		}
		if (freeHeld < 2)
		{
			TwoFingerTap = false;
		}
		else if (freeBegan)
		{
			TwoFingerTap = true;
			_moveFingerTap = false;
		}

		_stateA.Refresh(_buttonA, false);
		_stateB.Refresh(_buttonB, false);
		_stateX.Refresh(_buttonX, _tapped);
		_stateRB.Refresh(_buttonRB, false);
		_statePause.Refresh(_buttonPause, false);
		_tapped = false;

		UpdateMovement();
	}

	private void ReleaseMoveFinger()
	{
		_moveFinger = -1;
		if (_moveFingerDragOnly)
		{
			_hasTarget = false;
		}
		if (_moveFingerTap && Time.time - _moveFingerDownTime <= _tapTime)
		{
			Tap();
		}
	}

	private bool IsFree(int fingerId)
	{
		if (_latchedFingers.Contains(fingerId) || _cancelledFingers.Contains(fingerId))
		{
			return false;
		}
		TouchRaycastManager raycaster = TouchRaycastManager.Instance;
		return raycaster == null || !raycaster.UsedFingerIds.Contains(fingerId);
	}

	private void Tap()
	{
		_tapped = true;
		if (Time.time - _lastTapTime <= _doubleTapTime)
		{
			_lastTapTime = float.NegativeInfinity;
			Action handler = DoubleTap;
			if (handler != null)
			{
				handler();
			}
		}
		else
		{
			_lastTapTime = Time.time;
		}
	}

	/// <summary>
	/// The finger's point on the ground plane (y = 0) under the top-down main camera.
	/// </summary>
	private void SetTarget(Vector2 screenPosition)
	{
		Camera cam = Camera.main;
		if (cam == null)
		{
			return;
		}
		_target = cam.ScreenToWorldPoint(new Vector3(screenPosition.x, screenPosition.y, cam.transform.position.y));
		_target.y = 0f;
		_hasTarget = true;
	}

	private void UpdateMovement()
	{
		Camera cam = Camera.main;
		if (!_hasTarget || cam == null || PlayerInteractions.Instance == null || PlayerInteractions.Instance.Player == null)
		{
			_hasTarget = false;
			ScreenMovement = Vector2.zero;
			TouchPlayerDistance = 0f;
			return;
		}
		Vector2 difference = cam.WorldToScreenPoint(_target) - cam.WorldToScreenPoint(PlayerInteractions.Instance.Player.transform.position);
		float distance = difference.magnitude;
		if (distance < _arriveDistance && _moveFinger == -1)
		{
			_hasTarget = false;
			ScreenMovement = Vector2.zero;
			TouchPlayerDistance = 0f;
			return;
		}
		TouchPlayerDistance = distance;
		// Never shorter than _minStrength: the swim takes no direction shorter than about 0.32, and the
		// player would stop short of the target without arriving.
		ScreenMovement = distance < _arriveDistance ? Vector2.zero : difference.normalized * Mathf.Clamp(distance / _maxDistance, _minStrength, 1f);
	}
}

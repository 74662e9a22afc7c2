// Stand-in for NGUI (third-party Unity asset): UICamera, the event system, here driven by keyboard and controller (no pointer hit-testing).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Sends NGUI's messages to the selected object: submit keys give OnPress(true), then OnPress(false) and OnClick;
/// arrows/WASD and the controller axes give OnKey(arrow) (with a repeat delay on the axes), Tab OnKey(Tab), the cancel
/// keys OnKey(Escape) and the CancelPressed event. Only the first enabled camera handles input, and only while AcceptInput.
/// </summary>
public class UICamera : MonoBehaviour
{
	static readonly List<UICamera> Cameras = new List<UICamera>();
	static readonly List<GameObject> Highlighted = new List<GameObject>();
	static GameObject _selected;
	static bool _acceptInput = true;
	static float _enableInputAt = -1f;
	static bool _keyNavigation;

	/// <summary>The camera sending the current event (null outside events).</summary>
	public static UICamera current;

	public bool useKeyboard = true;
	public bool useController = true;
	public KeyCode submitKey0 = KeyCode.Return;
	public KeyCode submitKey1 = KeyCode.JoystickButton0;
	public KeyCode cancelKey0 = KeyCode.Escape;
	public KeyCode cancelKey1 = KeyCode.JoystickButton1;
	public string horizontalAxisName = "Horizontal";
	public string verticalAxisName = "Vertical";

	bool _submitHeld;
	float _nextAxisEvent;
	GameObject _pressed;

	/// <summary>Raised when a cancel key is pressed.</summary>
	public event Action CancelPressed;

	/// <summary>Whether the last change of selection came from key or controller navigation.</summary>
	public bool SelectedControlChangedByKeyboard { get; private set; }

	/// <summary>Whether the UI takes input; DisableInput turns it off for a while (unscaled time).</summary>
	public static bool AcceptInput
	{
		get
		{
			if (_enableInputAt >= 0f && Time.realtimeSinceStartup >= _enableInputAt)
			{
				_acceptInput = true;
				_enableInputAt = -1f;
			}
			return _acceptInput;
		}
		set
		{
			_acceptInput = value;
			_enableInputAt = -1f;
		}
	}

	public static void DisableInput(float seconds)
	{
		_acceptInput = false;
		_enableInputAt = Time.realtimeSinceStartup + seconds;
	}

	/// <summary>The camera that handles the events: the first enabled one on an active object.</summary>
	public static UICamera eventHandler
	{
		get { return Cameras.FirstOrDefault(c => c != null && c.enabled && c.gameObject.activeInHierarchy); }
	}

	/// <summary>Setting it sends OnSelect(false) to the old object and OnSelect(true) to the new, and moves the key highlight (OnHover).</summary>
	public static GameObject selectedObject
	{
		get { return _selected; }
		set
		{
			if (_selected == value)
			{
				return;
			}
			UICamera previous = current;
			UICamera cam = current != null ? current : eventHandler;
			current = cam;
			if (cam != null)
			{
				cam.SelectedControlChangedByKeyboard = _keyNavigation;
			}
			bool highlight = cam != null && (cam.useKeyboard || cam.useController);
			GameObject old = _selected;
			if (old != null)
			{
				Notify(old, "OnSelect", false);
				if (highlight)
				{
					Highlight(old, false);
				}
			}
			_selected = value;
			if (value != null)
			{
				Notify(value, "OnSelect", true);
				if (highlight)
				{
					Highlight(value, true);
				}
			}
			current = previous;
		}
	}

	public static bool IsHighlighted(GameObject go)
	{
		Highlighted.RemoveAll(h => h == null);
		return go != null && Highlighted.Contains(go);
	}

	/// <summary>Sends an NGUI message to the object (nothing if it is missing or inactive).</summary>
	public static void Notify(GameObject go, string funcName, object obj)
	{
		if (go != null && go.activeInHierarchy)
		{
			go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
		}
	}

	static void Highlight(GameObject go, bool on)
	{
		Highlighted.RemoveAll(h => h == null);
		if (on && !Highlighted.Contains(go))
		{
			Highlighted.Add(go);
			Notify(go, "OnHover", true);
		}
		else if (!on && Highlighted.Remove(go))
		{
			Notify(go, "OnHover", false);
		}
	}

	void Awake()
	{
		Cameras.Add(this);
	}

	void OnDestroy()
	{
		Cameras.Remove(this);
	}

	void Update()
	{
		bool submit = Input.GetKey(submitKey0) || Input.GetKey(submitKey1);
		bool submitDown = submit && !_submitHeld;
		bool submitUp = !submit && _submitHeld;
		_submitHeld = submit;
		if (eventHandler != this)
		{
			return;
		}
		UICamera previous = current;
		current = this;
		try
		{
			if (!AcceptInput)
			{
				// A press that started before input was blocked ends without a click.
				if (submitUp && _pressed != null)
				{
					Notify(_pressed, "OnPress", false);
					_pressed = null;
				}
				return;
			}
			ProcessKeys(submitDown, submitUp);
		}
		finally
		{
			_keyNavigation = false;
			current = previous;
		}
	}

	void ProcessKeys(bool submitDown, bool submitUp)
	{
		// A disabled button (its collider off) gets no press or click, as under a touch.
		if (submitDown && _selected != null && (_selected.collider == null || _selected.collider.enabled))
		{
			_pressed = _selected;
			Notify(_pressed, "OnPress", true);
		}
		if (submitUp && _pressed != null)
		{
			GameObject pressed = _pressed;
			_pressed = null;
			Notify(pressed, "OnPress", false);
			if (pressed == _selected)
			{
				Notify(pressed, "OnClick", null);
			}
		}
		int vertical = 0, horizontal = 0;
		if (useKeyboard)
		{
			vertical += KeyDirection(KeyCode.W, KeyCode.UpArrow, KeyCode.S, KeyCode.DownArrow);
			horizontal += KeyDirection(KeyCode.D, KeyCode.RightArrow, KeyCode.A, KeyCode.LeftArrow);
		}
		if (useController)
		{
			vertical += AxisDirection(verticalAxisName);
			horizontal += AxisDirection(horizontalAxisName);
		}
		_keyNavigation = true;
		if (vertical != 0)
		{
			Notify(_selected, "OnKey", vertical > 0 ? KeyCode.UpArrow : KeyCode.DownArrow);
		}
		if (horizontal != 0)
		{
			Notify(_selected, "OnKey", horizontal > 0 ? KeyCode.RightArrow : KeyCode.LeftArrow);
		}
		if (useKeyboard && Input.GetKeyDown(KeyCode.Tab))
		{
			Notify(_selected, "OnKey", KeyCode.Tab);
		}
		_keyNavigation = false;
		if (Input.GetKeyDown(cancelKey0) || Input.GetKeyDown(cancelKey1))
		{
			Notify(_selected, "OnKey", KeyCode.Escape);
			CancelPressed?.Invoke();
		}
	}

	static int KeyDirection(KeyCode up0, KeyCode up1, KeyCode down0, KeyCode down1)
	{
		if (Input.GetKeyDown(up0) || Input.GetKeyDown(up1))
		{
			return 1;
		}
		return Input.GetKeyDown(down0) || Input.GetKeyDown(down1) ? -1 : 0;
	}

	/// <summary>A controller axis past 0.75 gives one step, then another every quarter second while held.</summary>
	int AxisDirection(string axis)
	{
		if (string.IsNullOrEmpty(axis) || _nextAxisEvent >= Time.realtimeSinceStartup)
		{
			return 0;
		}
		float val = Input.GetAxis(axis);
		if (Mathf.Abs(val) <= 0.75f)
		{
			return 0;
		}
		_nextAxisEvent = Time.realtimeSinceStartup + 0.25f;
		return val > 0f ? 1 : -1;
	}
}

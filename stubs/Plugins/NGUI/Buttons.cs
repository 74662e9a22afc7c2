// Stand-in for NGUI (third-party Unity asset): buttons, key navigation, checkboxes, sliders, popup lists and event listeners.
using System;
using System.Collections.Generic;
using AnimationOrTween;
using UnityEngine;

namespace AnimationOrTween
{
	/// <summary>What plays a button's tween or animation; each kind with a state is followed by its True and False variants.</summary>
	public enum Trigger
	{
		OnClick,
		OnHover,
		OnHoverTrue,
		OnHoverFalse,
		OnPress,
		OnPressTrue,
		OnPressFalse,
		OnActivate,
		OnActivateTrue,
		OnActivateFalse,
		OnSelect
	}

	public enum Direction
	{
		Reverse = -1,
		Toggle = 0,
		Forward = 1
	}

	public enum EnableCondition
	{
		DoNothing,
		EnableThenPlay
	}

	public enum DisableCondition
	{
		DisableAfterReverse = -1,
		DoNotDisable = 0,
		DisableAfterForward = 1
	}
}

/// <summary>Tints its target (a widget, renderer or light) on hover and press.</summary>
public class UIButtonColor : MonoBehaviour
{
	public GameObject tweenTarget;
	public Color hover = new Color(0.6f, 1f, 0.2f, 1f);
	public Color pressed = Color.grey;
	public float duration = 0.2f;
	protected Color mColor;
	protected bool mStarted;
	protected bool mHighlighted;

	public Color defaultColor
	{
		get
		{
			if (!mStarted)
			{
				Init();
			}
			return mColor;
		}
		set { mColor = value; }
	}

	void Start()
	{
		if (!mStarted)
		{
			Init();
		}
	}

	protected virtual void OnEnable()
	{
		if (mStarted && mHighlighted)
		{
			OnHover(UICamera.IsHighlighted(gameObject));
		}
	}

	void OnDisable()
	{
		if (mStarted && tweenTarget != null)
		{
			TweenColor tc = tweenTarget.GetComponent<TweenColor>();
			if (tc != null)
			{
				tc.color = mColor;
				tc.enabled = false;
			}
		}
	}

	protected void Init()
	{
		mStarted = true;
		if (tweenTarget == null)
		{
			tweenTarget = gameObject;
		}
		UIWidget widget = tweenTarget.GetComponent<UIWidget>();
		if (widget != null)
		{
			mColor = widget.color;
		}
		else if (tweenTarget.renderer != null && tweenTarget.renderer.material != null)
		{
			mColor = tweenTarget.renderer.material.color;
		}
		else if (tweenTarget.light != null)
		{
			mColor = tweenTarget.light.color;
		}
		else
		{
			Debug.LogWarning(NGUITools.GetHierarchy(gameObject) + " has nothing for UIButtonColor to color", this);
			enabled = false;
		}
		OnEnable();
	}

	public virtual void OnPress(bool isPressed)
	{
		if (enabled)
		{
			if (!mStarted)
			{
				Init();
			}
			TweenColor.Begin(tweenTarget, duration, isPressed ? pressed : UICamera.IsHighlighted(gameObject) ? hover : mColor);
		}
	}

	public virtual void OnHover(bool isOver)
	{
		if (enabled)
		{
			if (!mStarted)
			{
				Init();
			}
			TweenColor.Begin(tweenTarget, duration, isOver ? hover : mColor);
			mHighlighted = isOver;
		}
	}
}

/// <summary>A button: its collider decides whether it answers; disabled, it shows disabledColor.</summary>
public class UIButton : UIButtonColor
{
	public Color disabledColor = Color.grey;

	/// <summary>Whether the collider answers; a change tints the button and sends ButtonEnableChange(bool) to its object.</summary>
	public bool isEnabled
	{
		get
		{
			Collider col = collider;
			return col != null && col.enabled;
		}
		set
		{
			Collider col = collider;
			if (col == null || col.enabled == value)
			{
				return;
			}
			col.enabled = value;
			UpdateColor(value, false);
			SendMessage("ButtonEnableChange", value, SendMessageOptions.DontRequireReceiver);
		}
	}

	public void Enable(bool enable = true)
	{
		isEnabled = enable;
	}

	protected override void OnEnable()
	{
		if (isEnabled)
		{
			base.OnEnable();
		}
		else
		{
			UpdateColor(false, true);
		}
	}

	public override void OnHover(bool isOver)
	{
		if (isEnabled)
		{
			base.OnHover(isOver);
		}
	}

	public override void OnPress(bool isPressed)
	{
		if (isEnabled)
		{
			base.OnPress(isPressed);
		}
	}

	public void UpdateColor(bool shouldBeEnabled, bool immediate)
	{
		if (tweenTarget == null)
		{
			return;
		}
		if (!mStarted)
		{
			Init();
		}
		Color c = shouldBeEnabled ? defaultColor : disabledColor;
		TweenColor tc = TweenColor.Begin(tweenTarget, 0.15f, c);
		if (immediate)
		{
			tc.color = c;
			tc.enabled = false;
		}
	}
}

/// <summary>Keyboard and controller navigation: arrow keys (OnKey) move the selection to the linked buttons.</summary>
public class UIButtonKeys : MonoBehaviour
{
	public bool startsSelected;
	public UIButtonKeys selectOnClick;
	public UIButtonKeys selectOnUp;
	public UIButtonKeys selectOnDown;
	public UIButtonKeys selectOnLeft;
	public UIButtonKeys selectOnRight;

	void Start()
	{
		if (startsSelected && (UICamera.selectedObject == null || !NGUITools.GetActive(UICamera.selectedObject)))
		{
			UICamera.selectedObject = gameObject;
		}
	}

	void OnKey(KeyCode key)
	{
		if (!enabled || !NGUITools.GetActive(gameObject))
		{
			return;
		}
		bool shift = Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift);
		switch (key)
		{
			case KeyCode.LeftArrow:
				Select(selectOnLeft);
				break;
			case KeyCode.RightArrow:
				Select(selectOnRight);
				break;
			case KeyCode.UpArrow:
				Select(selectOnUp);
				break;
			case KeyCode.DownArrow:
				Select(selectOnDown);
				break;
			case KeyCode.Tab:
				Select(shift ? selectOnLeft ?? selectOnUp : selectOnRight ?? selectOnDown);
				break;
		}
	}

	void OnClick()
	{
		if (enabled && selectOnClick != null)
		{
			UICamera.selectedObject = selectOnClick.gameObject;
		}
	}

	static void Select(UIButtonKeys target)
	{
		if (target != null)
		{
			UICamera.selectedObject = target.gameObject;
		}
	}
}

/// <summary>Plays a clip on click, hover or press (silently, through the listener's AudioSource).</summary>
public class UIButtonSound : MonoBehaviour
{
	public enum Trigger
	{
		OnClick,
		OnMouseOver,
		OnMouseOut,
		OnPress,
		OnRelease
	}

	public AudioClip audioClip;
	public Trigger trigger = Trigger.OnClick;
	public float volume = 1f;
	public float pitch = 1f;

	void OnHover(bool isOver)
	{
		Play(trigger == (isOver ? Trigger.OnMouseOver : Trigger.OnMouseOut));
	}

	void OnPress(bool isPressed)
	{
		Play(trigger == (isPressed ? Trigger.OnPress : Trigger.OnRelease));
	}

	void OnClick()
	{
		Play(trigger == Trigger.OnClick);
	}

	void Play(bool fires)
	{
		if (fires && enabled)
		{
			NGUITools.PlaySound(audioClip, volume, pitch);
		}
	}
}

/// <summary>What UIButtonTween and UIButtonPlayAnimation share: the event that plays them (click, hover, press...) and how they play.</summary>
public abstract class UIButtonTrigger : MonoBehaviour
{
	public Trigger trigger = Trigger.OnClick;
	public Direction playDirection = Direction.Forward;
	public bool resetOnPlay;
	public EnableCondition ifDisabledOnPlay = EnableCondition.DoNothing;
	public DisableCondition disableWhenFinished = DisableCondition.DoNotDisable;
	public GameObject eventReceiver;
	public string callWhenFinished;

	void OnHover(bool isOver)
	{
		Fire(Trigger.OnHover, isOver);
	}

	void OnPress(bool isPressed)
	{
		Fire(Trigger.OnPress, isPressed);
	}

	void OnClick()
	{
		if (enabled && trigger == Trigger.OnClick)
		{
			Play(true);
		}
	}

	void OnSelect(bool isSelected)
	{
		if (enabled && trigger == Trigger.OnSelect)
		{
			Play(true);
		}
	}

	void OnActivate(bool isActive)
	{
		Fire(Trigger.OnActivate, isActive);
	}

	/// <summary>Plays when an event of this kind (hover, press or activate) with this state fires the trigger.</summary>
	void Fire(Trigger kind, bool state)
	{
		if (enabled && (trigger == kind || trigger == (Trigger)((int)kind + (state ? 1 : 2))))
		{
			Play(state);
		}
	}

	/// <summary>Whether the target is active, or was inactive and is activated to play (EnableThenPlay).</summary>
	protected bool Ready(GameObject go)
	{
		if (!NGUITools.GetActive(go))
		{
			if (ifDisabledOnPlay != EnableCondition.EnableThenPlay)
			{
				return false;
			}
			NGUITools.SetActive(go, true);
		}
		return true;
	}

	public abstract void Play(bool forward);
}

/// <summary>Plays the tweens of a target (of one tween group) when the button is clicked, hovered, pressed...</summary>
public class UIButtonTween : UIButtonTrigger
{
	public GameObject tweenTarget;
	public int tweenGroup;
	public bool includeChildren;
	UITweener[] _tweens;

	void Start()
	{
		if (tweenTarget == null)
		{
			tweenTarget = gameObject;
		}
	}

	void Update()
	{
		if (disableWhenFinished == DisableCondition.DoNotDisable || _tweens == null)
		{
			return;
		}
		bool properDirection = true;
		foreach (UITweener tw in _tweens)
		{
			if (tw == null || tw.tweenGroup != tweenGroup)
			{
				continue;
			}
			if (tw.enabled)
			{
				return;
			}
			properDirection &= (tw.Forward ? 1 : -1) == (int)disableWhenFinished;
		}
		if (properDirection)
		{
			NGUITools.SetActive(tweenTarget, false);
		}
		_tweens = null;
	}

	public override void Play(bool forward)
	{
		GameObject go = tweenTarget == null ? gameObject : tweenTarget;
		if (!Ready(go))
		{
			return;
		}
		_tweens = includeChildren ? go.GetComponentsInChildren<UITweener>() : go.GetComponents<UITweener>();
		if (_tweens.Length == 0)
		{
			if (disableWhenFinished != DisableCondition.DoNotDisable)
			{
				NGUITools.SetActive(tweenTarget, false);
			}
			return;
		}
		if (playDirection == Direction.Reverse)
		{
			forward = !forward;
		}
		foreach (UITweener tw in _tweens)
		{
			if (tw.tweenGroup != tweenGroup)
			{
				continue;
			}
			if (playDirection == Direction.Toggle)
			{
				tw.Toggle();
			}
			else
			{
				tw.Play(forward);
			}
			if (resetOnPlay)
			{
				tw.Reset();
			}
			if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
			{
				tw.eventReceiver = eventReceiver;
				tw.callWhenFinished = callWhenFinished;
			}
		}
	}
}

/// <summary>Plays a legacy Animation clip (forward or back) when the button is clicked, hovered, pressed...</summary>
public class UIButtonPlayAnimation : UIButtonTrigger
{
	public Animation target;
	public string clipName;
	AnimationState _playing;
	bool _forward;

	public override void Play(bool forward)
	{
		if (target == null)
		{
			target = GetComponentInChildren<Animation>();
		}
		if (target == null || !Ready(target.gameObject))
		{
			return;
		}
		string clip = !string.IsNullOrEmpty(clipName) ? clipName : target.clip != null ? target.clip.name : null;
		AnimationState state = clip != null ? target[clip] : null;
		if (state == null)
		{
			return;
		}
		_forward = playDirection == Direction.Toggle ? !(state.time > 0f) : forward == (playDirection == Direction.Forward);
		if (resetOnPlay || (_forward ? state.time >= state.length : state.time <= 0f))
		{
			state.time = _forward ? 0f : state.length;
		}
		target.Play(clip);
		state.speed = _forward ? Mathf.Abs(state.speed) : -Mathf.Abs(state.speed);
		_playing = state;
	}

	void Update()
	{
		if (_playing == null)
		{
			return;
		}
		if (!_forward && _playing.enabled && _playing.time <= 0f)
		{
			_playing.time = 0f;
			target.Stop(_playing.name);
		}
		if (_playing.enabled)
		{
			return;
		}
		_playing = null;
		if (disableWhenFinished != DisableCondition.DoNotDisable && (int)disableWhenFinished == (_forward ? 1 : -1))
		{
			NGUITools.SetActive(target.gameObject, false);
		}
		if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
		{
			eventReceiver.SendMessage(callWhenFinished, SendMessageOptions.DontRequireReceiver);
		}
	}
}

/// <summary>A checkbox, or a radio button when several share a radioButtonRoot; clicking toggles it.</summary>
public class UICheckbox : MonoBehaviour
{
	public delegate void OnStateChange(bool state);

	public UISprite checkSprite;
	public bool startsChecked = true;
	public Transform radioButtonRoot;
	public GameObject eventReceiver;
	public string functionName = "OnActivate";
	public OnStateChange onStateChange;
	bool _checked = true;
	bool _started;

	/// <summary>Setting it raises onStateChange and sends functionName(bool) to eventReceiver; a checked radio button unchecks the others.</summary>
	public bool isChecked
	{
		get { return _checked; }
		set
		{
			if (radioButtonRoot == null || value || !_started)
			{
				Set(value);
			}
		}
	}

	void Awake()
	{
		if (checkSprite != null)
		{
			checkSprite.alpha = startsChecked ? 1f : 0f;
		}
	}

	void Start()
	{
		if (eventReceiver == null)
		{
			eventReceiver = gameObject;
		}
		_checked = !startsChecked;
		_started = true;
		Set(startsChecked);
	}

	void OnClick()
	{
		if (enabled)
		{
			isChecked = !isChecked;
		}
	}

	void Set(bool state)
	{
		if (!_started)
		{
			_checked = startsChecked = state;
			if (checkSprite != null)
			{
				checkSprite.alpha = state ? 1f : 0f;
			}
			return;
		}
		if (_checked == state)
		{
			return;
		}
		if (radioButtonRoot != null && state)
		{
			foreach (UICheckbox cb in radioButtonRoot.GetComponentsInChildren<UICheckbox>(true))
			{
				if (cb != this && cb.radioButtonRoot == radioButtonRoot)
				{
					cb.Set(false);
				}
			}
		}
		_checked = state;
		if (checkSprite != null)
		{
			TweenAlpha.Begin(checkSprite.gameObject, 0.15f, state ? 1f : 0f);
		}
		onStateChange?.Invoke(state);
		if (eventReceiver != null && !string.IsNullOrEmpty(functionName))
		{
			eventReceiver.SendMessage(functionName, state, SendMessageOptions.DontRequireReceiver);
		}
	}
}

/// <summary>A slider 0..1 (in numberOfSteps steps if above 1); a change sends functionName(float) to eventReceiver.</summary>
public class UISlider : MonoBehaviour
{
	public enum Direction
	{
		Horizontal,
		Vertical
	}

	public Transform foreground;
	public Direction direction = Direction.Horizontal;
	public GameObject eventReceiver;
	public string functionName = "OnSliderChange";
	public int numberOfSteps;
	[SerializeField] float rawValue = 1f;
	Vector3 _fullSize;
	bool _init;

	/// <summary>
	/// This stub takes no press, drag or key input, so the value changes only when code sets
	/// sliderValue; NGUI's slider follows the pointer while pressed or dragged.
	/// </summary>
	public float sliderValue
	{
		get { return numberOfSteps > 1 ? Mathf.Round(rawValue * (numberOfSteps - 1)) / (numberOfSteps - 1) : rawValue; }
		set { Set(value, false); }
	}

	void Start()
	{
		Set(rawValue, true);
	}

	void Set(float input, bool force)
	{
		if (!_init)
		{
			_init = true;
			_fullSize = foreground != null ? foreground.localScale : Vector3.one;
		}
		float val = Mathf.Clamp01(input);
		val = val < 0.001f ? 0f : val;
		float before = sliderValue;
		rawValue = val;
		float after = sliderValue;
		if (!force && before == after)
		{
			return;
		}
		UIFilledSprite filled = foreground != null ? foreground.GetComponent<UIFilledSprite>() : null;
		if (filled != null)
		{
			filled.fillAmount = after;
		}
		else if (foreground != null)
		{
			Vector3 scale = _fullSize;
			scale.x *= direction == Direction.Horizontal ? after : 1f;
			scale.y *= direction == Direction.Vertical ? after : 1f;
			foreground.localScale = scale;
		}
		if (eventReceiver != null && !string.IsNullOrEmpty(functionName))
		{
			eventReceiver.SendMessage(functionName, after, SendMessageOptions.DontRequireReceiver);
		}
	}
}

/// <summary>A list of choices; setting selection shows it on textLabel and sends functionName(string) to eventReceiver.</summary>
public class UIPopupList : MonoBehaviour
{
	public List<string> items = new List<string>();
	public Ngui.UILabel textLabel;
	public GameObject eventReceiver;
	public string functionName = "OnSelectionChange";
	[SerializeField] string _selectedItem;

	/// <summary>
	/// This stub has no press or click handling and opens no list of choices, so the selection
	/// changes only when code sets it; in NGUI, clicking the popup list opens its items to choose
	/// from.
	/// </summary>
	public string selection
	{
		get { return _selectedItem; }
		set
		{
			if (_selectedItem == value)
			{
				return;
			}
			_selectedItem = value;
			if (textLabel != null)
			{
				textLabel.text = value;
			}
			if (eventReceiver != null && !string.IsNullOrEmpty(functionName))
			{
				eventReceiver.SendMessage(functionName, value, SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	void Start()
	{
		if (string.IsNullOrEmpty(_selectedItem))
		{
			if (items.Count > 0)
			{
				selection = items[0];
			}
		}
		else
		{
			string s = _selectedItem;
			_selectedItem = null;
			selection = s;
		}
	}
}

/// <summary>Forwards the chosen NGUI events to another object.</summary>
public class UIForwardEvents : MonoBehaviour
{
	/// <summary>
	/// Only hover, press, click and select are forwarded in this stub; NGUI's UIForwardEvents can
	/// also forward double clicks, drags, drops, input, submit and scroll events.
	/// </summary>
	public GameObject target;
	public bool onHover;
	public bool onPress;
	public bool onClick;
	public bool onSelect;

	void OnHover(bool isOver)
	{
		Forward(onHover, "OnHover", isOver);
	}

	void OnPress(bool isPressed)
	{
		Forward(onPress, "OnPress", isPressed);
	}

	void OnClick()
	{
		Forward(onClick, "OnClick", null);
	}

	void OnSelect(bool selected)
	{
		Forward(onSelect, "OnSelect", selected);
	}

	void Forward(bool on, string message, object value)
	{
		if (on && enabled && target != null)
		{
			target.SendMessage(message, value, SendMessageOptions.DontRequireReceiver);
		}
	}
}

/// <summary>Turns the clicks its object receives into delegate calls.</summary>
public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate(GameObject go);

	/// <summary>
	/// This stub has only a click delegate, so an object's hover, press, select or drag events
	/// reach no listener here; NGUI's UIEventListener also has onHover, onPress, onSelect, onDrag
	/// and other delegates.
	/// </summary>
	public VoidDelegate onClick;

	void OnClick()
	{
		onClick?.Invoke(gameObject);
	}

	/// <summary>The object's listener, added if it has none.</summary>
	public static UIEventListener Get(GameObject go)
	{
		UIEventListener listener = go.GetComponent<UIEventListener>();
		return listener != null ? listener : go.AddComponent<UIEventListener>();
	}
}

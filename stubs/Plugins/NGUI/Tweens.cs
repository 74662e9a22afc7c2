// Stand-in for NGUI (third-party Unity asset): tweens that move their value over frames, and the panel spring.
using UnityEngine;

/// <summary>
/// Each tween moves a factor from 0 to 1 over duration, after a delay, on the unscaled or the game
/// clock. It passes that factor through an easing method and the curve, then hands the result to
/// the subclass's OnUpdate, which writes alpha, colour, local position or local scale. A Once tween
/// clamps at the end, raises onFinished and the callWhenFinished message, and turns itself off when
/// it reaches the end of its direction; Loop wraps around and PingPong reverses. The static Begin
/// methods reuse or add the component and restart it from the object's current value, and a
/// duration of zero or less jumps straight to the end. SpringPanel eases a panel's local position
/// towards a target and shifts its clip range by the opposite amount, so the clipped region keeps
/// its place in the parent.
/// </summary>
public abstract class UITweener : MonoBehaviour
{
	public enum Method
	{
		Linear,
		EaseIn,
		EaseOut,
		EaseInOut,
		BounceIn,
		BounceOut
	}

	public enum Style
	{
		Once,
		Loop,
		PingPong
	}

	public delegate void OnFinished(UITweener tween);

	public OnFinished onFinished;
	public Method method = Method.Linear;
	public Style style = Style.Once;
	public AnimationCurve animationCurve = new AnimationCurve(new Keyframe(0f, 0f, 0f, 1f), new Keyframe(1f, 1f, 1f, 0f));
	/// <summary>Runs on the unscaled clock, so a paused game (timeScale 0) still animates its menus.</summary>
	public bool ignoreTimeScale = true;
	public float delay;
	public float duration = 1f;
	public int tweenGroup;
	public GameObject eventReceiver;
	public string callWhenFinished;

	bool _started;
	bool _forward = true;
	float _startTime;
	float _lastTime;
	float _factor;

	internal bool Forward
	{
		get { return _forward; }
	}

	float Now
	{
		get { return ignoreTimeScale ? Time.realtimeSinceStartup : Time.time; }
	}

	void Start()
	{
		Update();
	}

	void Update()
	{
		float now = Now;
		if (!_started)
		{
			_started = true;
			_startTime = now + delay;
			_lastTime = now;
		}
		if (now < _startTime)
		{
			return;
		}
		float delta = now - Mathf.Max(_lastTime, _startTime);
		_lastTime = now;
		_factor += (duration > 0f ? 1f / duration : 1000f) * (_forward ? delta : -delta);
		if (style == Style.Loop)
		{
			if (_factor > 1f)
			{
				_factor -= Mathf.Floor(_factor);
			}
		}
		else if (style == Style.PingPong)
		{
			if (_factor > 1f)
			{
				_factor = 1f - (_factor - Mathf.Floor(_factor));
				_forward = !_forward;
			}
			else if (_factor < 0f)
			{
				_factor = -_factor - Mathf.Floor(-_factor);
				_forward = !_forward;
			}
		}
		if (style == Style.Once && (_factor > 1f || _factor < 0f))
		{
			_factor = Mathf.Clamp01(_factor);
			Sample(_factor, true);
			onFinished?.Invoke(this);
			if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
			{
				eventReceiver.SendMessage(callWhenFinished, this, SendMessageOptions.DontRequireReceiver);
			}
			if ((_factor == 1f && _forward) || (_factor == 0f && !_forward))
			{
				enabled = false;
			}
		}
		else
		{
			Sample(_factor, false);
		}
	}

	void OnDisable()
	{
		_started = false;
	}

	/// <summary>Applies the tween at this point (0 to 1) through its easing method and curve.</summary>
	public void Sample(float factor, bool isFinished)
	{
		float val = Mathf.Clamp01(factor);
		switch (method)
		{
			case Method.EaseIn:
				val = 1f - Mathf.Sin(0.5f * Mathf.PI * (1f - val));
				break;
			case Method.EaseOut:
				val = Mathf.Sin(0.5f * Mathf.PI * val);
				break;
			case Method.EaseInOut:
				val -= Mathf.Sin(val * Mathf.PI * 2f) / (Mathf.PI * 2f);
				break;
			case Method.BounceIn:
				val = Bounce(val);
				break;
			case Method.BounceOut:
				val = 1f - Bounce(1f - val);
				break;
		}
		OnUpdate(animationCurve != null ? animationCurve.Evaluate(val) : val, isFinished);
	}

	static float Bounce(float val)
	{
		if (val < 0.363636f)
		{
			return 7.5685f * val * val;
		}
		if (val < 0.727272f)
		{
			val -= 0.545454f;
			return 7.5625f * val * val + 0.75f;
		}
		if (val < 0.90909f)
		{
			val -= 0.818181f;
			return 7.5625f * val * val + 0.9375f;
		}
		val -= 0.9545454f;
		return 7.5625f * val * val + 0.984375f;
	}

	/// <summary>Runs the tween forward (towards 'to') or back (towards 'from') from where it stands.</summary>
	public void Play(bool forward)
	{
		_forward = forward;
		enabled = true;
	}

	/// <summary>Back to the start of the current direction, sampled there.</summary>
	public void Reset()
	{
		_started = false;
		_factor = _forward ? 0f : 1f;
		Sample(_factor, false);
	}

	public void Toggle()
	{
		_forward = !(_factor > 0f);
		enabled = true;
	}

	protected abstract void OnUpdate(float factor, bool isFinished);

	/// <summary>Gets or adds the tween on go and starts it from the beginning, once, with the default curve.</summary>
	public static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		T comp = go.GetComponent<T>();
		if (comp == null)
		{
			comp = go.AddComponent<T>();
		}
		comp._started = false;
		comp._forward = true;
		comp._factor = 0f;
		comp.duration = duration;
		comp.style = Style.Once;
		comp.animationCurve = new AnimationCurve(new Keyframe(0f, 0f, 0f, 1f), new Keyframe(1f, 1f, 1f, 0f));
		comp.eventReceiver = null;
		comp.callWhenFinished = null;
		comp.onFinished = null;
		comp.enabled = true;
		return comp;
	}

	/// <summary>A zero or negative duration jumps to the end at once and stops.</summary>
	protected static T Finish<T>(T comp, float duration) where T : UITweener
	{
		if (duration <= 0f)
		{
			comp.Sample(1f, true);
			comp.enabled = false;
		}
		return comp;
	}
}

/// <summary>Tweens the alpha of the object's panel, or else of its (first) widget.</summary>
public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;
	UIWidget _widget;
	UIPanel _panel;

	public float alpha
	{
		get
		{
			Find();
			return _panel != null ? _panel.alpha : _widget != null ? _widget.alpha : 0f;
		}
		set
		{
			Find();
			if (_panel != null)
			{
				_panel.alpha = value;
			}
			else if (_widget != null)
			{
				_widget.alpha = value;
			}
		}
	}

	void Find()
	{
		if (_panel == null && _widget == null)
		{
			_panel = GetComponent<UIPanel>();
			_widget = _panel == null ? GetComponentInChildren<UIWidget>() : null;
		}
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		alpha = Mathf.Lerp(from, to, factor);
	}

	public static TweenAlpha Begin(GameObject go, float duration, float alpha)
	{
		TweenAlpha comp = Begin<TweenAlpha>(go, duration);
		comp.from = comp.alpha;
		comp.to = alpha;
		return Finish(comp, duration);
	}
}

/// <summary>Tweens the colour of the object's widget, or else its renderer's material or its light.</summary>
public class TweenColor : UITweener
{
	public Color from = Color.white;
	public Color to = Color.white;

	public Color color
	{
		get
		{
			UIWidget widget = GetComponentInChildren<UIWidget>();
			if (widget != null)
			{
				return widget.color;
			}
			if (renderer != null)
			{
				return renderer.material.color;
			}
			return light != null ? light.color : Color.black;
		}
		set
		{
			UIWidget widget = GetComponentInChildren<UIWidget>();
			if (widget != null)
			{
				widget.color = value;
			}
			else if (renderer != null)
			{
				renderer.material.color = value;
			}
			else if (light != null)
			{
				light.color = value;
			}
		}
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		color = Color.Lerp(from, to, factor);
	}

	public static TweenColor Begin(GameObject go, float duration, Color color)
	{
		TweenColor comp = Begin<TweenColor>(go, duration);
		comp.from = comp.color;
		comp.to = color;
		return Finish(comp, duration);
	}
}

/// <summary>Tweens the local position.</summary>
public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	public Vector3 position
	{
		get { return transform.localPosition; }
		set { transform.localPosition = value; }
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		position = from * (1f - factor) + to * factor;
	}

	public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
	{
		TweenPosition comp = Begin<TweenPosition>(go, duration);
		comp.from = comp.position;
		comp.to = pos;
		return Finish(comp, duration);
	}
}

/// <summary>Tweens the local scale; with updateTable the table above lays itself out again.</summary>
public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;
	public bool updateTable;
	UITable _table;

	public Vector3 scale
	{
		get { return transform.localScale; }
		set { transform.localScale = value; }
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		scale = from * (1f - factor) + to * factor;
		if (updateTable)
		{
			_table = _table != null ? _table : NGUITools.FindInParents<UITable>(gameObject);
			if (_table != null)
			{
				_table.repositionNow = true;
			}
		}
	}

	public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
	{
		TweenScale comp = Begin<TweenScale>(go, duration);
		comp.from = comp.scale;
		comp.to = scale;
		return Finish(comp, duration);
	}
}

/// <summary>Springs a panel's position to a target (on the unscaled clock), moving its clipping along.</summary>
public class SpringPanel : MonoBehaviour
{
	public delegate void OnFinished();

	public Vector3 target = Vector3.zero;
	public float strength = 10f;
	public OnFinished onFinished;
	float _threshold;
	float _lastTime = -1f;

	void OnEnable()
	{
		_lastTime = -1f;
	}

	void Update()
	{
		float now = Time.realtimeSinceStartup;
		float delta = _lastTime < 0f ? 0f : Mathf.Min(now - _lastTime, 1f);
		_lastTime = now;
		Transform trans = transform;
		if (_threshold == 0f)
		{
			_threshold = (target - trans.localPosition).magnitude * 0.005f;
		}
		// NGUI's spring: a lerp of strength/1000 for each elapsed millisecond.
		float step = 0f;
		for (int ms = Mathf.RoundToInt(delta * 1000f); ms > 0; ms--)
		{
			step = Mathf.Lerp(step, 1f, 0.001f * strength);
		}
		Vector3 before = trans.localPosition;
		Vector3 after = Vector3.Lerp(before, target, step);
		bool done = _threshold >= (after - target).magnitude;
		if (done)
		{
			after = target;
			enabled = false;
		}
		trans.localPosition = after;
		UIPanel panel = GetComponent<UIPanel>();
		if (panel != null)
		{
			Vector4 cr = panel.clipRange;
			cr.x -= after.x - before.x;
			cr.y -= after.y - before.y;
			panel.clipRange = cr;
		}
		if (done)
		{
			onFinished?.Invoke();
		}
	}

	public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPanel sp = go.GetComponent<SpringPanel>();
		if (sp == null)
		{
			sp = go.AddComponent<SpringPanel>();
		}
		sp.target = pos;
		sp.strength = strength;
		sp.onFinished = null;
		if (!sp.enabled)
		{
			sp._threshold = 0f;
			sp.enabled = true;
		}
		return sp;
	}
}

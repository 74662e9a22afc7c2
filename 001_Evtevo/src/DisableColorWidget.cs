/*
 * Tweens a target's color between its starting color and disabledColor as a button becomes enabled
 * or disabled. The target can be a widget, a renderer's material or a light. Init records the
 * starting color on first use and uses this object when no target is set. If the target has
 * nothing to color, Init disables this component.
 */
using UnityEngine;

public class DisableColorWidget : MonoBehaviour
{
	[SerializeField]
	private GameObject _tweenTarget;

	public Color disabledColor = Color.grey;

	private Color _color;

	private bool _mStarted;

	protected void OnEnable()
	{
		// An object whose own collider is missing or turned off counts as disabled. It switches to
		// the disabled color at once, with no tween.
		if (!isEnabled)
		{
			UpdateColor(false, true);
		}
	}

	public void ButtonEnableChange(bool value)
	{
		UpdateColor(value, false);
	}

	private bool isEnabled
	{
		get
		{
			Collider ownCollider = collider;
			return ownCollider && ownCollider.enabled;
		}
	}

	public void UpdateColor(bool shouldBeEnabled, bool immediate)
	{
		// Before the first Init this branch always runs, and Init sets _tweenTarget when none was
		// given. After that it runs only if a target exists.
		if (_tweenTarget || !_mStarted)
		{
			if (!_mStarted)
			{
				_mStarted = true;
				Init();
			}
			Color endValue = ((!shouldBeEnabled) ? disabledColor : defaultColor);
			TweenColor tweenColor = TweenColor.Begin(_tweenTarget, 0.15f, endValue);
			// Immediate mode sets the final color and stops the 0.15 s tween.
			if (immediate)
			{
				tweenColor.color = endValue;
				tweenColor.enabled = false;
			}
		}
	}

	protected void Init()
	{
		if (_tweenTarget == null)
		{
			_tweenTarget = base.gameObject;
		}
		UIWidget widget = _tweenTarget.GetComponent<UIWidget>();
		if (widget != null)
		{
			_color = widget.color;
		}
		else
		{
			Renderer targetRenderer = _tweenTarget.renderer;
			if (targetRenderer != null)
			{
				_color = targetRenderer.material.color;
			}
			else
			{
				Light targetLight = _tweenTarget.light;
				if (targetLight != null)
				{
					_color = targetLight.color;
				}
				else
				{
					UnityEngine.Debug.LogWarning(NGUITools.GetHierarchy(base.gameObject) + " has nothing for UIButtonColor to color", this);
					base.enabled = false;
				}
			}
		}
		OnEnable();
	}

	public Color defaultColor
	{
		get
		{
			if (!_mStarted)
			{
				Init();
			}
			return _color;
		}
		set
		{
			_color = value;
		}
	}
}

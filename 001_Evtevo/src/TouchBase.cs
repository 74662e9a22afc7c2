// The game's own base of tappable objects (missing from the first commit), written from its callers.
using UnityEngine;

/// <summary>
/// An object on the "Touch" layer that TouchRaycastManager finds under a finger. If it eats the
/// touch it gets Tapped, or DoubleTapped for another tap within the double tap time; if not, it
/// gets FingerDown, and FingerUp when that finger is lifted. Its first child, if any, is its tap
/// highlight, shown on touch devices unless OverrideDisableHighlight turns it off.
/// </summary>
public abstract class TouchBase : MonoBehaviour
{
	private GameObject _highlight;
	private bool _highlightDisabled;

	/// <summary>
	/// Whether a touch on it is used up (no attack or movement from that finger).
	/// </summary>
	public virtual bool EatTouch
	{
		get { return true; }
	}

	protected virtual void Start()
	{
		if (transform.childCount > 0)
		{
			_highlight = transform.GetChild(0).gameObject;
			_highlight.SetActive(InputDeviceManager.IsTouch && !_highlightDisabled);
		}
	}

	public virtual bool CanBeTapped()
	{
		return enabled && gameObject.activeInHierarchy;
	}

	public virtual void Tapped()
	{
	}

	/// <summary>
	/// A second tap within the double tap time; by default it is ignored.
	/// </summary>
	public virtual void DoubleTapped()
	{
	}

	public virtual void FingerDown()
	{
	}

	public virtual void FingerUp()
	{
	}

	/// <summary>
	/// True hides the tap highlight, false shows it again (on touch devices).
	/// </summary>
	public void OverrideDisableHighlight(bool disable)
	{
		_highlightDisabled = disable;
		if (_highlight != null)
		{
			_highlight.SetActive(InputDeviceManager.IsTouch && !disable);
		}
	}
}

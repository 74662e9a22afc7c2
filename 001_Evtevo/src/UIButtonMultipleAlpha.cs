// The game's own NGUI button variant (missing from the first commit), written from its callers.
using UnityEngine;

/// <summary>
/// A button enabled and disabled as UIButton is (through its collider, if it has one); a change
/// sets the alpha of all its widgets (its own and its children's when none are listed) to
/// _enabledAlpha or _disabledAlpha.
/// </summary>
public class UIButtonMultipleAlpha : MonoBehaviour
{
	[SerializeField]
	private UIWidget[] _widgets = new UIWidget[0];

	[SerializeField]
	private float _enabledAlpha = 1f;

	[SerializeField]
	private float _disabledAlpha = 0.5f;

	public bool isEnabled
	{
		set
		{
			Collider col = collider;
			if (col != null)
			{
				col.enabled = value;
			}
			UIWidget[] widgets = _widgets.Length > 0 ? _widgets : GetComponentsInChildren<UIWidget>(true);
			foreach (UIWidget widget in widgets)
			{
				if (widget != null)
				{
					widget.alpha = value ? _enabledAlpha : _disabledAlpha;
				}
			}
		}
	}
}

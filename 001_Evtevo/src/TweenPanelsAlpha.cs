/*
 * An NGUI tween that applies one interpolated alpha to every panel in a list, including this
 * object's own panel.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Tween the object's alpha.
/// </summary>

[AddComponentMenu("NGUI/Tween/PanelsAlpha")]
public class TweenPanelsAlpha : UITweener
{
	public List<UIPanel> Panels = new List<UIPanel>();

	public float from = 1f;
	public float to = 1f;

	private void Awake() {
		// Check if panel is set on this object
		UIPanel panel = GetComponent<UIPanel>();
		// The contains check stops a panel already listed in the inspector from being added twice.
		if(panel != null && !Panels.Contains(panel)) Panels.Add(panel);
	}

	protected override void OnUpdate (float factor, bool isFinished) {
		foreach(UIPanel panel in Panels) {
			panel.alpha = Mathf.Lerp(from, to, factor); 
		}
	}

	static public TweenPanelsAlpha Begin (GameObject go, float duration, float fromAlpha, float toAlpha)
	{
		TweenPanelsAlpha comp = UITweener.Begin<TweenPanelsAlpha>(go, duration);
		comp.from = fromAlpha;
		comp.to = toAlpha;

		// A duration of zero or less jumps straight to the end alpha and disables the tween, so no
		// frames are animated.
		if (duration <= 0f)
		{
			comp.Sample(1f, true);
			comp.enabled = false;
		}
		return comp;
	}
}

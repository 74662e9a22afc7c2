/*
 * An NGUI tween that sets the same interpolated alpha on every UIWidget found under this object.
 */
using UnityEngine;

/// <summary>
/// Tween the object's alpha.
/// </summary>

[AddComponentMenu("NGUI/Tween/Alphas")]
public class TweenAlphas : UITweener
{
	public float from = 1f;
	public float to = 1f;

	private Transform mTrans;
	private UIWidget[] mWidgets;

	void Awake() {
		// Widgets are collected once in Awake, so children added later are not faded.
		mWidgets = GetComponentsInChildren<UIWidget>();
	}

	protected override void OnUpdate (float factor, bool isFinished) { 

		float alpha = Mathf.Lerp(from, to, factor);

		foreach(var mWidget in mWidgets)
			mWidget.alpha = alpha;
	}

	static public TweenAlphas Begin (GameObject go, float duration, float alpha)
	{
		TweenAlphas comp = UITweener.Begin<TweenAlphas>(go, duration);
		// Begin sets only the target alpha; the start alpha keeps its current field value.
		comp.to = alpha;
		return comp;
	}
}

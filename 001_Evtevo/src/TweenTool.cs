/*
 * Plays every UITweener in the given tween group on the object, or also on its children, in the
 * chosen direction, then calls Reset on each.
 */
using UnityEngine;

public class TweenTool {
	public static void Play (GameObject go, int tweenGroup = 0, bool inChildren = true, bool forward = true) {
		UITweener[] tweens = inChildren ? go.GetComponentsInChildren<UITweener>() : go.GetComponents<UITweener>();

		if (tweens.Length != 0) {
			for (int i = 0, imax = tweens.Length; i < imax; ++i) {
				UITweener tween = tweens[i];
				
				if (tween.tweenGroup == tweenGroup) {
					tween.Play(forward);
					tween.Reset();
				}
			}
		}
	}
}

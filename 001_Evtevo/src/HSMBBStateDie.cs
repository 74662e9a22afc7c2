/*
 * A death state that, on entry, starts a DieHelper coroutine with four inspector timings (fade-out
 * delay, fade-out length, time held black, fade-in length), each limited by its Range attribute.
 */
using UnityEngine;

[System.Serializable]
public class HSMBBStateDie : HSMBBStateBase<HSMBBStateDie> {
	[Range(0f,5f)][SerializeField] private float _startFadeOut = 1.5f;
	[Range(0f,5f)][SerializeField] private float _fadeOutTime = 1f;
	[Range(0f,2f)][SerializeField] private float _stayBlackTime = 0.5f;
	[Range(0f,5f)][SerializeField] private float _fadeInTime = 0.5f;

	public override void Start() {
		base.Start();
	}

	protected override void Enter() {
		base.Enter();

		// The coroutine runs on this component, so it is tied to this object's lifetime. Exit does
		// not stop it.
		StartCoroutine(DieHelper.DieStuff(_startFadeOut, _fadeOutTime, _stayBlackTime, _fadeInTime, this));
	}

	protected override void Exit() {
		base.Exit();

	}
}

/*
 * On entering, starts the DieHelper.DieStuff coroutine on this component and passes it four
 * inspector timings, each limited in the inspector to the range shown on its field.
 */
using UnityEngine;

public class HSMBMStateDie : HSMBMStateBase<HSMBMStateDie>
{
	[SerializeField]
	[Range(0f, 5f)]
	private float _startFadeOut = 3f;

	[SerializeField]
	[Range(0f, 5f)]
	private float _fadeOutTime = 2f;

	[SerializeField]
	[Range(0f, 2f)]
	private float _stayBlackTime = 1f;

	[SerializeField]
	[Range(0f, 5f)]
	private float _fadeInTime = 1f;

	public override void Start()
	{
		base.Start();
	}

	protected override void Enter()
	{
		base.Enter();
		StartCoroutine(DieHelper.DieStuff(_startFadeOut, _fadeOutTime, _stayBlackTime, _fadeInTime, this));
	}
}

/*
 * On entering, schedules the polled hurt flag to be cleared after the stun time, which lets the
 * hurt-to-idle transition fire. If invulnerability time is positive, it also sets the invulnerable
 * flag at once and schedules it to be cleared after that time.
 */
using UnityEngine;

public class HSMBMStateHurt : HSMBMStateBase<HSMBMStateHurt>
{
	[SerializeField]
	private float _invulnerabilityTime = 0.5f;

	[SerializeField]
	private float _stunTime = 0.5f;

	protected override void Enter()
	{
		base.Enter();
		this.DelayExec(_stunTime, delegate
		{
			Singleton<PlayerPollingStation>.Instance.PlayerValues.Set(PlayerValuesPollingTypeBool.Hurt, false, this);
		}, sceneMusicTimed: false, ignoreIfAlreadyDelayed: false);
		// A zero or negative time skips invulnerability entirely instead of switching it on and
		// off.
		if (_invulnerabilityTime > 0f)
		{
			Singleton<PlayerPollingStation>.Instance.PlayerValues.Set(PlayerValuesPollingTypeBool.Invulnerable, true, this);
			this.DelayExec(_invulnerabilityTime, delegate
			{
				Singleton<PlayerPollingStation>.Instance.PlayerValues.Set(PlayerValuesPollingTypeBool.Invulnerable, false, this);
			}, sceneMusicTimed: false, ignoreIfAlreadyDelayed: false);
		}
	}
}

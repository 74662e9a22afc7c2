/*
 * Respawns the player at the last checkpoint when clicked. The coroutine blacks out the screen and
 * unpauses. It takes the player out of physics and input and resets health, looped sounds, the
 * hurt effect and dialogs. It then asks CheckpointManager to restore and waits for its
 * CheckpointLoaded event. Only after that does it give back collision, movement and input and fade
 * the screen in.
 */
using System.Collections;
using Managers;
using UnityEngine;
using Random = UnityEngine.Random;

public class PAXLoadLastCheckpointOnClick : MonoBehaviour
{
	private bool _respawnLoadFinished;

	private void OnClick()
	{
		this.DelayExec( 0, Do );
	}

	private IEnumerator Do()
	{
		Singleton<FadeUtility>.Instance.FadeOutInstant( Color.black );
		yield return null;
		Singleton<PauseManager>.Instance.TogglePause(); // unpauses game
		Singleton<CameraPollingStation>.Instance.Values.Set( CameraValuesBool.IsFixedPosition, false, this );
		Singleton<CameraPollingStation>.Instance.Values.Set( CameraValuesBool.IsFollowingSpline, false, this );
		PlayerInteractions.Instance.Player.transform.position -= new Vector3( 0f, 500f, 0f ); // move player away temporarily
		// Two physics steps run while the player sits 500 units below its position, before it is
		// stopped, stripped of collision and made kinematic.
		yield return new WaitForFixedUpdate();
		yield return new WaitForFixedUpdate();
		PlayerInteractions.Instance.StopPlayer();
		PlayerInteractions.Instance.Player.collider.enabled = false;
		PlayerInteractions.Instance.Player.rigidbody.isKinematic = true;
		PlayerInteractions.Instance.Player.transform.position += new Vector3( 0f, 500f, 0f ); // restore actual position
		Singleton<PlayerPollingStation>.Instance.PlayerValues.Set( PlayerValuesPollingTypeBool.CanMove, false, this );
		Singleton<PlayerPollingStation>.Instance.Input.Set( BBInputPollingTypeBool.IsActionButtonUsable, false, this );
		Singleton<PlayerPollingStation>.Instance.Input.Set( BBInputPollingTypeBool.IsAttackButtonUsable, false, this );
		Singleton<PlayerPollingStation>.Instance.Input.Set( BBInputPollingTypeBool.IsUseButtonUsable, false, this );
		Singleton<PlayerPollingStation>.Instance.PlayerValues.Set( PlayerValuesPollingTypeBool.IsDead, false, this );
		Singleton<PlayerPollingStation>.Instance.PlayerValues.Set( PlayerValuesPollingTypeFloat.Health, PlayerInteractions.Instance.RespawnHeatlthPoints, this );
		PlayLoopedSoundEffect.StopAllPlaying();
		Singleton<PostEffectManagerHurt>.Instance.ResetToIdle();
		Singleton<DialogManager>.Instance.ForceCleanUp();
		_respawnLoadFinished = false;
		// The handler is attached before RestoreLastCheckpoint is called, so a CheckpointLoaded
		// raised during that call is still caught. The handler detaches itself, so it runs once
		// per click.
		Singleton<CheckpointManager>.Instance.CheckpointLoaded += InstanceOnCheckpointLoaded;
		Singleton<CheckpointManager>.Instance.RestoreLastCheckpoint( true, false );

		// waitTime counts down from one second during the load, and whatever remains is waited
		// afterwards, so the black screen lasts at least about a second. Example: a 0.3 s load
		// adds a 0.7 s wait, while a 1.5 s load adds none.
		float waitTime = 1f;
		while ( !_respawnLoadFinished )
		{
			yield return null;
			waitTime -= Time.deltaTime;
		}
		if ( waitTime > 0 )
		{
			yield return new WaitForSeconds( waitTime );
		}
		yield return null;
		// Collision, physics and input come back only after the checkpoint has loaded and one more
		// frame has passed.
		PlayerInteractions.Instance.Player.collider.enabled = true;
		PlayerInteractions.Instance.Player.rigidbody.isKinematic = false;
		Singleton<PlayerPollingStation>.Instance.PlayerValues.Set( PlayerValuesPollingTypeBool.CanMove, true, this );
		Singleton<PlayerPollingStation>.Instance.Input.Set( BBInputPollingTypeBool.IsActionButtonUsable, true, this );
		Singleton<PlayerPollingStation>.Instance.Input.Set( BBInputPollingTypeBool.IsAttackButtonUsable, true, this );
		Singleton<PlayerPollingStation>.Instance.Input.Set( BBInputPollingTypeBool.IsUseButtonUsable, true, this );
		Singleton<FadeUtility>.Instance.FadeIn( 1 );
	}

	private void InstanceOnCheckpointLoaded()
	{
		Singleton<CheckpointManager>.Instance.CheckpointLoaded -= InstanceOnCheckpointLoaded;
		_respawnLoadFinished = true;
	}
}

/*
 * Runs the player's death and respawn as a coroutine. It locks physics and input, fades to black,
 * restores the last checkpoint while the screen is black, waits for the checkpoint manager to
 * report the load, then fades back in and hands control back. Health is refilled alongside by a
 * second coroutine started on the player's MonoBehaviour. A static flag is the only link between
 * the checkpoint callback and the waiting loop. PreRespawn is raised before the checkpoint is
 * restored, and Respawn just before the fade-in.
 */
using System;
using UnityEngine;
using System.Collections;

public class DieHelper
{
    /// <summary>
    /// Cleared just before subscribing to CheckpointLoaded and set by InstanceOnCheckpointLoaded;
    /// the wait loop in DieStuff polls it once per frame.
    /// </summary>
    private static bool _respawnLoadFinished;

    public static event Action PreRespawn;

    public static event Action Respawn;

    private static void OnPreRespawn()
    {
        if (PreRespawn != null)
        {
            PreRespawn();
        }
    }

    private static void OnRespawn()
    {
        if (Respawn != null)
        {
            Respawn();
        }
    }

    /// <summary>
    /// Must be run with StartCoroutine, since it yields; all durations are in seconds. It takes at
    /// least startFadeOut + fadeOutTime + stayBlackTime + fadeInTime. It takes longer when the
    /// checkpoint load outlasts half of stayBlackTime.
    /// </summary>
    public static IEnumerator DieStuff(float startFadeOut, float fadeOutTime, float stayBlackTime, float fadeInTime, HSMState state)
    {
        if (InputDeviceManager.IsTouch)
        {
            Singleton<TouchInputManager>.Instance.CancelTapMovement();
        }

        // Kinematic for the whole sequence so physics cannot move the body; it is switched back
        // only at the very end.
        PlayerInteractions.Instance.Player.rigidbody.isKinematic = true;
        PlayerInteractions.Instance.StopPlayer();
        PlayLoopedSoundEffect.StopAllPlaying();
        PlayerInteractions.Instance.DropPickupForced();
        PlayerInteractions.Instance.StopRotatingWall();
        Singleton<SoundInfoModeManager>.Instance.StopSoundInfoMode();
        Singleton<CameraKillTriggerAdjustments>.Instance.EnableTrigger(false, false, false, false);
        Singleton<PlayerPollingStation>.Instance.PlayerValues.Set(PlayerValuesPollingTypeFloat.SoundSourceTimer, 0f, state);

        // Read now so FadeHealth, started below, knows the value to climb to.
        var respawnHitPoints = Singleton<PlayerPollingStation>.Instance.PlayerValues.Get(PlayerValuesPollingTypeFloat.RespawnHitPoints, state);

        Singleton<PlayerPollingStation>.Instance.Input.Set(BBInputPollingTypeBool.IsActionButtonUsable, false, state);
        Singleton<PlayerPollingStation>.Instance.Input.Set(BBInputPollingTypeBool.IsAttackButtonUsable, false, state);
        Singleton<PlayerPollingStation>.Instance.Input.Set(BBInputPollingTypeBool.IsUseButtonUsable, false, state);
        yield return new WaitForSeconds(startFadeOut);
        Singleton<FadeUtility>.Instance.FadeOut(Color.black, fadeOutTime);
        // Started on the player's MonoBehaviour because this static class cannot host a coroutine;
        // it runs in parallel with the fade.
        PlayerInteractions.Instance.StartCoroutine(FadeHealth(respawnHitPoints, state));
        yield return new WaitForSeconds(fadeOutTime);

        Singleton<PlayerPollingStation>.Instance.PlayerValues.Set(PlayerValuesPollingTypeBool.CanMove, false, state);
        Singleton<CameraPollingStation>.Instance.Values.Set(CameraValuesBool.IsFixedPosition, false, state);
        Singleton<CameraPollingStation>.Instance.Values.Set(CameraValuesBool.IsFollowingSpline, false, state);

        // The player spends two fixed-update steps 500 units below its death spot before the
        // collider is switched off. Only then is the position put back.
        PlayerInteractions.Instance.Player.transform.position -= new Vector3(0, 500, 0);
        yield return new WaitForFixedUpdate();
        yield return new WaitForFixedUpdate();
        PlayerInteractions.Instance.Player.collider.enabled = false;
        PlayerInteractions.Instance.Player.transform.position += new Vector3(0, 500, 0);

        // The first half of the black time passes before respawn work; the second half becomes the
        // budget tracked in time below.
        yield return new WaitForSeconds(stayBlackTime / 2f);
        OnPreRespawn();
        Singleton<PlayerPollingStation>.Instance.PlayerValues.Set(PlayerValuesPollingTypeBool.IsDead, false, state);
        PlayerInteractions.Instance.StopPlayer();
        Singleton<CheckpointManager>.Instance.RestoreLastCheckpoint(true, false);
        PlayLoopedSoundEffect.StopAllPlaying();
        Singleton<PostEffectManagerHurt>.Instance.ResetToIdle();
        _respawnLoadFinished = false;
        Singleton<CheckpointManager>.Instance.CheckpointLoaded += InstanceOnCheckpointLoaded;
        Singleton<DialogManager>.Instance.ForceCleanUp();
        float time = stayBlackTime / 2f;

        // Example: stayBlackTime 2 gives a 1-second budget; if the load takes 0.4 s, 0.6 s is
        // still waited below. A load slower than 1 s drives time negative, and the extra wait is
        // skipped.
        while (!_respawnLoadFinished)
        {
            yield return null;
            time -= Time.deltaTime;
        }

        if (time > 0f)
        {
            yield return new WaitForSeconds(time);
        }

        yield return null;
        OnRespawn();
        Singleton<FadeUtility>.Instance.FadeIn(fadeInTime);
        yield return new WaitForSeconds(fadeInTime);

        // Tap movement is cancelled again, as at the start, right before movement and buttons are
        // re-enabled.
        if (InputDeviceManager.IsTouch)
        {
            Singleton<TouchInputManager>.Instance.CancelTapMovement();
        }

        PlayerInteractions.Instance.HidePlayer(false);
        PlayerInteractions.Instance.Player.collider.enabled = true;
        PlayerInteractions.Instance.Player.rigidbody.isKinematic = false;
        Singleton<PlayerPollingStation>.Instance.PlayerValues.Set(PlayerValuesPollingTypeBool.CanMove, true, state);
        Singleton<PlayerPollingStation>.Instance.Input.Set(BBInputPollingTypeBool.IsActionButtonUsable, true, state);
        Singleton<PlayerPollingStation>.Instance.Input.Set(BBInputPollingTypeBool.IsAttackButtonUsable, true, state);
        Singleton<PlayerPollingStation>.Instance.Input.Set(BBInputPollingTypeBool.IsUseButtonUsable, true, state);
    }

    /// <summary>
    /// Raises health from 0 by 500 per second, one step per frame, then writes the exact target so
    /// the last step cannot overshoot. At 60 fps each step adds about 8.3, so a target of 100 takes
    /// about 12 frames. The do-while always waits at least one frame and writes 0 once, even for a
    /// target of 0.
    /// </summary>
    private static IEnumerator FadeHealth(float respawnHealthpoints, HSMState state)
    {
        float currentHealth = 0f;

        do
        {
            yield return null;
            Singleton<PlayerPollingStation>.Instance.PlayerValues.Set(PlayerValuesPollingTypeFloat.Health, currentHealth, state);
            currentHealth += 500f * Time.deltaTime;
        }
        while (currentHealth < respawnHealthpoints);

        Singleton<PlayerPollingStation>.Instance.PlayerValues.Set(PlayerValuesPollingTypeFloat.Health, respawnHealthpoints, state);
    }

    /// <summary>
    /// Removes itself first so the handler runs once per death and ignores later checkpoint loads.
    /// </summary>
    private static void InstanceOnCheckpointLoaded()
    {
        Singleton<CheckpointManager>.Instance.CheckpointLoaded -= InstanceOnCheckpointLoaded;
        _respawnLoadFinished = true;
    }

}

/*
 * Animation state for swimming that keeps the visual vehicle aligned with the physics body. On
 * enter and on every execute it rotates the vehicle to the physics orientation plus 90 degrees and
 * moves it to the player position; on exit it only rotates. With beat sync on, the clip speed is
 * scaled so one loop lasts a set number of beats. On enter the clip is then started at the point
 * matching the current beat phase, read from HSMBBAnimationStateZero.
 */
using UnityEngine;

public class HSMBBAnimationStateSwim : HSMBBAnimationStateBase<HSMBBAnimationStateSwim>
{
    [SerializeField]
    private PlayableAnimation _animationValues;

    [SerializeField]
    private bool _syncToBeat;

    [SerializeField]
    private float _animationDurationInBeats;

    [SerializeField]
    private float _animationStartOffset;

    /// <summary>
    /// Clip length divided by the wanted loop duration. It serves as the playback speed and
    /// converts seconds into clip time in Enter. It stays 0 when _syncToBeat is off, so Enter then
    /// sets time 0.
    /// </summary>
    private float _timeFactor;

    public override void Start()
    {
        base.Start();

        if (_animationValues.AnimationClip)
        {
            Singleton<BBAnimationController>.Instance.SetLayer(_animationValues);
            Singleton<BBAnimationController>.Instance.SetSpeed(_animationValues);
        }

        if (_syncToBeat)
        {
            // Example: a 1.0 s clip, BeatTime 0.5 and 4 beats give 1.0 / 2.0 = 0.5. That is half
            // speed, so one loop spans the 2 s of four beats.
            _timeFactor = _animationValues.AnimationClip.length / (AudioSequencer.Instance.BeatTime * _animationDurationInBeats);
            _animationValues.Speed = _timeFactor;
        }
    }

    protected override void Enter()
    {
        base.Enter();
        Singleton<BBAnimationController>.Instance.Crossfade(_animationValues, CrossfadeTime);
        var angle = Singleton<PlayerPollingStation>.Instance.PlayerValues.Get(PlayerValuesPollingTypeFloat.PhysicsOrientationAngle, this);
        Singleton<BBAnimationVehicle>.Instance.AdjustAligmentImproved(90);
        Singleton<BBAnimationVehicle>.Instance.RotateImproved(angle + 90f);
        Singleton<BBAnimationVehicle>.Instance.MoveToPosition(Singleton<PlayerPollingStation>.Instance.PlayerValues.Get(PlayerValuesPollingTypeVector3.Position, this));
        // Seconds since the last beat, plus (Beats mod loop length) whole beats in seconds, plus
        // the offset, all scaled into clip time. Example: Beats 10, loop 4, BeatTime 0.5, 0.1 s
        // since the beat, offset 0 gives 0.1 + 2 × 0.5 = 1.1 s. Times 0.5, that is 0.55.
        Singleton<BBAnimationController>.Instance.SetTime(_animationValues.Name, (HSMBBAnimationStateZero.Instance.TimeSinceLastBeat + HSMBBAnimationStateZero.Instance.Beats % _animationDurationInBeats * AudioSequencer.Instance.BeatTime + _animationStartOffset) * _timeFactor);
    }

    protected override void Execute()
    {
        base.Execute();

        var angle = Singleton<PlayerPollingStation>.Instance.PlayerValues.Get(PlayerValuesPollingTypeFloat.PhysicsOrientationAngle, this);
        Singleton<BBAnimationVehicle>.Instance.AdjustAligmentImproved(90);
        Singleton<BBAnimationVehicle>.Instance.RotateImproved(angle + 90f);
        Singleton<BBAnimationVehicle>.Instance.MoveToPosition(Singleton<PlayerPollingStation>.Instance.PlayerValues.Get(PlayerValuesPollingTypeVector3.Position, this));
    }

    protected override void Exit()
    {
        base.Exit();

        var angle = Singleton<PlayerPollingStation>.Instance.PlayerValues.Get(PlayerValuesPollingTypeFloat.PhysicsOrientationAngle, this);
        Singleton<BBAnimationVehicle>.Instance.AdjustAligmentImproved(90);
        Singleton<BBAnimationVehicle>.Instance.RotateImproved(angle + 90f);
    }
}

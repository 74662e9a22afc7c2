/*
 * Animation state for standard punches. Each entry steps to the next clip in a fixed array,
 * wrapping back to the start, crossfades it and places the animation vehicle. After a configured
 * delay it triggers that punch's swoosh effect. Execute keeps the vehicle aligned, rotated and
 * positioned every frame.
 */
using UnityEngine;

public class HSMBBAnimationStateAttackStandard : HSMBBAnimationStateBase<HSMBBAnimationStateAttackStandard> {
    [SerializeField]
    private PlayableAnimationStandardPunches[] _normalPunches;

    [SerializeField]
    private float _effectDelay;

    private PlayableAnimationStandardPunches _currentAnimation;
    /// <summary>
    /// Index of the punch for the next entry; it is always inside the array after Enter wraps it.
    /// </summary>
    private int _normalPunchIndex;

    public override void Start()
    {
        base.Start();

        // Set animation speeds
        foreach (PlayableAnimation anim in _normalPunches)
        {
            Singleton<BBAnimationController>.Instance.SetSpeed(anim);
        }
    }

    protected override void Enter()
    {
        base.Enter();

        Singleton<BBAnimationVehicle>.Instance.AdjustAligmentImproved(-90f);

        // Post-increment followed by a wrap check; with 3 punches, successive entries play 0, 1,
        // 2, 0. An empty array would throw here.
        _currentAnimation = _normalPunches[_normalPunchIndex++];

        if (_normalPunchIndex >= _normalPunches.Length)
        {
            _normalPunchIndex = 0;
        }

        Singleton<BBAnimationController>.Instance.Crossfade(_currentAnimation, CrossfadeTime);

        // Sets the BBAnimationVehicle's position to BBControl's position
        Singleton<BBAnimationVehicle>.Instance.MoveToPosition(Singleton<PlayerPollingStation>.Instance.PlayerValues.Get(PlayerValuesPollingTypeVector3.Position, this));

        // The lambda reads _currentAnimation and the alignment when it fires, not when it is
        // scheduled.
        this.DelayExec(_effectDelay, () => { TriggerSwooshEffect(_currentAnimation, Singleton<PlayerPollingStation>.Instance.PlayerValues.Get(PlayerValuesPollingTypeBool.AnimationAlignmentRight, this)); });
    }

    protected override void Execute()
    {
        base.Execute();

        // Get the physic's orientation angle
        float angle = Singleton<PlayerPollingStation>.Instance.PlayerValues.Get(PlayerValuesPollingTypeFloat.PhysicsOrientationAngle, this);

        // Sets the BBAnimationVehicle's rotation to BBControl's rotation
        Singleton<BBAnimationVehicle>.Instance.AdjustAligmentImproved(-90f);
        Singleton<BBAnimationVehicle>.Instance.RotateImproved(angle + 90f);

        // Sets the BBAnimationVehicle's position to BBControl's position
        Singleton<BBAnimationVehicle>.Instance.MoveToPosition(Singleton<PlayerPollingStation>.Instance.PlayerValues.Get(PlayerValuesPollingTypeVector3.Position, this));
    }

    private void TriggerSwooshEffect(PlayableAnimationStandardPunches currentAnimation, bool alignmentRight)
    {
        // Falls back to a horizontal direction when there is almost no hit direction after idle,
        // then places the right or left swoosh in the same way as the combo state.
        Vector3 direction = Singleton<AttackControllerManager>.Instance.HitDirection;

        //If there is no registerdHit and the last state was idle, we will trigger the Swoosh in the direction of the punch
        if (Singleton<PlayerPollingStation>.Instance.LastState == HSMBBStateIdle.Instance && direction.sqrMagnitude < 0.2f)
        {
            // A squared length under 0.2 means a length under about 0.45; the fallback is the unit
            // x axis, with its sign set by alignment.
            if (Singleton<PlayerPollingStation>.Instance.PlayerValues.Get(PlayerValuesPollingTypeBool.AnimationAlignmentRight, this))
            {
                direction = new Vector3(1.0f, 0.0f, 0.0f);
            }
            else
            {
                direction = new Vector3(-1.0f, 0.0f, 0.0f);
            }
        }

        SwooshEffect currentEffect = null;
        Vector3 pos = Singleton<PlayerPollingStation>.Instance.PlayerValues.Get(PlayerValuesPollingTypeVector3.Position, this);

        // Returns without triggering anything if the chosen effect has no object.
        if (alignmentRight)
        {
            currentEffect = currentAnimation.SwooshEffectRight;

            if (currentEffect.GameObjectWithEffect == null)
            {
                return;
            }

            currentEffect.GameObjectWithEffect.SetObjectOrientation(direction);
            pos += currentEffect.GameObjectWithEffect.transform.forward * currentEffect.UpperOffset;
        }
        else
        {
            currentEffect = currentAnimation.SwooshEffectLeft;

            if (currentEffect.GameObjectWithEffect == null)
            {
                return;
            }

            // The left effect faces the opposite direction, and its UpperOffset is subtracted.
            currentEffect.GameObjectWithEffect.SetObjectOrientation(-direction);
            pos -= currentEffect.GameObjectWithEffect.transform.forward * currentEffect.UpperOffset;
        }

        // These offsets use the effect object's axes after SetObjectOrientation has rotated it.
        pos += currentEffect.GameObjectWithEffect.transform.right * currentEffect.FowardOffset;
        pos += currentEffect.GameObjectWithEffect.transform.up * currentEffect.Depth;
        currentEffect.GameObjectWithEffect.transform.position = pos;
        currentEffect.GameObjectWithEffect.Trigger(this);
    }
}

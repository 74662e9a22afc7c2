/*
 * Animation state for combo attacks. On entry it picks a clip from the current attack callback
 * data, publishes that clip's state-change time, restarts and crossfades the clip, and places the
 * animation vehicle. After a configured delay it spawns a swoosh effect placed around the player.
 * The clip depends on the data type (combo or combo dash), on whether the hit succeeded, and on
 * the current hit count compared with the hits needed to destroy. Execute keeps the vehicle
 * rotated and positioned from the player's physics every frame.
 */
using UnityEngine;

public class HSMBBAnimationStateAttackCombo : HSMBBAnimationStateBase<HSMBBAnimationStateAttackCombo> {
    [SerializeField]
    private PlayableAnimationTimeDependent[] _comboPunches;
    [SerializeField]
    private PlayableAnimationTimeDependent _comboPunchFail;
    [SerializeField]
    private PlayableAnimationTimeDependent _comboPunchFinal;
    [SerializeField]
    private PlayableAnimationTimeDependent _comboDashFail;
    [SerializeField]
    private PlayableAnimationTimeDependent _comboDashSucces;

    /// <summary>
    /// Delay passed to DelayExec before the swoosh effect fires.
    /// </summary>
    [SerializeField]
    private float _effectDelay;

    /// <summary>
    /// Set by ChooseAnimation and read by the delayed swoosh callback when that callback runs, so a
    /// new entry before the delay ends makes the earlier callback use the newer clip.
    /// </summary>
    private PlayableAnimationTimeDependent _currentAnimation;
    private int _comboPunchIndex;

    public override void Start()
    {
        base.Start();

        // Set animation speeds
        foreach (PlayableAnimationTimeDependent anim in _comboPunches)
        {
            Singleton<BBAnimationController>.Instance.SetSpeed(anim);
        }

        Singleton<BBAnimationController>.Instance.SetSpeed(_comboPunchFail);
        Singleton<BBAnimationController>.Instance.SetSpeed(_comboPunchFinal);
        Singleton<BBAnimationController>.Instance.SetSpeed(_comboDashFail);
        Singleton<BBAnimationController>.Instance.SetSpeed(_comboDashSucces);
    }

    protected override void Enter()
    {
        base.Enter();
        
        // Must run before the next line, which reads StateChangeTime from the chosen clip.
        ChooseAnimation();

        Singleton<PlayerPollingStation>.Instance.PlayerValues.Set(PlayerValuesPollingTypeFloat.AnimationStateChangeTime, _currentAnimation.StateChangeTime, this);

        Singleton<BBAnimationController>.Instance.Rewind(_currentAnimation);
        Singleton<BBAnimationController>.Instance.Crossfade(_currentAnimation, CrossfadeTime);

        Singleton<BBAnimationVehicle>.Instance.MoveToPosition(Singleton<PlayerPollingStation>.Instance.PlayerValues.Get(PlayerValuesPollingTypeVector3.Position, this));

        // The alignment flag is read inside the lambda, so it reflects the moment the effect
        // fires, not the moment of entry.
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

    private void ChooseAnimation()
    {
        // Only the first callback entry is used, so the list must contain at least one element.
        AttackCallbackData callbackData = Singleton<AttackControllerManager>.Instance.CurrentCallbackData[0];

        if (callbackData is AttackCallbackDataCombo)
        {
            AttackCallbackDataCombo dataCombo = (AttackCallbackDataCombo)callbackData;

            if (!dataCombo.SuccessfulHit)
            {
                _currentAnimation = _comboDashFail;
            }
            else if (dataCombo.CurrentComboHit >= dataCombo.ComboHitsToDestroy)
            {
                _currentAnimation = _comboPunchFinal;
            }
            else
            {
                // The hit count wraps around the punch array; for example, with 3 punches, hit 4
                // plays index 1.
                _currentAnimation = _comboPunches[dataCombo.CurrentComboHit % _comboPunches.Length];
            }
        }
        else if (callbackData is AttackCallbackDataComboDash)
        {
            AttackCallbackDataComboDash dataComboDash = (AttackCallbackDataComboDash)callbackData;

            // On the first dash hit (count 1 or less) a dash clip plays; on later hits a punch,
            // fail or final clip plays.
            if (dataComboDash.CurrentComboHit > 1)
            {
                if (!dataComboDash.SuccessfulHit)
                {
                    _currentAnimation = _comboPunchFail;
                }
                else if (dataComboDash.CurrentComboHit >= dataComboDash.ComboHitsToDestroy)
                {
                    _currentAnimation = _comboPunchFinal;
                }
                else
                {
                    // The int overload of Random.Range excludes its upper bound, so with 3 punches
                    // this yields index 0 or 1.
                    _currentAnimation = _comboPunches[Random.Range(0, _comboPunches.Length-1)];
                }
            }
            else
            {
                if (dataComboDash.SuccessfulHit)
                {
                    _currentAnimation = _comboDashSucces;
                }
                else
                {
                    _currentAnimation = _comboDashFail;
                }
            }
        }
        else
        {
            // When the data is neither type, _currentAnimation keeps whatever value it held
            // before.
            Debug.LogError("Cannot cast Attack Callback Data");
        }
    }

    /// <summary>
    /// Picks the right or left swoosh by alignment and returns early if that effect has no object.
    /// The right effect faces the hit direction and the left faces the opposite way; the offsets
    /// are then applied along the effect object's own axes.
    /// </summary>
    private void TriggerSwooshEffect(PlayableAnimationTimeDependent currentAnimation, bool alignmentRight)
    {
        Vector3 direction = Singleton<AttackControllerManager>.Instance.HitDirection;
        SwooshEffect currentEffect = null;

        Vector3 pos = Singleton<PlayerPollingStation>.Instance.PlayerValues.Get(PlayerValuesPollingTypeVector3.Position, this);

        if (alignmentRight)
        {
            currentEffect = currentAnimation.SwooshEffectRight;

            if (currentEffect.GameObjectWithEffect == null)
            {
                return;
            }

            // The orientation is set before the transform's forward, right and up axes are read,
            // so the offsets follow the new facing.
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

            currentEffect.GameObjectWithEffect.SetObjectOrientation(-direction);
            pos -= currentEffect.GameObjectWithEffect.transform.forward * currentEffect.UpperOffset;
        }

        // FowardOffset is applied along transform.right and Depth along transform.up, after the
        // signed UpperOffset along forward.
        pos += currentEffect.GameObjectWithEffect.transform.right * currentEffect.FowardOffset;
        pos += currentEffect.GameObjectWithEffect.transform.up * currentEffect.Depth;
        currentEffect.GameObjectWithEffect.transform.position = pos;
        currentEffect.GameObjectWithEffect.Trigger(this);
    }
}

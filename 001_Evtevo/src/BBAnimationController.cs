/*
 * Drives the carry-pickup arm animations and wraps a legacy Animation component so that animation
 * states can play clips by PlayableAnimation. Each frame, Update reads whether a pickup is carried
 * and whether the idle animation state has been entered, then switches between movement carry,
 * idle carry and none. LateUpdate runs after animation has been applied and overrides the left
 * arm's rotation while movement carry plays. Start must run before any carry clip is blended,
 * because it assigns the clips' layers and limits each clip to one shoulder's hierarchy through
 * mixing transforms.
 */
using UnityEngine;

public class BBAnimationController : Singleton<BBAnimationController> {
    /// <summary>
    /// Says which carry clip currently has weight; None means both carry clips are faded out.
    /// </summary>
    public enum CarryAnimationType : int
    {
        None = 0,
        Movement = 1,
        Idle = 2
    }

    [SerializeField]
    private Animation _animation;

    #region Carry_Animations
    [SerializeField]
    private PlayableAnimation _carryAnimationIdle;
    [SerializeField]
    private PlayableAnimation _carryAnimationMovement;

    [SerializeField]
    private Transform _handLeft;
    [SerializeField]
    private Transform _handRight;

    [SerializeField]
    private Transform _shoulderLeft;
    [SerializeField]
    private Transform _shoulderRight;
    /// <summary>
    /// First child of the left shoulder, found in Start; LateUpdate sets its rotation directly
    /// during movement carry.
    /// </summary>
    private Transform _armRotateLeft;

    /// <summary>
    /// Returns the left hand while movement carry plays and the right hand otherwise, including
    /// when no carry clip plays.
    /// </summary>
    public Transform Hand { get { return (CarryAnimationPlaying == CarryAnimationType.Movement)? _handLeft : _handRight; } }
    public CarryAnimationType CarryAnimationPlaying { get; private set; }

    /// <summary>
    /// Kept in 0..1 by the Range attribute, so PickupLerpFactor also stays in 0..1; for example 0.3
    /// gives a lerp factor of 0.7.
    /// </summary>
    [SerializeField, Range(0f, 1f)]
    private float _pickupSmoothFactor = 0.3f;

    public float PickupLerpFactor { get { return 1 - _pickupSmoothFactor; } }
    #endregion

    void Start()
    {
        SetLayer(_carryAnimationMovement);
        SetLayer(_carryAnimationIdle);

        // Mixing transforms make the movement clip animate only the left shoulder and the idle
        // clip only the right shoulder, so other clips can keep driving the rest of the body.
        _animation[_carryAnimationMovement.Name].AddMixingTransform(_shoulderLeft);
        _animation[_carryAnimationIdle.Name].AddMixingTransform(_shoulderRight);

        // Requires the left shoulder to have at least one child.
        _armRotateLeft = _shoulderLeft.GetChild(0);
    }

    void Update()
    {
        // Carry clips play only while a pickup is carried and the player is not in the rotate
        // state; in any other case the carry clip is faded out.
        if (Singleton<PlayerPollingStation>.Instance.PlayerValues.Get(PlayerValuesPollingTypeBool.CarryingPickup, this) &&
            Singleton<PlayerPollingStation>.Instance.CurrentState != HSMBBStateRotate.Instance)
        {
            // Comparing with CarryAnimationPlaying first means StartCarryAnimation runs only when
            // the wanted clip changes, not on every frame.
            if (CarryAnimationPlaying != CarryAnimationType.Movement && !HSMBBAnimationStateIdle.Instance.Entered)
            {
                StartCarryAnimation(CarryAnimationType.Movement);
            }

            if (CarryAnimationPlaying != CarryAnimationType.Idle && HSMBBAnimationStateIdle.Instance.Entered)
            {
                StartCarryAnimation(CarryAnimationType.Idle);
            }
        }
        else
        {
            if (CarryAnimationPlaying != CarryAnimationType.None)
            {
                StopCarryAnimation();
            }
        }
    }

    void LateUpdate()
    {
        // Skipped in the paddle state, so the clip's own arm pose shows there.
        if (CarryAnimationPlaying == CarryAnimationType.Movement && Singleton<PlayerPollingStation>.Instance.CurrentState != HSMBBStatePaddle.Instance)
        {
            bool leftRight = Singleton<PlayerPollingStation>.Instance.PlayerValues.Get(PlayerValuesPollingTypeBool.AnimationAlignmentRight, this);

            if (leftRight)
            {
                float angle = Singleton<PlayerPollingStation>.Instance.PlayerValues.Get(PlayerValuesPollingTypeFloat.PhysicsOrientationAngle, this);

                // Maps 180..360 to -180..0 before doubling; for example 270 becomes -90, which
                // gives a yaw of -180.
                if (angle > 180)
                {
                    angle = angle - 360f;
                }

                _armRotateLeft.rotation = Quaternion.Euler(340f, angle * 2f, 180f);
            }
            else
            {
                // When not aligned right, a fixed yaw of 180 is used instead of the orientation
                // angle.
                _armRotateLeft.rotation = Quaternion.Euler(340f, 180f, 180f);
            }
        }
    }

    /// <summary>
    /// Returns the result of Animation.Play, which is false when the clip cannot be played.
    /// </summary>
    public bool Play(PlayableAnimation anim)
    {
        return _animation.Play(anim.Name);
    }

    public void Crossfade(PlayableAnimation anim, float crossfadeTime = 0.1f)
    {
        _animation.CrossFade(anim.Name, crossfadeTime);
    }

    public void Rewind(PlayableAnimation anim)
    {
        _animation.Rewind(anim.Name);
    }

    public void Stop(PlayableAnimation anim)
    {
        _animation.Stop(anim.Name);
    }

    /// <summary>
    /// Copies the layer configured on the PlayableAnimation onto the clip's state; a clip name
    /// missing from the Animation component fails here.
    /// </summary>
    public void SetLayer(PlayableAnimation anim)
    {
        _animation[anim.Name].layer = anim.Layer;
    }

    public void SetSpeed(PlayableAnimation anim)
    {
        _animation[anim.Name].speed = anim.Speed;
    }

    public void SyncLayer(int layer)
    {
        _animation.SyncLayer(layer);
    }

    /// <summary>
    /// Takes a raw clip name rather than a PlayableAnimation, unlike the other wrappers.
    /// </summary>
    public void SetTime(string animName, float time)
    {
        _animation[animName].time = time;
    }

    private void StartCarryAnimation(CarryAnimationType type, float fadeTime = 0.1f)
    {
        // Both carry clips drop to weight 0 at once before the new one fades in to weight 1, so at
        // most one carry clip has weight.
        StopCarryAnimation(0);

        switch (type)
        {
            case CarryAnimationType.Movement:
                _animation.Blend(_carryAnimationMovement.Name, 1, fadeTime);
                break;

            case CarryAnimationType.Idle:
                _animation.Blend(_carryAnimationIdle.Name, 1, fadeTime);
                break;
            // For None, both clips stay stopped and the state is recorded as None.
            default:
                break;
        }

        CarryAnimationPlaying = type;
    }

    /// <summary>
    /// Fades out both carry clips regardless of which one is playing.
    /// </summary>
    private void StopCarryAnimation(float fadeTime = 0.1f)
    {
        _animation.Blend(_carryAnimationMovement.Name, 0, fadeTime);
        _animation.Blend(_carryAnimationIdle.Name, 0, fadeTime);

        CarryAnimationPlaying = CarryAnimationType.None;
    }
}

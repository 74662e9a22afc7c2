/*
 * Swimming state for the player vehicle. Each Execute checks whether input forces apply, turns the
 * vehicle toward the held direction, then adds a force of that direction times _swimSpeed and
 * applies external force. Separately, Start maps _startBeat to a beat divisor. AudioSequencer beat
 * callbacks reset _beatTime on matching beats, and Update adds frame time to it while Entered is
 * true.
 */
using Holoville.HOTween.Core;
using UnityEngine;
using InputKit;

#pragma warning disable 168


/// <summary>
/// State used for swimming
/// </summary>
public class HSMBBStateSwim : HSMBBStateBase<HSMBBStateSwim>
{
	#region Static

    #endregion

    /// <summary>
    /// Picked in the inspector through _startBeat; Start turns each value into a divisor from 1 to
    /// 4 for incoming beat numbers.
    /// </summary>
    public enum SwimBeatListen
    {
        Every,
        EverySecond,
        EveryThird,
        EveryFourth
    }
    #region Enums

    #endregion

    #region Interfaces

    #endregion

    #region Structs

    #endregion

    #region Classes

    #endregion

    #region Delegates

    #endregion

    #region Events

    #endregion

    #region Fields


    [SerializeField]
    private AnimationCurve _inputForceMultiplier;
    [SerializeField]
    private AudioTrack _audioTrack;

    [SerializeField]
    private SwimBeatListen _startBeat = SwimBeatListen.EverySecond;

    [SerializeField]
    private float _turnAngle = 90;

    [SerializeField]
    private float _maxDegreesDeltaExecute = 100;

    [SerializeField]
    private float _maxDegreesDeltaExecuteTouch = 360;

    [SerializeField]
    private float _swimSpeed = 20;

    /// <summary>
    /// Divisor for beat numbers, set only in Start. It is 0 until Start runs, and an integer modulo
    /// by 0 throws.
    /// </summary>
    private int _maxBeatIndex;
    private float _beatTime;

    #endregion

    #region Properties

    
    #endregion

	#region Methods

    public override void Start()
    {
        base.Start();
        AudioSequencer.AddBeatEvent(OnAudioSequencerEvent);

        _beatTime = 0;
        switch (_startBeat)
        {
            case SwimBeatListen.Every:
                _maxBeatIndex = 1;
                break;
            case SwimBeatListen.EverySecond:
                _maxBeatIndex = 2;
                break;
            case SwimBeatListen.EveryThird:
                _maxBeatIndex = 3;
                break;
            case SwimBeatListen.EveryFourth:
                _maxBeatIndex = 4;
                break;
            default:
                break;
        }
    }

    void Update()
    {
        if (Entered)
        {
            // Time.deltaTime adds up only while Entered is true, so _beatTime counts time spent in
            // this state since the last matching beat.
            _beatTime += Time.deltaTime;
        }
    }

	public void OnEnable()
    {
        AudioSequencer.AddBeatEvent(OnAudioSequencerEvent);
    }
	public override void OnDisable()
    {
        base.OnDisable();
        AudioSequencer.RemoveBeatEvent(OnAudioSequencerEvent);
    }
    public void OnDestroy()
    {
        AudioSequencer.RemoveBeatEvent(OnAudioSequencerEvent);
    }

    #region static

    #endregion

    #region private

    #endregion

    #region protected
    protected override void Enter()
    {
        base.Enter();
    }
    protected override void Execute()
    {
        base.Execute();

        // compute direction
        Vector3 inputForce = Vector3.zero;
        if (Singleton<PlayerPollingStation>.Instance.PlayerValues.Get(PlayerValuesPollingTypeBool.RespondToInputForces, this))
        {
            Vector3 directionToRotate = Singleton<PlayerPollingStation>.Instance.Input.Get(BBInputPollingTypeVector3.DirectionVector, this);

            if (UpdateLastDirectionVector(directionToRotate))
            {
                inputForce = directionToRotate * _swimSpeed;
                // Vector3.Angle returns 0 to 180 degrees. With right along (1,0,0), a direction of
                // (-1,0,0) gives 180, which is above the default 90, so the orientation snaps. A
                // direction of (0,1,0) gives exactly 90 and takes the gradual path.
                if (Vector3.Angle(BB_Vehicle.Instance.transform.right, directionToRotate) > _turnAngle)
                {
                    BB_Vehicle.Instance.SetOrientation(directionToRotate);
                }
                else
                {
                    // The touch limit of 360 versus 100 lets touch input turn further in one call.
                    BB_Vehicle.Instance.AdjustOrientation(directionToRotate, InputDeviceManager.IsTouch ? _maxDegreesDeltaExecuteTouch : _maxDegreesDeltaExecute);
                }
            }
        }

        // Runs even when input is ignored, with a zero force in that case, so external force is
        // still applied on every Execute.
        BB_Vehicle.Instance.AddInputForce(inputForce);
        BB_Vehicle.Instance.ApplyExternalForce();
    }

    public void OnAudioSequencerEvent(int beat)
    {
        // With EverySecond the divisor is 2, so beats 2, 4 and 6 reset _beatTime, while beats 1, 3
        // and 5 leave it running.
        if (beat % _maxBeatIndex == 0)
        {
            _beatTime = 0.0f;
        }
    }

	#endregion
	#endregion
}

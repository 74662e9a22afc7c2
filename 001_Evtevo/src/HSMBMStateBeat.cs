/*
 * Beat-driven movement state. A timer counts up each physics step and resets to zero on every
 * audio beat, and Execute samples the active movement curves at that time. The curve set switches
 * between touch and non-touch data whenever the input device flag changes. On a beat, while
 * entered, the _onBeat object is turned along the input direction and triggered.
 */
using UnityEngine;

public class HSMBMStateBeat : HSMBMStateBase<HSMBMStateBeat>
{
    [SerializeField]
    private BeatmobileMovmentData _movementData;
    [SerializeField]
    private BeatmobileMovmentData _movementDataTouch;

	[SerializeField]
	private float _bounceBackVelocity = 0.0f;

	[SerializeField]
	private GameObject _onBeat;

    private float _timeBeat = 0.0f;

    private BeatmobileMovmentData _movementDataToUse;
    public override void Start()
    {
        base.Start();

        InputDeviceManager.IsTouchChanged += SetMovementData;
        SetMovementData(InputDeviceManager.IsTouch);
	
		// An empty drag curve is replaced by a single zero key, so the curve has a key to
		// evaluate.
		if(_movementData.DragForceMagnitude.length == 0)
		{
			_movementData.DragForceMagnitude = new AnimationCurve(new Keyframe[]{new Keyframe(0,0)});
		}
		if(_movementDataTouch.DragForceMagnitude.length == 0)
		{
			_movementDataTouch.DragForceMagnitude = new AnimationCurve(new Keyframe[]{new Keyframe(0,0)});
		}
    }

    private void SetMovementData(bool b)
    {
		_movementDataToUse = b ? _movementDataTouch : _movementData;
    }

    void OnEnable()
    {
        this.DelayExec(0.0f, () => AudioSequencer.AddBeatEvent(OnAudioBeat));
    }

    public override void OnDisable()
    {
        base.OnDisable();
        AudioSequencer.RemoveBeatEvent(OnAudioBeat);
    }

    void FixedUpdate()
    {
        // In FixedUpdate, Time.deltaTime returns the fixed step, so _timeBeat counts seconds since
        // the last beat; with 0.02 s steps, five steps after a beat it reads 0.1.
        _timeBeat += Time.deltaTime;
    }

    protected override void Enter()
    {
        base.Enter();
    }
    protected override void Execute()
    {
        base.Execute();
		
        // The direction input is scaled by the multiplier curve at the beat timer and passed, with
        // the drag curve's value, to HSMBMStateZero's UpdateMovement.
        HSMBMStateBase<HSMBMStateZero>.Instance.UpdateMovement(Singleton<PlayerPollingStation>.Instance.Input.Get(BBInputPollingTypeVector3.DirectionVector,this) * _movementDataToUse.InputForceMultiplier.Evaluate(_timeBeat),_movementDataToUse.DragForceMagnitude.Evaluate(_timeBeat));
		
        HSMBeatmobileVehicle.Instance.SetOrientation(InputDeviceManager.GetViewDependentDirection(Vector3.right));
		
        if(Singleton<PlayerPollingStation>.Instance.PlayerValues.Get(PlayerValuesPollingTypeBool.IsCollisionDetected,this))
        {
			
        }
    }

    void OnDestroy()
    {
        InputDeviceManager.IsTouchChanged -= SetMovementData;
    }

    public void OnAudioBeat(int beat)
    {
        _timeBeat = 0.0f;
        if(Entered)
		{
			TriggerUtility.SetObjectOrientation(_onBeat,Singleton<PlayerPollingStation>.Instance.Input.Get(BBInputPollingTypeVector3.DirectionVector,this));
			TriggerUtility.Trigger(_onBeat,this,null);
		}
    }
}

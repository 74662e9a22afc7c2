/*
 * Opens a window of _duration seconds whenever the snare track reports a note, registered with
 * _offset, and counts that window down each frame. An action press while the window is still
 * non-negative triggers the snare state.
 */
using UnityEngine;

public class HSMBMTBeatToSnare : HSMBMTransitionBase, IAudioNoteOffsetObserver, IAudioObserver
{
	[SerializeField]
	private AudioTrack _snareTrack;

	[SerializeField]
	private float _offset = -0.3f;

	private float _onBeat;

	[SerializeField]
	private float _duration = 0.5f;

	public void OnEnable()
	{
		_snareTrack.Register(this, _offset);
	}

	public void OnDisable()
	{
		_snareTrack.Remove(this, _offset);
	}

	public void Update()
	{
		_onBeat -= Time.deltaTime;
	}

	public override bool IsTriggered()
	{
		bool isTriggered = Singleton<PlayerPollingStation>.Instance.Input.Get(BBInputPollingTypeBool.IsActionButtonDownAndUsableFixedUpdate, this) && _onBeat >= 0f;
		if (isTriggered)
		{
			// Setting -1 consumes the window, so one note allows only one snare.
			_onBeat = -1f;
		}
		return isTriggered;
	}

	public override HSMState GetTargetState()
	{
		return HSMBMStateBase<HSMBMStateSnare>.Instance;
	}

	public void OnAudioNoteOffset(MidiNote note)
	{
		_onBeat = _duration;
	}
}

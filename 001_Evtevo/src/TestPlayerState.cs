/*
 * Test component that listens to an audio track with a time offset and logs the player's state on
 * attacks. Register and Remove both pass the same offset. Each offset note starts ResetCombo,
 * which only waits _receiveDuration and ends. Each frame, when the attack input is down and
 * usable, it logs the player polling station's current state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TestPlayerState : MonoBehaviour, IAudioNoteOffsetObserver
{
	[SerializeField]
	private float _offset;
	[SerializeField]
	private float _receiveDuration;
	
	[SerializeField]
	private AudioTrack _track;
	
	void Start () {
	
	}
	
	public void OnEnable () {
		if(_track != null){
			_track.Register(this, _offset);
		}
	}
	
	public void OnDisable () {
		if(_track != null){
			// Removes with the same offset used at registration.
			_track.Remove(this, _offset);
		}
	}

    public void OnAudioNoteOffset(MidiNote note)
    {
        // The coroutine is started by its name, so renaming ResetCombo without changing this
        // string keeps it from starting.
        StartCoroutine("ResetCombo");
    }
	
	/// <summary>
	/// Waits _receiveDuration seconds and then ends without further work.
	/// </summary>
	private IEnumerator ResetCombo(){
        yield return new WaitForSeconds(_receiveDuration);
    }

	// Update is called once per frame
	void Update ()
	{
        if(Singleton<PlayerPollingStation>.Instance.Input.Get(BBInputPollingTypeBool.IsAttackButtonDownAndUsable, this))
        {
            Debug.Log("Attack: " + Singleton<PlayerPollingStation>.Instance.CurrentState);
        }
	}
}

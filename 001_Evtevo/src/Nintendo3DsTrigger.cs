/*
 * Plays a four-beat count-in on the audio sequencer's beat after Trigger is called, then on the
 * fourth beat fires the linked object and asks the dance animation state to dance. Trigger only
 * arms the countdown; OnBeat, subscribed while enabled, does the work one beat at a time. The
 * dance request goes through the shared NintendoHSMBBAnimationStateDance singleton: DanceIndex
 * picks the animation and DoDance is the flag NintedoTransitionToDance consumes.
 */
using UnityEngine;
using System;
using Evtevo.TriggerSystem;

public class Nintendo3DsTrigger : Evtevo.TriggerSystem.Action{

	[SerializeField]
	private AudioEffect _effectBeat1;
	
	[SerializeField]
	private AudioEffect _effectBeat2;
	
	[SerializeField]
	private AudioEffect _effectBeat3;

	[SerializeField]
	private AudioEffect _effectBeat4;

	[SerializeField]
	private GameObject _triggerOnBeat4;

    [SerializeField]
    private int _danceAnimationIndex;

	/// <summary>
	/// Beats still to play in the count-in; zero means idle, so beats are ignored until Trigger
	/// sets it to four.
	/// </summary>
	private int _beatsLeft;

    /// <summary>
    /// The beat subscription here pairs with the removal in OnDisable, so a disabled trigger hears
    /// no beats.
    /// </summary>
    public void OnEnable () {
			AudioSequencer.AddBeatEvent( OnBeat );
	}
	
	private void OnBeat(int beat)
	{
		if(_beatsLeft > 0)
		{
			_beatsLeft--;
			
			// Trace after Trigger: beat one takes 4 to 3 and plays effect 1, beats two and three
			// play effects 2 and 3, and beat four reaches 0, plays effect 4 and starts the dance.
			switch(_beatsLeft){
				case 3:
				{
					AudioSequencer.Instance.PlayEffect(_effectBeat1);
					break;
				}
				case 2:
				{
					AudioSequencer.Instance.PlayEffect(_effectBeat2);
					break;
				}
				case 1:
				{
					AudioSequencer.Instance.PlayEffect(_effectBeat3);
					break;
				}
				case 0:
				{
					AudioSequencer.Instance.PlayEffect(_effectBeat4);
			
					// Fires the configured object before the dance request is raised.
					TriggerUtility.Trigger(_triggerOnBeat4, this, null, null, false);
                    NintendoHSMBBAnimationStateDance.Instance.DanceIndex = _danceAnimationIndex;
                    NintendoHSMBBAnimationStateDance.Instance.DoDance = true;//Event um in dance animation zu wechseln.
					break;
				}
			}
		}
		
	}
	
	public void OnDisable()
	{
		AudioSequencer.RemoveBeatEvent( OnBeat );
	}

	public override void Trigger ()
	{
		// Calling this mid-countdown restarts the full four beats.
		_beatsLeft = 4;
	}
}

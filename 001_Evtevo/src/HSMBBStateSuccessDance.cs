/*
 * A success-dance state. On entry it faces the vehicle up, makes the player invulnerable, stops
 * the player, drops pickups, halts wall rotation and resets a beat counter. An audio beat callback
 * increments the counter only while the state is entered, and Exit clears invulnerability and
 * IsInSuccessDance.
 */
using UnityEngine;

public class HSMBBStateSuccessDance : HSMBBStateBase<HSMBBStateSuccessDance> {
	public int AudioBeat { get; set; }

	public override void Start() {
		base.Start();

		// The same handler is also added in OnEnable and removed in OnDisable and OnDestroy.
		AudioSequencer.AddBeatEvent(OnAudioSequencerEvent);
	}

	public void OnEnable() {
		AudioSequencer.AddBeatEvent(OnAudioSequencerEvent);
	}

	public override void OnDisable() {
		base.OnDisable();

		AudioSequencer.RemoveBeatEvent(OnAudioSequencerEvent);
	}

	public void OnDestroy() {
		AudioSequencer.RemoveBeatEvent(OnAudioSequencerEvent);
	}

	/// <summary>
	/// The beat number passed in is ignored. AudioBeat only counts beats received since the last
	/// entry.
	/// </summary>
	public void OnAudioSequencerEvent(int beat) {
		if (Entered) {
			AudioBeat++;
		}
	}

	public bool StateFinished { get; private set; }

	protected override void Enter() {
		base.Enter();

		// Set false on entry. This class never sets it to true.
		StateFinished = false;

		BB_Vehicle.Instance.SetOrientation(new Vector2(0f, 1f));

		PlayerPollingStation.Instance.PlayerValues.Set(PlayerValuesPollingTypeBool.Invulnerable, true, this);

		PlayerInteractions.Instance.StopPlayer();
		PlayerInteractions.Instance.DropPickupForced();
		PlayerInteractions.Instance.StopRotatingWall();

		// Reset last, so the beat count starts at zero after the setup calls above.
		AudioBeat = 0;
	}

	protected override void Exit() {
		base.Exit();

		PlayerPollingStation.Instance.PlayerValues.Set(PlayerValuesPollingTypeBool.Invulnerable, false, this);
		PlayerPollingStation.Instance.PlayerValues.Set(PlayerValuesPollingTypeBool.IsInSuccessDance, false, this);
	}
}

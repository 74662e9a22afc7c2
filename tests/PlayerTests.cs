using System;
using System.Linq;
using Ngui;
using UnityEngine;
using Xunit;

/// <summary>The player in the first level: Beatbuddy's and the Beatmobile's state machines, the polling station, the form switch.</summary>
public class PlayerTests : GameTest
{
	static HSMState State => PlayerPollingStation.Instance.CurrentState;

	internal static void Finger(float x, float y, TouchPhase phase)
	{
		Input.SetTouches(new Touch(0, new Vector2(x, y), phase));
	}

	/// <summary>A finger held for a while (no tap) at x, by default on the screen's middle line.</summary>
	internal static void Hold(float x, float seconds = 0.4f, float y = 360f)
	{
		Finger(x, y, TouchPhase.Began);
		EngineHost.RunSeconds(seconds);
		Finger(x, y, TouchPhase.Ended);
	}

	internal static bool RunUntil(Func<bool> condition, float seconds)
	{
		for (float end = Time.time + seconds; !condition(); EngineHost.Step())
		{
			if (Time.time > end)
			{
				return false;
			}
		}
		return true;
	}

	[Fact]
	public void AHeldFingerSteersBeatbuddyFromIdleThroughSwimBackToIdle()
	{
		Level.Open();
		Assert.IsType<HSMBBStateIdle>(State);

		// 160 pixels right of Beatbuddy: he swims there and stops.
		Hold(800f);
		Assert.IsType<HSMBBStateSwim>(State);
		Assert.True(RunUntil(() => State is HSMBBStateIdle, 5f));
		Vector3 at = PlayerInteractions.Instance.Player.transform.position;
		Assert.InRange(at.x, 6f, 9f);
		Assert.Equal(0f, at.z, 2);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void TheTransferStationsTurnBeatbuddyIntoTheBeatmobileThatShootsAndBack()
	{
		Level.Open();
		PlayerInteractions player = PlayerInteractions.Instance;
		var values = PlayerPollingStation.Instance.PlayerValues;

		// Swimming left into the station: a bar's countdown (invulnerable), a fade, then the swap at the station's arrival point.
		Hold(520f);
		Assert.True(RunUntil(() => values.Get(PlayerValuesPollingTypeBool.Invulnerable), 1f));
		Assert.True(RunUntil(() => player.State == PlayerState.Beatmobile, 4f));
		EngineHost.Step();
		Assert.Same(player.Beatmobile, player.Player);
		Assert.False(player.Beatbuddy.activeSelf);
		Assert.Equal(Level.BeatmobileStart, player.Player.transform.position);
		Assert.Equal(player.MaxHealthPoints, values.Get(PlayerValuesPollingTypeFloat.Health));
		Assert.IsType<HSMBMStateIdle>(State);
		// The camera follows the form.
		Assert.Same(HSMCameraStateBeatmobile.Instance, CameraPollingStation.Instance.GetState());

		// The gun fires on the snare notes at the rock ahead; the continuous fire heats it up fully (the panel's display shows it).
		GameObject rock = GameObject.Find("Rock");
		BeatmobileGunOverheatProtection gun = BeatmobileGunOverheatProtection.Instance;
		Assert.True(RunUntil(() => gun.Overheat >= 1f, 4f));
		Assert.True(rock.GetComponent<Shootable>().Health < 3f);
		EngineHost.Step();
		Assert.Equal(1f, GameObject.Find("GunHeat").GetComponent<UISlider>().sliderValue);
		// The third hit breaks the rock; with nothing left to shoot, the gun cools down.
		Assert.True(RunUntil(() => !rock.activeSelf, 4f));
		Assert.True(RunUntil(() => gun.Overheat == 0f, 3f));
		Assert.False(values.Get(PlayerValuesPollingTypeBool.Invulnerable));

		// Driving right into the second station turns it back into Beatbuddy, at that station's arrival point.
		Hold(1000f);
		Assert.IsType<HSMBMStateBeat>(State);
		Assert.True(RunUntil(() => player.State == PlayerState.Beatbuddy, 8f));
		EngineHost.Step();
		Assert.False(player.Beatmobile.activeSelf);
		Assert.Equal(Level.BeatbuddyReturn, player.Player.transform.position);
		Assert.IsType<HSMBBStateIdle>(State);
		Assert.Same(HSBCameraStateBeatBuddy.Instance, CameraPollingStation.Instance.GetState());
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void ATransitionFiresOnlyWhileEnabledAndTriggeredLeavingAndEnteringTheStatesBetween()
	{
		Level.Open();
		HSMState common = HSMBBStateCommon.Instance, movement = HSMBBStateMovement.Instance, idle = HSMBBStateIdle.Instance, freeze = HSMBBStateFreeze.Instance;
		HSMTCommonFreeze1 toFreeze = common.GetComponent<HSMTCommonFreeze1>();

		// Disabled, Common's transition to Freeze is passed over although its condition holds.
		toFreeze.enabled = false;
		PlayerInteractions.Instance.FreezePlayer(null, true);
		EngineHost.Run(5);
		Assert.Same(idle, State);

		// Enabled, it leaves Idle, Movement and Common and enters Freeze.
		toFreeze.enabled = true;
		EngineHost.Run(2);
		Assert.Same(freeze, State);
		Assert.Same(idle, PlayerPollingStation.Instance.LastState);
		Assert.False(idle.Entered || movement.Entered || common.Entered);
		Assert.True(freeze.Entered);

		// Once its condition clears, Freeze's own transition goes two levels down to Idle, entering Common and Movement on the way.
		PlayerInteractions.Instance.FreezePlayer(null, false);
		EngineHost.Run(2);
		Assert.Same(idle, State);
		Assert.True(common.Entered && movement.Entered && idle.Entered);
		Assert.False(freeze.Entered);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void AHitHurtsBeatbuddyAndALethalOneKillsHimUntilHeRespawns()
	{
		Level.Open();
		PlayerInteractions player = PlayerInteractions.Instance;
		var values = PlayerPollingStation.Instance.PlayerValues;
		Hold(800f);
		Assert.True(RunUntil(() => State is HSMBBStateIdle, 5f));

		// A hit: Hurt, then Idle again, the damage taken off the health.
		player.ReceiveDamage(5f, null);
		Assert.True(RunUntil(() => State is HSMBBStateHurt, 0.1f));
		Assert.True(RunUntil(() => State is HSMBBStateIdle, 1f));
		Assert.Equal(player.StartHealthPoints - 5f, values.Get(PlayerValuesPollingTypeFloat.Health));
		// While invulnerable, only a hit of 5000 or more counts; that one kills.
		values.Set(PlayerValuesPollingTypeBool.Invulnerable, true, null);
		player.ReceiveDamage(100f, null);
		EngineHost.Run(5);
		Assert.IsType<HSMBBStateIdle>(State);
		player.ReceiveDamage(5000f, null);
		Assert.True(RunUntil(() => State is HSMBBStateDie, 0.1f));
		// He comes back at the chapter's checkpoint, alive and idle.
		Assert.True(RunUntil(() => State is HSMBBStateIdle, 10f));
		Assert.False(values.Get(PlayerValuesPollingTypeBool.IsDead));
		Assert.Equal(Vector3.zero, player.Player.transform.position);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void PolledValuesAreReadOnceAFrameAndAPressIsKeptUntilAFixedStepReadsIt()
	{
		Level.Open(1);
		var input = PlayerPollingStation.Instance.Input;
		var values = PlayerPollingStation.Instance.PlayerValues;

		// A value set in a frame stands for the rest of it; the next frame reads the device again.
		input.Set(BBInputPollingTypeVector3.DirectionVector, Vector3.right, null);
		Assert.Equal(Vector3.right, input.Get(BBInputPollingTypeVector3.DirectionVector));
		EngineHost.Step();
		Assert.Equal(Vector3.zero, input.Get(BBInputPollingTypeVector3.DirectionVector));
		// A direct value is read at every Get: the player's position.
		values.Set(PlayerValuesPollingTypeVector3.Position, Vector3.one, null);
		Assert.Equal(PlayerInteractions.Instance.Player.transform.position, values.Get(PlayerValuesPollingTypeVector3.Position));

		// Pad A touched for one frame: the press is latched in the next Update, and the next fixed step strokes and clears it.
		PressPadA();
		Assert.True(input.Get(BBInputPollingTypeBool.IsActionButtonDownFixedUpdate));
		Assert.IsType<HSMBBStateIdle>(State);
		float fixedTime = Time.fixedTime;
		Assert.True(RunUntil(() => Time.fixedTime > fixedTime, 0.1f));
		Assert.IsType<HSMBBStateStroke>(State);
		Assert.False(input.Get(BBInputPollingTypeBool.IsActionButtonDownFixedUpdate));

		// While the action button is not usable, a latched press does not count.
		Assert.True(RunUntil(() => State is HSMBBStateIdle, 3f));
		input.Set(BBInputPollingTypeBool.IsActionButtonUsable, false, null);
		PressPadA();
		Assert.True(input.Get(BBInputPollingTypeBool.IsActionButtonDownFixedUpdate));
		EngineHost.Run(10);
		Assert.IsType<HSMBBStateIdle>(State);
		Assert.Empty(EngineHost.Exceptions);
	}

	/// <summary>Pad A touched for one frame, beside any fingers held.</summary>
	static void PressPadA(params Touch[] held)
	{
		Input.SetTouches(held.Append(new Touch(1, new Vector2(95f, 35f), TouchPhase.Began)).ToArray());
		EngineHost.Step();
		Input.SetTouches(held.Append(new Touch(1, new Vector2(95f, 35f), TouchPhase.Ended)).ToArray());
		EngineHost.Step();
	}

	[Fact]
	public void ADialogLeadsBeatbuddyTowardsItsPlaceAndALaterOneWithoutAPlaceLeavesHimWhereHeIs()
	{
		Level.Open();
		var values = PlayerPollingStation.Instance.PlayerValues;
		Transform body = PlayerInteractions.Instance.Player.transform;
		Vector3 place = body.position + new Vector3(20f, 0f, 0f);
		values.Set(PlayerValuesPollingTypeVector3.DialogPlayerPosition, place, PlayerPollingStation.Instance);
		values.Set(PlayerValuesPollingTypeBool.IsInDialog, true, PlayerPollingStation.Instance);
		EngineHost.RunSeconds(1f);
		Assert.IsType<HSMBBStateDialog>(State);
		// The dialog ends before he gets there.
		values.Set(PlayerValuesPollingTypeBool.IsInDialog, false, PlayerPollingStation.Instance);
		Assert.True(RunUntil(() => State is HSMBBStateIdle, 1f));
		Vector3 at = body.position;
		Assert.InRange(Vector3.Distance(at, place), 10f, 19f);

		values.Set(PlayerValuesPollingTypeBool.IsInDialog, true, PlayerPollingStation.Instance);
		EngineHost.RunSeconds(1f);
		Assert.IsType<HSMBBStateDialog>(State);
		Assert.True(Vector3.Distance(at, body.position) < 0.1f);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void TheBeatmobileDashesOnlyInASnareNotesWindow()
	{
		Level.Open();
		Hold(520f);
		Assert.True(RunUntil(() => PlayerInteractions.Instance.State == PlayerState.Beatmobile, 5f));
		Assert.True(RunUntil(() => !PlayerPollingStation.Instance.PlayerValues.Get(PlayerValuesPollingTypeBool.Invulnerable), 3f));
		// A finger held left of the Beatmobile drives it on the beat (the transfer started the snare track).
		Touch drive = new Touch(0, new Vector2(200f, 360f), TouchPhase.Stationary);
		Finger(200f, 360f, TouchPhase.Began);
		EngineHost.RunSeconds(0.2f);
		Assert.IsType<HSMBMStateBeat>(State);
		HSMBMTBeatToSnare toSnare = HSMBMStateBeat.Instance.GetComponent<HSMBMTBeatToSnare>();

		// Between the notes the action button does nothing; in a note's window it starts a snare dash, which ends back on the beat.
		Assert.True(RunUntil(() => (float)toSnare.Get("_onBeat") < -0.2f, 2f));
		PressPadA(drive);
		EngineHost.Run(5);
		Assert.IsType<HSMBMStateBeat>(State);
		Assert.True(RunUntil(() => (float)toSnare.Get("_onBeat") > 0.3f, 2f));
		PressPadA(drive);
		Assert.True(RunUntil(() => State is HSMBMStateSnare, 0.1f));
		Assert.True(RunUntil(() => State is HSMBMStateBeat, 1f));
		Assert.Empty(EngineHost.Exceptions);
	}
}

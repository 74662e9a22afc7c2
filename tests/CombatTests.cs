/*
 * Tests the attack controller against punch, combo and dash targets while a music track plays.
 * Scene builds the sequencer, a disabled player polling station and the AttackControllerManager,
 * then runs the test's own build step. After that it gives every Attackable the shared track and a
 * 0.3 s receive window, and only then starts playback. Punch moves game time to an absolute moment
 * and calls TriggerPunch and then PerformAttack. The _attacks field is filled inside Scene, so
 * Scene must run before Punch or any attack call. Results are read from inactive marker objects
 * that the targets' activators switch on.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class CombatTests : GameTest
{
	/// <summary>
	/// Set inside Scene's build callback; it stays null until Scene has run.
	/// </summary>
	AttackControllerManager _attacks;

	/// <summary>An inactive object that the returned object's activator switches on when triggered.</summary>
	internal static GameObject Shows(out GameObject marker, string name)
	{
		marker = TriggerSystemTests.Off(name);
		return TriggerSystemTests.Activator(ToggleType.OneEnable, marker);
	}

	/// <summary>
	/// Each enemy gets a SphereCollider next to the given component. The layer defaults to 0; the
	/// dash test passes 10 and 11 to match the bits in the masks it sets on BatmanDashManager (1
	/// &lt;&lt; 10 and 1 &lt;&lt; 11).
	/// </summary>
	static GameObject Enemy(string name, Vector3 position, System.Type kind, int layer = 0)
	{
		GameObject enemy = SceneKit.Make(name, null, typeof(SphereCollider), kind);
		enemy.transform.position = position;
		enemy.layer = layer;
		return enemy;
	}

	/// <summary>The music, the player's polling station (not running: the test sets what gameplay would) and the attack controller.</summary>
	void Scene(System.Action build)
	{
		// Made before Build so that the same track instance goes to the sequencer, to every
		// Attackable and to Play.
		AudioTrack track = MusicTests.Track("Beat");
		EngineHost.Build(() =>
		{
			MusicTests.Sequencer(track);
			// Disabled so it does not update; the dash test writes its direction input into it
			// directly.
			SceneKit.Make("Polling", null, typeof(PlayerPollingStation)).GetComponent<PlayerPollingStation>().enabled = false;
			// HitCenterDistance 2 and HitRadius 1 are what the punch tests rely on to reach the
			// enemy 2 units out on x. The combo and dash data keep their defaults.
			_attacks = SceneKit.Make("Attacks", null, typeof(AttackControllerManager)).GetComponent<AttackControllerManager>()
				.Set("_attackNormal", new AttackDataNormal { HitCenterDistance = 2f, HitRadius = 1f }).Set("_attackCombo", new AttackDataCombo())
				.Set("_attackBatman", new AttackDataBatmanDash());
			build();
			// Runs after build() so that the attackables the test has just made are included.
			foreach (Attackable attackable in Object.FindObjectsOfType<Attackable>())
			{
				attackable.Set("_track", track).Set("_receiveDuration", 0.3f);
			}
		});
		AudioSequencer.Instance.Play(track, null);
	}

	/// <summary>Punches (as the gameplay states do) towards x at the given time; the notes come at about 2.53 s and 3.53 s.</summary>
	AttackCallbackData Punch(float x, float at, AttackType expected, AttackData attack)
	{
		// at is an absolute game time, so calls must come in increasing order of at. For example,
		// Punch at 2.6 and then at 3 runs 0.4 s between them.
		EngineHost.RunSeconds(at - Time.time);
		Assert.Equal(expected, _attacks.TriggerPunch(new Vector3(x, 0f, 0f)));
		// Assert.Single fails unless the attack produced exactly one callback.
		return Assert.Single(_attacks.PerformAttack(attack, _attacks));
	}

	[Fact]
	public void APunchOnTheNoteIsAGoodHitAndOffTheNoteABadOne()
	{
		GameObject good = null, bad = null;
		Scene(() => Enemy("Punchable", new Vector3(2f, 0f, 0f), typeof(OnPunch)).GetComponent<OnPunch>()
			.Set("_onGoodHit", Shows(out good, "Good")).Set("_onBadHit", Shows(out bad, "Bad")));
		// The only enemy is at +x, so a punch towards -x finds nothing and returns None.
		Assert.Equal(AttackType.None, _attacks.TriggerPunch(new Vector3(-1f, 0f, 0f)));
		// 2.6 s falls just after the note at about 2.53 s and is expected to be good. 3 s lies
		// between the notes at 2.53 s and 3.53 s and is expected to be bad.
		Punch(1f, 2.6f, AttackType.Normal, _attacks.AttackNormal);
		EngineHost.Step();
		Assert.True(good.activeSelf);
		Assert.False(bad.activeSelf);
		Punch(1f, 3f, AttackType.Normal, _attacks.AttackNormal);
		EngineHost.Step();
		Assert.True(bad.activeSelf);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void AComboTargetCountsPunchesOnTheNotesAndBreaksAtItsCount()
	{
		GameObject broken = null;
		Scene(() => Enemy("Combo", new Vector3(-2f, 0f, 0f), typeof(OnComboPunch)).GetComponent<OnComboPunch>()
			.Set("_comboHitsToDestroy", 2).Set("_onDestroy", Shows(out broken, "Broken")));
		// On a note, off it (restarts), on a note, on the next but one (the unhit note between restarts), on the next.
		float[] times = { 2.6f, 3f, 3.6f, 7.6f, 10.6f };
		// Each callback is cast to the combo kind to read its CurrentComboHit. The expected counts
		// are 1, 0, 1, 1, 2, and reaching 2 equals _comboHitsToDestroy, which fires _onDestroy.
		int[] counts = times.Select(t => ((AttackCallbackDataCombo)Punch(-1f, t, AttackType.Combo, _attacks.AttackCombo)).CurrentComboHit).ToArray();
		Assert.Equal(new[] { 1, 0, 1, 1, 2 }, counts);
		Assert.True(broken.activeSelf);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void TheDashTargetsTheNearestDashableEnemyInViewAndTheDashLandsOnIt()
	{
		GameObject selected = null, hit = null;
		Scene(() =>
		{
			// The player (not running) and its two forms, as PlayerInteractions finds them.
			GameObject player = SceneKit.Make("Player");
			player.tag = "Player";
			foreach (System.Type form in new[] { typeof(BB_Vehicle), typeof(HSMBeatmobileVehicle) })
			{
				// Each form is disabled and its object made inactive, so it exists to be found but
				// never runs.
				GameObject vehicle = SceneKit.Make(form.Name, player.transform, typeof(SphereCollider), form);
				((Behaviour)vehicle.GetComponent(form)).enabled = false;
				vehicle.SetActive(false);
			}
			SceneKit.Make("PlayerInteractions", null, typeof(PlayerInteractions)).GetComponent<PlayerInteractions>().enabled = false;
			SceneKit.Make("Dash", null, typeof(BatmanDashManager)).GetComponent<BatmanDashManager>().Set("_layerEnemies", (LayerMask)(1 << 10))
				.Set("_layerObstacles", (LayerMask)(1 << 11));
			// Target at (12, 0, -1) is about 12.04 from the origin, and Far at (16, 0, -3) is
			// about 16.3. The wall at (8, 0, 1.6) lies on the line from the origin to Hidden at
			// (10, 0, 2), since 2 × 8 / 10 = 1.6.
			Enemy("TooNear", new Vector3(3f, 0f, 1.2f), typeof(OnBatmanDash), 10);
			Enemy("NotDashable", new Vector3(7f, 0f, 3f), typeof(OnBatmanDash), 10);
			Enemy("Aside", new Vector3(0f, 0f, 8f), typeof(OnBatmanDash), 10);
			Enemy("Hidden", new Vector3(10f, 0f, 2f), typeof(OnBatmanDash), 10);
			Enemy("Wall", new Vector3(8f, 0f, 1.6f), typeof(BoxCollider), 11);
			Enemy("Far", new Vector3(16f, 0f, -3f), typeof(OnBatmanDash), 10);
			GameObject target = Enemy("Target", new Vector3(12f, 0f, -1f), typeof(OnBatmanDash), 10);
			target.AddComponent<OnPunch>().Set("_onGoodHit", Shows(out hit, "Hit"));
			target.GetComponent<OnBatmanDash>().Set("_onSelected", Shows(out selected, "Selected"));
		});
		GlobalProgressManager.Instance.SetSetting(GlobalProgressManager.Settings.BatmanDashUnlocked, true);
		// NotDashable is left undashable, so only the other enemies can be chosen.
		foreach (OnBatmanDash enemy in Object.FindObjectsOfType<OnBatmanDash>().Where(e => e.name != "NotDashable"))
		{
			enemy.SetDashable(true);
		}
		// The direction is written straight into the disabled station's input: facing +x.
		PlayerPollingStation.Instance.Input.Set(BBInputPollingTypeVector3.DirectionVector, Vector3.right, PlayerPollingStation.Instance);
		EngineHost.RunSeconds(0.2f);
		Assert.Equal("Target", BatmanDashManager.Instance.DashTarget.name);
		Assert.True(selected.activeSelf);
		Assert.True(_attacks.TriggerBatmanDash());
		Assert.IsType<AttackCallbackDataBatman>(Assert.Single(_attacks.PerformAttack(_attacks.AttackBatman, _attacks)));
		Assert.True(hit.activeSelf);
		// Switched off and on again, as with the Beatmobile form, the manager goes on targeting.
		GameObject dash = GameObject.Find("Dash");
		// After the manager's object is switched off and on, Target is made undashable. The next
		// expected pick is Far.
		dash.SetActive(false);
		EngineHost.Step();
		dash.SetActive(true);
		GameObject.Find("Target").GetComponent<OnBatmanDash>().SetDashable(false);
		EngineHost.RunSeconds(0.2f);
		Assert.Equal("Far", BatmanDashManager.Instance.DashTarget.name);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void DashPracticeCountsEachTargetOnceAndStartsAgainAfterAPause()
	{
		GameObject first = null, accomplished = null;
		GameObject[] enemies = new GameObject[2];
		Scene(() =>
		{
			DashPracticeTarget[] targets = new DashPracticeTarget[2];
			for (int i = 0; i < 2; i++)
			{
				GameObject course = SceneKit.Make("Course" + i, null, typeof(DashPracticeTarget));
				// Each enemy's _onHit points at its own course object, which carries the
				// DashPracticeTarget.
				targets[i] = course.GetComponent<DashPracticeTarget>().Set("_target", SceneKit.Make("Model", course.transform).transform);
				enemies[i] = Enemy("Enemy" + i, new Vector3(10f * i, 5f, 0f), typeof(OnPunch));
				enemies[i].GetComponent<OnPunch>().Set("_onHit", course);
			}
			SceneKit.Make("Practice", null, typeof(DashPracticeManager)).GetComponent<DashPracticeManager>().Set("_targets", targets)
				.Set("_triggerOnHit", new[] { Shows(out first, "First") }).Set("_onAccomplished", Shows(out accomplished, "Accomplished"));
		});
		EngineHost.Step();
		// The enemy is passed as the explicit target list, which bypasses dash targeting.
		System.Action<int> dash = i => _attacks.PerformAttack(_attacks.AttackBatman, _attacks, new[] { enemies[i] });
		dash(0);
		// A second dash on the same enemy still counts once: first is on, and accomplished stays
		// off.
		dash(0);
		Assert.True(first.activeSelf);
		Assert.False(accomplished.activeSelf);
		// Too slow for the next target: the course starts again, the hit target comes back.
		EngineHost.RunSeconds(2.5f);
		// Reset so that the next activation shows a fresh first hit after the course restarts.
		first.SetActive(false);
		dash(1);
		Assert.True(first.activeSelf);
		dash(0);
		Assert.True(accomplished.activeSelf);
		Assert.Empty(EngineHost.Exceptions);
	}
}

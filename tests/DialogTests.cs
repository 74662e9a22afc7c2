/*
 * Drives ShowDialog through a timed, a looping and an input-driven dialog. Scene builds the
 * localization text, the player, the sequencer, the managers and a speech-bubble prefab, all wired
 * to a two-string DialogEntry. The first string carries the "lamp" trigger, and the end of the
 * dialog fires the door activator. Bubbles appear under the given place transform, which Shown
 * reads back. InDialog reads the player's IsInDialog flag from the polling station.
 */
using System.Linq;
using Ngui;
using UnityEngine;
using Xunit;

public class DialogTests : GameTest
{
	/// <summary>The level's dialog set-up: the language, the player, the managers, a speech-bubble prefab (its text typed in, a
	/// collider to tap, a button prompt), and a ShowDialog of the given kind: leaving its first entry switches the lamp on, its end
	/// the door.</summary>
	static ShowDialog Scene(DialogEntry.DialogType type, out Transform place, out GameObject lamp, out GameObject door)
	{
		// Each line is KEY = text. HELLO and BYE feed the two entries, and TAP feeds the button
		// prompt.
		SceneKit.Make("Localization", null, typeof(Localization)).GetComponent<Localization>().languages =
			new[] { new TextAsset("HELLO = Hello there\nBYE = Goodbye\nTAP = Tap {AttackButton}") { name = "English" } };
		BubbleTests.Player(Vector3.zero);
		BubbleTests.Sequencer();
		SceneKit.Make("DialogManager", null, typeof(DialogManager), typeof(PauseManager), typeof(LoadingManager))
			.GetComponent<DialogManager>().Set("_dialogButton", 0);
		GameObject bubble = BubbleTests.Prefab("DialogBubble", typeof(DialogDisplay));
		GameObject label = SceneKit.Make("Label", bubble.transform, typeof(UILabel), typeof(UILocalize), typeof(TypewriterEffectDialog));
		label.GetComponent<UILabel>().font = BubbleTests.Prefab("Font", typeof(UIFont)).GetComponent<UIFont>();
		SceneKit.Make("Tap", bubble.transform, typeof(BoxCollider));
		GameObject prompt = BubbleTests.Prefab("Prompt", typeof(UIAnchor));
		SceneKit.Make("Key", prompt.transform, typeof(UISprite));
		SceneKit.Make("Text", prompt.transform, typeof(UILabel), typeof(UITokenLocalizer)).GetComponent<UITokenLocalizer>().key = "TAP";
		bubble.GetComponent<DialogDisplay>().Set("_labelLocalizer", label.GetComponent<UILocalize>()).Set("_inputButtonPrefab", prompt)
			.Set("_container", SceneKit.Make("Container", bubble.transform, typeof(UISprite)).transform);
		DialogEntry entry = ScriptableObject.CreateInstance<DialogEntry>().Set("_type", type);
		entry.FadeOutTime = 0.5f;
		entry.DialogStringEntries = new[]
		{
			new DialogStringEntry { DialogStringId = "HELLO", DisplayTime = 1f, DialogPrefab = bubble.GetComponent<DialogDisplay>(), DialogTrigger = "lamp" },
			new DialogStringEntry { DialogStringId = "BYE", DisplayTime = 1f, DialogPrefab = bubble.GetComponent<DialogDisplay>() },
		};
		place = SceneKit.Make("Above").transform;
		// The entry's DialogTrigger "lamp" is the one string in _triggerStrings, paired with the
		// one activator in _triggers. The tests expect the lamp on once the first entry gives way
		// to the second.
		return SceneKit.Make("ShowDialog", null, typeof(ShowDialog)).GetComponent<ShowDialog>().Set("_dialogEntry", entry)
			.Set("_onDialogEnd", CombatTests.Shows(out door, "Door")).Set("_triggerStrings", new[] { "lamp" })
			.Set("_triggers", new[] { CombatTests.Shows(out lamp, "Lamp") }).Set("_dialogDisplayPositions", new[] { place });
	}

	static string Shown(Transform place, string label = "Label")
	{
		// Only the first child of place is searched. The result is null when no bubble is shown or
		// when no label there has the given name.
		UILabel shown = place.childCount > 0 ? place.GetChild(0).GetComponentsInChildren<UILabel>().FirstOrDefault(l => l.name == label) : null;
		return shown != null ? shown.text : null;
	}

	static bool InDialog()
	{
		return PlayerPollingStation.Instance.PlayerValues.Get(PlayerValuesPollingTypeBool.IsInDialog, PlayerPollingStation.Instance);
	}

	[Fact]
	public void ATimedDialogShowsItsEntriesInTurnThenEndsAndFreesThePlayer()
	{
		ShowDialog dialog = null;
		Transform place = null;
		GameObject lamp = null, door = null;
		EngineHost.Build(() => dialog = Scene(DialogEntry.DialogType.TimeBased, out place, out lamp, out door));
		EngineHost.Step();
		dialog.gameObject.Trigger(null);
		EngineHost.Run(5);
		// After five frames the typewriter shows four letters padded with seven spaces, which
		// keeps the full 11-character length of "Hello there".
		Assert.Equal("Hell       ", Shown(place));
		EngineHost.RunSeconds(0.5f);
		Assert.Equal("Hello there", Shown(place));
		// The typewriter component is gone once the text is complete.
		Assert.Null(place.GetComponentInChildren<TypewriterEffectDialog>());
		Assert.True(InDialog());
		Assert.False(lamp.activeSelf);
		EngineHost.RunSeconds(1f);
		Assert.Equal("Goodbye", Shown(place));
		Assert.True(lamp.activeSelf);
		// 1.5 s covers the second entry's 1 s display plus the 0.5 s FadeOutTime.
		EngineHost.RunSeconds(1.5f);
		Assert.Null(Shown(place));
		Assert.False(InDialog());
		Assert.True(door.activeSelf);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void ALoopingDialogStartsOverInANewBubble()
	{
		ShowDialog dialog = null;
		Transform place = null;
		GameObject lamp = null, door = null;
		EngineHost.Build(() => dialog = Scene(DialogEntry.DialogType.TimeBased, out place, out lamp, out door).Set("_loop", true));
		EngineHost.Step();
		dialog.gameObject.Trigger(null);
		// Past the wrap at 2 s and the fade of the last bubble.
		EngineHost.RunSeconds(2.7f);
		Assert.Equal("Hello there", Shown(place));
		Assert.True(InDialog());
		Assert.Empty(EngineHost.Exceptions);
	}

	/// <summary>A finger tapping the screen (its right half: no stick there), the touch build's attack.</summary>
	static void Tap()
	{
		// The touch is placed at three quarters of the width and mid-height.
		Vector2 at = new Vector2(Screen.width * 0.75f, Screen.height * 0.5f);
		Input.SetTouches(new Touch(1, at, TouchPhase.Began));
		EngineHost.Step();
		Input.SetTouches(new Touch(1, at, TouchPhase.Ended));
		EngineHost.Step();
		// Cleared so that later frames see no touch.
		Input.SetTouches();
	}

	[Fact]
	public void ADialogWaitingForInputMovesOnWhenThePlayerTaps()
	{
		ShowDialog dialog = null;
		Transform place = null;
		GameObject lamp = null, door = null;
		EngineHost.Build(() => dialog = Scene(DialogEntry.DialogType.InputBased, out place, out lamp, out door));
		EngineHost.Step();
		dialog.gameObject.Trigger(null);
		EngineHost.RunSeconds(3f);
		Assert.Equal("Hello there", Shown(place));
		// The prompt's label is found by its name, Text, and is filled through UITokenLocalizer
		// from the TAP key.
		Assert.Equal("Tap $STAP$", Shown(place, "Text"));
		Tap();
		EngineHost.RunSeconds(0.5f);
		Assert.Equal("Goodbye", Shown(place));
		// This tap does not end the dialog; only the third tap does, which frees the player and
		// fires the door.
		Tap();
		EngineHost.RunSeconds(1f);
		Assert.Equal("Goodbye", Shown(place));
		Tap();
		EngineHost.RunSeconds(1f);
		Assert.Null(Shown(place));
		Assert.False(InDialog());
		Assert.True(door.activeSelf);
		Assert.Empty(EngineHost.Exceptions);
	}
}

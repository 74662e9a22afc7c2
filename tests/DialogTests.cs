using Ngui;
using UnityEngine;
using Xunit;

public class DialogTests : GameTest
{
	/// <summary>The level's dialog set-up: the language, the player, the DialogManager, a speech-bubble prefab (its text typed in), and a
	/// ShowDialog of the given kind whose end switches a door object on.</summary>
	static ShowDialog Scene(DialogEntry.DialogType type, out Transform place, out GameObject door)
	{
		SceneKit.Make("Localization", null, typeof(Localization)).GetComponent<Localization>().languages =
			new[] { new TextAsset("HELLO = Hello there\nBYE = Goodbye") { name = "English" } };
		BubbleTests.Player(Vector3.zero);
		SceneKit.Make("DialogManager", null, typeof(DialogManager));
		GameObject bubble = BubbleTests.Prefab("DialogBubble", typeof(DialogDisplay));
		GameObject label = SceneKit.Make("Label", bubble.transform, typeof(UILabel), typeof(UILocalize), typeof(TypewriterEffectDialog));
		label.GetComponent<UILabel>().font = BubbleTests.Prefab("Font", typeof(UIFont)).GetComponent<UIFont>();
		bubble.GetComponent<DialogDisplay>().Set("_labelLocalizer", label.GetComponent<UILocalize>());
		DialogEntry entry = ScriptableObject.CreateInstance<DialogEntry>().Set("_type", type);
		entry.FadeOutTime = 0.5f;
		entry.DialogStringEntries = new[]
		{
			new DialogStringEntry { DialogStringId = "HELLO", DisplayTime = 1f, DialogPrefab = bubble.GetComponent<DialogDisplay>() },
			new DialogStringEntry { DialogStringId = "BYE", DisplayTime = 1f, DialogPrefab = bubble.GetComponent<DialogDisplay>() },
		};
		place = SceneKit.Make("Above").transform;
		door = SceneKit.Make("Door");
		door.SetActive(false);
		GameObject end = SceneKit.Make("OnEnd", null, typeof(GameObjectActivator));
		end.GetComponent<GameObjectActivator>().Objects = new[] { door };
		return SceneKit.Make("ShowDialog", null, typeof(ShowDialog)).GetComponent<ShowDialog>().Set("_dialogEntry", entry)
			.Set("_onDialogEnd", end).Set("_triggerStrings", new string[0]).Set("_triggers", new GameObject[0])
			.Set("_dialogDisplayPositions", new[] { place });
	}

	static string Shown(Transform place)
	{
		UILabel label = place.GetComponentInChildren<UILabel>();
		return label != null ? label.text : null;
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
		GameObject door = null;
		EngineHost.Build(() => dialog = Scene(DialogEntry.DialogType.TimeBased, out place, out door));
		EngineHost.Step();
		dialog.gameObject.Trigger(null);
		EngineHost.Run(5);
		Assert.Equal("Hell       ", Shown(place));
		EngineHost.RunSeconds(0.5f);
		Assert.Equal("Hello there", Shown(place));
		Assert.Null(place.GetComponentInChildren<TypewriterEffectDialog>());
		Assert.True(InDialog());
		EngineHost.RunSeconds(1f);
		Assert.Equal("Goodbye", Shown(place));
		EngineHost.RunSeconds(1.5f);
		Assert.Null(Shown(place));
		Assert.False(InDialog());
		Assert.True(door.activeSelf);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void AStaticDialogMovesOnAtEachTriggerAndStartsAgainAfterItsEnd()
	{
		ShowDialog dialog = null;
		Transform place = null;
		GameObject door = null;
		EngineHost.Build(() => dialog = Scene(DialogEntry.DialogType.Static, out place, out door));
		EngineHost.Step();
		dialog.gameObject.Trigger(null);
		EngineHost.RunSeconds(3f);
		Assert.Equal("Hello there", Shown(place));
		dialog.gameObject.Trigger(null);
		EngineHost.RunSeconds(0.5f);
		Assert.Equal("Goodbye", Shown(place));
		dialog.gameObject.Trigger(null);
		EngineHost.RunSeconds(1f);
		Assert.Null(Shown(place));
		Assert.True(door.activeSelf);
		dialog.gameObject.Trigger(null);
		EngineHost.RunSeconds(0.5f);
		Assert.Equal("Hello there", Shown(place));
		Assert.True(InDialog());
		Assert.Empty(EngineHost.Exceptions);
	}
}

/*
 * Tests for the trigger system: each builds triggers, conditions and activators inside
 * EngineHost.Build, steps the engine, then fires or waits and checks the activeSelf of plain
 * target objects. Control flows from a trigger (start, repeat, click, visibility, animation,
 * player contact) through optional conditions to the GameObjects in its ObjectsToTrigger, whose
 * GameObjectActivator sets its objects by ToggleType. The helpers at the end build these pieces:
 * Off makes targets that start inactive, Activator wraps the objects to switch, Fires makes a
 * condition-free trigger. Delays run on game time, so Time.timeScale holds them.
 */
using Evtevo.TriggerSystem;
using UnityEngine;
using Xunit;

public class TriggerSystemTests : GameTest
{
	[Fact]
	public void AStartTriggerSwitchesTheLevelThroughItsChain()
	{
		GameObject door = null, lamp = null;
		EngineHost.Build(() =>
		{
			door = new GameObject("Door");
			lamp = Off("Lamp");
			// The switch's on-branch toggles both objects: door starts active and lamp inactive,
			// so one firing swaps them.
			GameObject toggle = Make<Toggle>("Switch").Set("_onSwitchOn", Activator(ToggleType.Toggle, door, lamp)).gameObject;
			// One step is enough: the start trigger fires the switch with no delay.
			Fires<OnStart>("Start", toggle);
		});
		EngineHost.Step();
		Assert.False(door.activeSelf);
		Assert.True(lamp.activeSelf);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void DelayedTriggersFireAfterTheirGameTimeDelayAndNotBefore()
	{
		GameObject door = null, lamp = null, blink = null;
		Relay relay = null;
		EngineHost.Build(() =>
		{
			door = new GameObject("Door");
			lamp = Off("Lamp");
			blink = Off("Blink");
			// The door toggles off at 0.5 s of game time; at 0.45 s it is still on.
			Fires<OnStart>("Start", Activator(ToggleType.Toggle, door)).Set("_delay", 0.5f);
			// Blink is turned on by the immediate firing and off again by the one at 0.5 s.
			Fires<RepeatTrigger>("Repeat", Activator(ToggleType.Toggle, blink)).Set("_repeatTime", 0.5f);
			relay = Make<Relay>("Relay").Set("_dynamic", true).Set("ObjectsToTrigger", new[] { Activator(ToggleType.OneEnable, lamp) });
		});
		// The repeating trigger fires at once, then every half second.
		EngineHost.RunSeconds(0.45f);
		Assert.True(door.activeSelf);
		Assert.True(blink.activeSelf);
		// With the time scale at zero no game time passes, so neither the 0.5 s delay nor the next
		// repeat comes due during this second.
		Time.timeScale = 0f;
		EngineHost.RunSeconds(1f);
		Assert.True(door.activeSelf);
		Assert.True(blink.activeSelf);
		// Game time resumes at 0.45 s; another 0.1 s passes 0.5, so both the door and blink toggle
		// off.
		Time.timeScale = 1f;
		EngineHost.RunSeconds(0.1f);
		Assert.False(door.activeSelf);
		Assert.False(blink.activeSelf);

		// A dynamic relay takes its delay from the event's FloatData.
		relay.gameObject.Trigger(relay, new FloatData(0.2f));
		EngineHost.RunSeconds(0.15f);
		Assert.False(lamp.activeSelf);
		EngineHost.RunSeconds(0.1f);
		Assert.True(lamp.activeSelf);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void EachToggleTypeGivesTheStateItsActivatorExpects()
	{
		GameObject on = null, off = null, single = null, followOn = null;
		GameObject toggle = null, oneEnable = null, inverse = null, singleToggle = null;
		EngineHost.Build(() =>
		{
			on = new GameObject("On");
			off = Off("Off");
			single = Off("Single");
			followOn = Off("FollowOn");
			toggle = Activator(ToggleType.Toggle, on, off);
			oneEnable = Activator(ToggleType.OneEnable, on, off);
			// Checked below from (false, true): INVERSE gives (true, false).
			inverse = Activator(ToggleType.INVERSE, on, off);
			singleToggle = Activator(ToggleType.Toggle, single);
			singleToggle.GetComponent<GameObjectActivator>().Set("_onToggleOn", Activator(ToggleType.OneEnable, followOn));
		});
		EngineHost.Step();

		toggle.Trigger(null);
		Assert.Equal((false, true), (on.activeSelf, off.activeSelf));
		inverse.Trigger(null);
		Assert.Equal((true, false), (on.activeSelf, off.activeSelf));
		// OneEnable enables its objects; the second call leaves them both active.
		oneEnable.Trigger(null);
		oneEnable.Trigger(null);
		Assert.Equal((true, true), (on.activeSelf, off.activeSelf));

		// A toggle of one object also fires the follow-up for the state it set.
		singleToggle.Trigger(null);
		Assert.True(single.activeSelf);
		Assert.True(followOn.activeSelf);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void ATriggerWithAFalseConditionFiresNothing()
	{
		GameObject flag = null, flag2 = null, lamp = null;
		OnClickTrigger click = null;
		IsActivated activated = null;
		EngineHost.Build(() =>
		{
			flag = new GameObject("Flag");
			flag2 = Off("Flag2");
			lamp = Off("Lamp");
			// The scene sets _activated true, but the comment below relies on it being cleared
			// when the condition starts.
			activated = Make<IsActivated>("Activated").Set("_activated", true);
			var notActivated = Make<ConditionNOT>("NotActivated").Set("_condition", activated);
			var either = Make<ConditionOR>("Either").Set("_conditions", new Condition[] { notActivated, IsEnabled(flag2) });
			// Both holds when flag is active and (activated is false or flag2 is active); each
			// click below toggles the lamp only when it holds.
			var both = Make<ConditionAND>("Both").Set("_conditions", new Condition[] { IsEnabled(flag), either });
			click = Make<OnClickTrigger>("Click").Set("ObjectsToTrigger", new[] { Activator(ToggleType.Toggle, lamp) }).Set("_conditions", new Condition[] { both });
		});
		EngineHost.Step();

		// IsActivated starts cleared, whatever the scene set, so NOT holds.
		click.SendMessage("OnClick");
		// Flag active and activated cleared, so both holds and the lamp toggles on.
		Assert.True(lamp.activeSelf);
		activated.Activated = true;
		click.SendMessage("OnClick");
		// Activated and flag2 off make either false, so the lamp stays on; turning flag2 on then
		// lets the next click toggle it off.
		Assert.True(lamp.activeSelf);
		flag2.SetActive(true);
		click.SendMessage("OnClick");
		Assert.False(lamp.activeSelf);
		flag.SetActive(false);
		click.SendMessage("OnClick");
		// With flag off both fails and the lamp stays off.
		Assert.False(lamp.activeSelf);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void RelaysAndLogicSwitchesFollowTheirConditions()
	{
		GameObject lamp = null, elseLamp = null;
		IsActivated activated = null;
		Relay relay = null;
		LogicSwitch logic = null;
		EngineHost.Build(() =>
		{
			lamp = Off("Lamp");
			elseLamp = Off("ElseLamp");
			activated = Make<IsActivated>("Activated");
			GameObject flip = Activator(ToggleType.Toggle, lamp);
			// The relay's condition starts false and it may run only once; both the relay and the
			// logic switch fire the same flip activator.
			relay = Make<Relay>("Relay").Set("_condition", activated).Set("_triggerOnceOnly", true).Set("ObjectsToTrigger", new[] { flip });
			var expressions = new[] { new Evtevo.Expression { Condition = activated, Operator = Operator.False } };
			logic = Make<LogicSwitch>("Logic").Set("_expressions", expressions).Set("ObjectsToTrigger", new[] { flip }).Set("_onElse", Activator(ToggleType.OneEnable, elseLamp));
		});
		EngineHost.Step();

		// A failed condition does not use up the relay's single run.
		relay.gameObject.Trigger(relay);
		EngineHost.Step();
		Assert.False(lamp.activeSelf);
		activated.Activated = true;
		relay.gameObject.Trigger(relay);
		relay.gameObject.Trigger(relay);
		// Two frames let the relay act; had both triggers run, the lamp would have toggled on and
		// back off.
		EngineHost.Run(2);
		Assert.True(lamp.activeSelf);

		// The expression wants the condition false; it is true, so the switch fires its else branch.
		logic.gameObject.Trigger(logic);
		// The else branch only enables elseLamp, so the lamp keeps the state the relay gave it.
		Assert.True(lamp.activeSelf);
		Assert.True(elseLamp.activeSelf);
		activated.Activated = false;
		logic.gameObject.Trigger(logic);
		// The expression now holds, so the switch fires flip and the lamp toggles off.
		Assert.False(lamp.activeSelf);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void AnObjectComingIntoViewFiresItsVisibleTrigger()
	{
		GameObject thing = null, lamp = null;
		EngineHost.Build(() =>
		{
			// The camera is left at the origin looking along +z, so z = -10 is behind it and z =
			// 10 in view.
			new GameObject("Camera", typeof(Camera));
			lamp = Off("Lamp");
			thing = new GameObject("Thing", typeof(MeshRenderer), typeof(OnVisible));
			thing.transform.position = new Vector3(0f, 0f, -10f);
			thing.GetComponent<OnVisible>().Set("ObjectsToTrigger", new[] { Activator(ToggleType.Toggle, lamp) }).Set("_conditions", new Condition[0]);
		});
		EngineHost.Run(3);
		Assert.False(lamp.activeSelf);
		thing.transform.position = new Vector3(0f, 0f, 10f);
		EngineHost.Run(3);
		Assert.True(lamp.activeSelf);
		thing.transform.position = new Vector3(0f, 0f, -10f);
		EngineHost.Run(3);
		thing.transform.position = new Vector3(0f, 0f, 10f);
		EngineHost.Run(3);
		// The second entry into view fires again, toggling the lamp back off.
		Assert.False(lamp.activeSelf);
	}

	[Fact]
	public void FadeAndColourActionsWorkOnTheirRenderersOverTime()
	{
		GameObject ghost = null, crate = null, sign = null, lamp = null;
		EngineHost.Build(() =>
		{
			new GameObject("Camera", typeof(Camera));
			SceneKit.Make("ColorTransitions", null, typeof(GameObjectColorTransitionManager));
			ghost = new GameObject("Ghost", typeof(MeshRenderer));
			crate = new GameObject("Crate", typeof(MeshRenderer));
			crate.transform.position = new Vector3(0f, 0f, 10f);
			sign = new GameObject("Sign", typeof(MeshRenderer));
			sign.transform.position = new Vector3(1f, 0f, 10f);
			foreach (GameObject go in new[] { ghost, crate, sign })
			{
				// Each renderer gets its own white material, so the colour checks start from (1,
				// 1, 1, 1).
				go.renderer.material = new Material(Shader.Find("Diffuse")) { color = Color.white };
			}
			lamp = Off("Lamp");
			GameObject fade = Make<GameObjectActivatorFadeSingle>("FadeOut").Set("_gameObject", ghost).Set("_fadeDirection", GameObjectFadeManager.Fade.Out).Set("_fadeTime", 0.5f).gameObject;
			// The sign is held by a longer transition of a higher priority, which the red one does not replace.
			GameObject glow = Make<GameObjectColorTransition>("Glow").Set("_renderers", new[] { sign.renderer }).Set("_color", Color.blue).Set("_transitionTime", 5f).Set("_priority", 1).gameObject;
			Fires<OnStart>("Glow start", glow).Set("_delay", 0.25f);
			// Redden starts at 0.3 s and runs 1 s; at 1.4 s it is done and fires _onFinished.
			GameObject colour = Make<GameObjectColorTransition>("Redden").Set("_renderers", new[] { sign.renderer, crate.renderer }).Set("_color", Color.red).Set("_transitionTime", 1f).Set("_onFinished", Activator(ToggleType.OneEnable, lamp)).gameObject;
			Fires<OnStart>("Start", fade, colour).Set("_delay", 0.3f);
		});
		EngineHost.RunSeconds(0.9f);
		Assert.False(ghost.activeSelf);
		Assert.Equal(0f, ghost.renderer.material.color.a);
		// At 0.9 s redden is 0.6 through, so green has gone from 1 to about 0.4.
		Assert.InRange(crate.renderer.material.color.g, 0.3f, 0.7f);
		EngineHost.RunSeconds(0.5f);
		Assert.Equal(Color.red, crate.renderer.material.color);
		Assert.True(lamp.activeSelf);
		// The sign stays under the blue glow: blue is 1 at both ends of white to blue, so it
		// remains 1.
		Assert.Equal(1f, sign.renderer.material.color.b, 3);
		// At 1.4 s the 5 s glow begun at 0.25 s is about 0.23 through, so red has dropped to about
		// 0.77.
		Assert.True(sign.renderer.material.color.r < 0.9f);
		Assert.Empty(EngineHost.Exceptions);
	}

	/// <summary>A listener that counts the events it hears.</summary>
	class CountingListener : EventListener
	{
		/// <summary>
		/// Counts every OnEvent call, whatever the sender or data.
		/// </summary>
		public int Heard;

		public override void OnEvent(EventTrigger sender, EventData data, ResponseHandler callback = null)
		{
			Heard++;
		}
	}

	[Fact]
	public void AnAnimationEventTriggerDeliversItsEventOncePerPlay()
	{
		AnimationEventTrigger trigger = null;
		Animation anim = null;
		CountingListener listener = null;
		EngineHost.Build(() =>
		{
			listener = Make<CountingListener>("Listener");
			// Disabled first so the test can check that a listener added while disabled still
			// hears events once enabled.
			listener.enabled = false;
			GameObject go = new GameObject("Animated", typeof(Animation));
			anim = go.GetComponent<Animation>();
			AnimationClip clip = new AnimationClip { name = "Open" };
			clip.SetCurve("", typeof(Transform), "localPosition.x", AnimationCurve.Linear(0f, 0f, 1f, 1f));
			anim.clip = clip;
			trigger = Make<AnimationEventTrigger>("Event").Set("_anim", anim).Set("_delay", 0.2f);
		});
		int received = 0;
		trigger.TriggerEvent += (sender, data, callback) =>
		{
			received++;
			Assert.Same(trigger, sender);
			Assert.NotNull(data);
			// The callback handed to the handler is a method of the trigger itself.
			Assert.Same(trigger, callback.Target);
		};
		// A listener given the trigger while disabled hears it once it is enabled, once an event.
		listener.Add(trigger);
		listener.enabled = true;
		EngineHost.Step();
		anim.Play();
		EngineHost.RunSeconds(0.15f);
		Assert.Equal(0, received);
		// The 0.2 s delay is passed by 0.65 s, so the first play has delivered exactly one event.
		EngineHost.RunSeconds(0.5f);
		Assert.Equal(1, received);
		EngineHost.RunSeconds(1f);
		anim.Play();
		EngineHost.RunSeconds(0.3f);
		Assert.Equal(2, received);
		// A play stopped before the delay counts nothing towards the next play.
		EngineHost.RunSeconds(1f);
		anim.Play();
		EngineHost.RunSeconds(0.15f);
		// The stop at 0.15 s comes before the delay, so no event is sent and the time already
		// counted is dropped.
		anim.Stop();
		EngineHost.Step();
		// The new play counts from zero: 0.1 s gives nothing, 0.25 s gives the third event.
		anim.Play();
		EngineHost.RunSeconds(0.1f);
		Assert.Equal(2, received);
		EngineHost.RunSeconds(0.15f);
		Assert.Equal(3, received);
		Assert.Equal(3, listener.Heard);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void ThePlayerEnteringAndLeavingATriggerVolumeFiresItsTriggers()
	{
		GameObject player = null, lamp = null, exitLamp = null;
		EngineHost.Build(() =>
		{
			// The player starts at z = -10, outside the unit box collider at the origin.
			player = BubbleTests.Player(new Vector3(0f, 0f, -10f));
			lamp = Off("Lamp");
			exitLamp = Off("ExitLamp");
			GameObject volume = SceneKit.Make("Volume", null, typeof(BoxCollider), typeof(OnPlayerTouch), typeof(OnPlayerTouchExit));
			// As a trigger collider the volume reports entry and exit without blocking the player.
			volume.collider.isTrigger = true;
			volume.GetComponent<OnPlayerTouch>().Set("ObjectsToTrigger", new[] { Activator(ToggleType.Toggle, lamp) }).Set("_conditions", new Condition[0]);
			volume.GetComponent<OnPlayerTouchExit>().Set("ObjectsToTrigger", new[] { Activator(ToggleType.OneEnable, exitLamp) }).Set("_conditions", new Condition[0]);
		});
		EngineHost.Run(5);
		Assert.False(lamp.activeSelf);
		player.transform.position = Vector3.zero;
		EngineHost.Run(5);
		Assert.True(lamp.activeSelf);
		Assert.False(exitLamp.activeSelf);
		player.transform.position = new Vector3(0f, 0f, -10f);
		EngineHost.Run(5);
		Assert.True(exitLamp.activeSelf);

		// A dead player sets nothing off.
		PlayerPollingStation.Instance.PlayerValues.Set(PlayerValuesPollingTypeBool.IsDead, true, null);
		player.transform.position = Vector3.zero;
		EngineHost.Run(5);
		// Had the dead player's entry fired, the toggle would have turned the lamp off.
		Assert.True(lamp.activeSelf);
		Assert.Empty(EngineHost.Exceptions);
	}

	internal static T Make<T>(string name) where T : Component
	{
		// Makes a named object with one component of type T and returns that component.
		return SceneKit.Make(name, null, typeof(T)).GetComponent<T>();
	}

	internal static GameObject Off(string name)
	{
		// Deactivated on creation, so toggles and enables on it show clearly.
		GameObject go = new GameObject(name);
		go.SetActive(false);
		return go;
	}

	/// <summary>A trigger with no conditions that fires the targets.</summary>
	internal static T Fires<T>(string name, params GameObject[] targets) where T : Trigger
	{
		// An empty conditions array is set explicitly, so the trigger's conditions are an empty
		// array rather than left unset.
		return Make<T>(name).Set("ObjectsToTrigger", targets).Set("_conditions", new Condition[0]);
	}

	static Condition IsEnabled(GameObject target)
	{
		// The condition type is looked up by name in the assembly that defines Condition, then
		// pointed at the object to check.
		return SceneKit.Make("IsEnabled", null, typeof(Condition).Assembly.GetType("IsGameobjectEnabledCondition")).GetComponent<Condition>().Set("_gameobjectToCheck", target);
	}

	internal static GameObject Activator(ToggleType state, params GameObject[] objects)
	{
		// Returns the GameObject, not the component, since ObjectsToTrigger and the follow-up
		// fields take GameObjects.
		return Make<GameObjectActivator>("Activator").Set("_objects", objects).Set("_state", state).gameObject;
	}
}

/*
 * Helpers build a track from a fixed MIDI sample and one audio section, a sequencer holding the
 * tracks, and an observer that logs the track's events. Run builds the scene, hooks Listen onto
 * Debug.Logged and steps the engine, so the tests read every later log line through Logged.
 * Dispose unhooks Listen, because the hook is on a static event and would otherwise keep
 * collecting lines from later tests.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class MusicTests : GameTest, System.IDisposable
{
	// A MIDI file as MidiParser reads it (120 bpm, 480 ticks a beat): C5 on the loop's first beat, E5 on its third.
	static readonly byte[] MidiFile =
	{
		0x4D, 0x54, 0x68, 0x64, 0, 0, 0, 6, 0, 1, 0, 2, 0x01, 0xE0,
		0x4D, 0x54, 0x72, 0x6B, 0, 0, 0, 11, 0x00, 0xFF, 0x51, 0x03, 0x07, 0xA1, 0x20, 0x00, 0xFF, 0x2F, 0x00,
		0x4D, 0x54, 0x72, 0x6B, 0, 0, 0, 22, 0x00, 0x90, 0x3C, 0x64, 0x83, 0x60, 0x80, 0x3C, 0x40,
		0x83, 0x60, 0x90, 0x40, 0x64, 0x83, 0x60, 0x80, 0x40, 0x40, 0x00, 0xFF, 0x2F, 0x00,
	};

	/// <summary>
	/// Collects every message logged after Run hooks Listen; lines from the scene build are not in
	/// it.
	/// </summary>
	readonly List<string> _log = new List<string>();

	/// <summary>A music track: an 8-beat loop (4 s at 120 bpm), one section of 4 s, the MIDI notes.</summary>
	internal static AudioTrack Track(string name)
	{
		// The clip is 4 s of mono audio at 44100 Hz, so its sample count is 44100 * 4.
		AudioSection section = new AudioSection().Set("_clip", AudioClip.Create(name, 44100 * 4, 1, 44100, false)).Set("_end", 7).Set("_duration", 8);
		// The loop duration of 8 is what makes the OnBeat count wrap back to 1 after beat 8.
		AudioTrack track = ScriptableObject.CreateInstance<AudioTrack>().Set("_loopDuration", 8).Set("_maxVolume", 1f)
			.Set("_audioSections", new[] { section }).Set("_midiSample", MidiParser.CreateSample(MidiFile));
		track.name = name;
		return track;
	}

	internal static AudioSequencer Sequencer(params AudioTrack[] tracks)
	{
		return SceneKit.Make("AudioSequencer", null, typeof(AudioSequencer)).GetComponent<AudioSequencer>().Set("_allTracks", tracks);
	}

	static AudioSource[] Sources(AudioSequencer sequencer)
	{
		return sequencer.AudioTracksObject.GetComponentsInChildren<AudioSource>();
	}

	/// <summary>The sequencer, a TestAudioObserver logging everything of the track, and the given player; runs the seconds.</summary>
	AudioSequencer Run(AudioTrack track, float seconds, System.Type player, System.Action<GameObject> setPlayer)
	{
		AudioSequencer sequencer = null;
		EngineHost.Build(() =>
		{
			sequencer = Sequencer(track);
			setPlayer(SceneKit.Make("Player", null, player));
			SceneKit.Make("Observer", null, typeof(TestAudioObserver)).GetComponent<TestAudioObserver>().Set("_audioTrack", track)
				.Set("OnStart", true).Set("OnBeat", true).Set("OnNote", true).Set("OnAudioSequencerBeat", true);
		});
		// Hooked only after Build, so logging done while the scene is built is not collected.
		Debug.Logged += Listen;
		EngineHost.RunSeconds(seconds);
		return sequencer;
	}

	void Listen(string text, LogType type)
	{
		_log.Add(text);
	}

	string Logged(string prefix)
	{
		// Keeps only the lines that start with the prefix and ": ", strips that prefix, and joins
		// what is left with spaces. For example, "OnBeat: 3" becomes "3".
		return string.Join(" ", _log.Where(l => l.StartsWith(prefix + ": ")).Select(l => l.Substring(prefix.Length + 2)));
	}

	public new void Dispose()
	{
		Debug.Logged -= Listen;
		base.Dispose();
	}

	[Fact]
	public void AStartedTrackPlaysItsMusicAndRaisesBeatsAndNotesAtTheTempo()
	{
		AudioTrack track = Track("Music");
		// 2 s warm-up, then a beat each 0.5 s (120 bpm); the track loops every 8 beats.
		AudioSequencer sequencer = Run(track, 8f, typeof(StartupMusicPlayer), go => go.GetComponent<StartupMusicPlayer>().AudioTracks =
			new[] { new StartupMusicPlayer.AudioTrackHolder { AudioTrack = track, Volume = 0.5f } });
		// The sequencer's own count keeps rising, while the track's count restarts with its loop.
		Assert.Equal("1 2 3 4 5 6 7 8 9 10 11", Logged("OnAudioSequencerBeat"));
		Assert.Equal("1 2 3 4 5 6 7 8 1 2 3", Logged("OnBeat"));
		Assert.Equal("Music", Logged("OnStart"));
		// Each loop plays C and E once, so two loops give the notes twice.
		Assert.Equal("C E C E", Logged("OnAudioNote"));
		// Only one source may be playing, and it carries the volume set in the holder.
		AudioSource playing = Assert.Single(Sources(sequencer), s => s.isPlaying);
		Assert.Equal(0.5f, playing.volume);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void AResetRestartsTheTrackAtItsFirstBeatAndCallsBack()
	{
		AudioTrack track = Track("Music");
		AudioSequencer sequencer = Run(track, 3.6f, typeof(TestAudioPlayer), go => go.GetComponent<TestAudioPlayer>().Set("PlayAtStart", true).AudioTracks = new[] { track });
		// Holding R for a single step and then releasing it is what triggers the reset.
		Input.SetKey(KeyCode.R, true);
		EngineHost.Step();
		Input.SetKey(KeyCode.R, false);
		EngineHost.RunSeconds(1.5f);
		// Both counts start again at 1 after the reset, and OnStart is logged a second time.
		Assert.Equal("1 2 3 1 2 3", Logged("OnBeat"));
		Assert.Equal("1 2 3 1 2 3", Logged("OnAudioSequencerBeat"));
		Assert.Equal("Music Music", Logged("OnStart"));
		Assert.Contains("OnReset", _log);
		AudioSource playing = Assert.Single(Sources(sequencer), s => s.isPlaying);
		// The clip position is near 1 s, which matches the time run since the restart.
		Assert.InRange(playing.time, 0.9f, 1.2f);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void TheLevelsReplacementSettingsSetTheTempoAndSwapItsTracks()
	{
		AudioTrack original = Track("Original").Set("_autoTrack", true);
		AudioTrack replacement = Track("Replacement");
		AudioTrackReplacementSettings settings = BubbleTests.Prefab("ATR_Level", typeof(AudioTrackReplacementSettings)).GetComponent<AudioTrackReplacementSettings>();
		settings.SetBpm(90);
		settings.AddReplacement(original, replacement);
		// Registered under the folder path that goes with the prefab name set on the next line.
		Resources.Register("AudioReplacementPrefabs/ATR_Level", settings.gameObject);
		AudioTrackReplacementSettings.SetPrefabNameToLoad("ATR_Level");
		AudioSequencer sequencer;
		try
		{
			// 2 s warm-up, then ten beats of 2/3 s (90 bpm).
			sequencer = Run(original, 8.8f, typeof(StartupMusicPlayer), go => go.GetComponent<StartupMusicPlayer>().AudioTracks =
				new[] { new StartupMusicPlayer.AudioTrackHolder { AudioTrack = original, Volume = 1f } });
		}
		finally
		{
			// The prefab name is static, so it is cleared even when Run throws; otherwise later
			// tests would load the replacement too.
			AudioTrackReplacementSettings.SetPrefabNameToLoad(null);
		}
		Assert.Equal("1 2 3 4 5 6 7 8 9 10", Logged("OnAudioSequencerBeat"));
		Assert.Equal("1 2 3 4 5 6 7 8 1 2", Logged("OnBeat"));
		// The playing source holds the replacement's clip, while the sequencer still reports the
		// original track as playing.
		Assert.Equal("Replacement", Assert.Single(Sources(sequencer), s => s.isPlaying).clip.name);
		Assert.True(sequencer.IsPlaying(original));
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void AnOnNoteTriggerFiresOnItsTracksNotesAndItsObjectsWhenTheTrackIsMutedOrUnmuted()
	{
		AudioTrack track = Track("Music");
		GameObject muted = null, unmuted = null, noted = null;
		EngineHost.Build(() =>
		{
			Sequencer(track);
			// A negative distance override switches the player-distance gate off: every note fires.
			TriggerSystemTests.Fires<OnNote>("OnNote", CombatTests.Shows(out noted, "Noted")).Set("_track", track).Set("_overrideReactOnPlayerDistance", -1f)
				.Set("_onMute", CombatTests.Shows(out muted, "Muted")).Set("_onUnmute", CombatTests.Shows(out unmuted, "Unmuted"));
		});
		// Started outside Build. The 2.6 s that follow cover the warm-up and the first note.
		AudioSequencer.Instance.Play(track, null);
		EngineHost.RunSeconds(2.6f);
		Assert.True(noted.activeSelf);
		// The mute and unmute triggers fire inside these calls, so the asserts need no engine
		// step.
		AudioSequencer.Instance.Mute(null, track);
		Assert.True(muted.activeSelf);
		Assert.False(unmuted.activeSelf);
		AudioSequencer.Instance.Unmute(null, track);
		Assert.True(unmuted.activeSelf);
		Assert.Empty(EngineHost.Exceptions);
	}
}

/*
 * Tests for the music, sound-effect and reverb components, each run against a live sequencer in a
 * scene the test builds. Scene builds the sequencer, one zone component and a player at a start x,
 * then lets time pass; MoveTo then moves that player and lets the zones react. Both share
 * _sequencer and _player, so Scene (or a Build that sets _sequencer) must run before MoveTo or any
 * sequencer assertion. The expected volumes and reverb values follow from the distances the tests
 * choose.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class SoundZoneTests : GameTest
{
	/// <summary>
	/// Set by Scene or a test's Build and read by the assertions afterwards; it is replaced by each
	/// test's own build.
	/// </summary>
	AudioSequencer _sequencer;
	GameObject _player;

	/// <summary>The sequencer, a player (a sphere on a kinematic body) at x, and the zone built by zone; runs past the sequencer's warm-up.</summary>
	T Scene<T>(AudioTrack track, float x, System.Action<T> zone) where T : Component
	{
		// The layer is named before the scene is built, so components that look up "AudioTrigger"
		// by name find layer 8.
		LayerMask.SetLayerName(8, "AudioTrigger");
		T made = null;
		EngineHost.Build(() =>
		{
			_sequencer = MusicTests.Sequencer(track);
			// The zone is made bare and handed to the caller's setup before the player exists, so
			// its fields are set before the player can touch it.
			made = SceneKit.Make("Zone", null, typeof(T)).GetComponent<T>();
			zone(made);
			_player = SceneKit.Make("Player", null, typeof(SphereCollider), typeof(Rigidbody));
			// A kinematic body lets the test move the player by its transform alone while still
			// giving it trigger contacts with the zones.
			_player.GetComponent<Rigidbody>().isKinematic = true;
			_player.transform.position = new Vector3(x, 0f, 0f);
		});
		// Starting at x = -30 with a maximum distance of 20, the player is out of range, so the
		// warm-up starts no track.
		EngineHost.RunSeconds(2.5f);
		return made;
	}

	void MoveTo(float x)
	{
		_player.transform.position = new Vector3(x, 0f, 0f);
		// Half a second is enough for the zones to see the new position and finish any volume
		// change the tests check.
		EngineHost.RunSeconds(0.5f);
	}

	[Fact]
	public void PassingThroughAMusicZoneStartsFadesAndStopsItsTrack()
	{
		AudioTrack track = MusicTests.Track("Zone");
		Scene<AudioTrigger3D>(track, -30f, z => z.Set("_tracks", new[] { track }).Set("_maxDistance", 20).Set("_minDistance", 10)
			.Set("_fadeType", EaseType.Linear).Set("_stopTracksOnExit", true));
		Assert.False(_sequencer.IsPlaying(track));
		MoveTo(-15f);
		Assert.True(_sequencer.IsPlaying(track));
		// At x = -15 the distance is 15, between 10 and 20, so a linear fade gives (20 - 15) / (20
		// - 10) = 0.5.
		Assert.Equal(0.5f, track.GetVolume(), 3);
		MoveTo(-5f);
		Assert.Equal(1f, track.GetVolume(), 3);
		// At x = 30 the player is out of range, and _stopTracksOnExit stops the track instead of
		// only silencing it.
		MoveTo(30f);
		Assert.False(_sequencer.IsPlaying(track));
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void AFlatZoneStartsItsTrackFromTheFrontAndSetsTheVolumeBySideOnExit()
	{
		AudioTrack track = MusicTests.Track("Zone");
		// The zone lies flat in the player's plane and reaches 20 back (-x) from its front edge.
		Scene<AudioTrigger2D>(track, 10f, z => z.Set("_tracks", new[] { track }).Set("_minVolume", 0.2f));
		MoveTo(0.3f);
		Assert.True(_sequencer.IsPlaying(track));
		MoveTo(-10f);
		MoveTo(-30f);
		// Leaving through the back (-30, past the 20 deep zone) keeps full volume.
		Assert.Equal(1f, track.GetVolume(), 3);
		MoveTo(-10f);
		MoveTo(10f);
		// Leaving through the front instead sets _minVolume, 0.2, and the track keeps playing.
		Assert.Equal(0.2f, track.GetVolume(), 3);
		Assert.True(_sequencer.IsPlaying(track));
		Assert.Empty(EngineHost.Exceptions);
	}

	static AudioEffect Effect(string name, float seconds, float maxVolume)
	{
		// The clip is 44100 * seconds samples of mono at 44100 Hz, so its length in seconds is the
		// given number.
		return ScriptableObject.CreateInstance<AudioEffect>().Set("_clip", AudioClip.Create(name, (int)(44100 * seconds), 1, 44100, false)).Set("_maxVolume", maxVolume);
	}

	[Fact]
	public void ASoundEffectPlaysOnceAndALoopFadesInAndOut()
	{
		GameObject hit = null, loop = null, stop = null;
		EngineHost.Build(() =>
		{
			_sequencer = MusicTests.Sequencer();
			GameObject camera = SceneKit.Make("Main Camera", null, typeof(Camera), typeof(AudioReverbFilter), typeof(SoundInfoModeManager));
			camera.tag = "MainCamera";
			camera.GetComponent<SoundInfoModeManager>().enabled = false;
			hit = SceneKit.Make("Hit", null, typeof(PlaySoundEffect));
			// The effect is expected to play at _volume times its _maxVolume: 0.8 * 0.5 = 0.4.
			hit.GetComponent<PlaySoundEffect>().Set("_effects", new[] { Effect("Hit", 1f, 0.5f) }).Set("_volume", 0.8f);
			loop = SceneKit.Make("Loop", null, typeof(PlayLoopedSoundEffect));
			loop.GetComponent<PlayLoopedSoundEffect>().Set("_effect", Effect("Loop", 1f, 1f)).Set("_volume", 0.5f).Set("_fadeInTime", 1f).Set("_fadeOutTime", 1f);
			stop = SceneKit.Make("Stop", null, typeof(StopLoopingSoundEffect));
			stop.GetComponent<StopLoopingSoundEffect>().Set("_playSoundEffect", loop.GetComponent<PlayLoopedSoundEffect>());
		});
		EngineHost.Step();
		TriggerUtility.Trigger(hit, null);
		TriggerUtility.Trigger(loop, null);
		// One source is added per triggered effect; the test takes the first as the hit's.
		AudioSource[] sources = _sequencer.AudioEffectsObject.GetComponents<AudioSource>();
		Assert.Equal(2, sources.Length);
		Assert.True(sources[0].isPlaying);
		Assert.Equal(0.4f, sources[0].volume, 3);
		EngineHost.RunSeconds(2f);
		// The hit ended and its source was removed; the loop has faded in and sounds on.
		AudioSource looping = Assert.Single(_sequencer.AudioEffectsObject.GetComponents<AudioSource>());
		Assert.True(looping.isPlaying);
		// After two seconds the one second fade-in is over, so the loop sits at its _volume, 0.5.
		Assert.Equal(0.5f, looping.volume, 3);
		TriggerUtility.Trigger(stop, null);
		EngineHost.RunSeconds(0.5f);
		// Half way through the one second fade-out, 0.5 falls to about 0.25.
		Assert.InRange(looping.volume, 0.2f, 0.3f);
		EngineHost.RunSeconds(0.6f);
		// By 1.1 s the fade-out has ended and the loop's source has been removed as well.
		Assert.Empty(_sequencer.AudioEffectsObject.GetComponents<AudioSource>());
		Assert.Empty(EngineHost.Exceptions);
	}

	/// <summary>The listener's reverb fader: outside (room -1000, decay 1 s) and inside (room 0, decay 3 s).</summary>
	static AudioReverbFilter Fader()
	{
		// Settings index 0 is the outside blend end and index 1 the inside one, matching
		// _reverbSettingsIndexInside = 1.
		ReverbFilterFader fader = SceneKit.Make("Listener", null, typeof(AudioReverbFilter), typeof(ReverbFilterFader)).GetComponent<ReverbFilterFader>();
		fader.Settings = new List<ReverbFilterFader.ReverbSettings>
		{
			new ReverbFilterFader.ReverbSettings { room = -1000f, decayTime = 1f },
			new ReverbFilterFader.ReverbSettings { room = 0f, decayTime = 3f },
		};
		return fader.GetComponent<AudioReverbFilter>();
	}

	[Fact]
	public void AReverbZoneBlendsTheFilterFromOutsideToInsideWithDistance()
	{
		AudioReverbFilter filter = null;
		Scene<ReverbTrigger3D>(null, -30f, z =>
		{
			z.Set("_maxDistance", 20).Set("_minDistance", 10).Set("_fadeType", EaseType.Linear).Set("_reverbSettingsIndexInside", 1);
			filter = Fader();
		});
		MoveTo(-15f);
		// At x = -15 the blend is 0.5: room -1000 + 0.5 * 1000 = -500 and decay 1 + 0.5 * (3 - 1)
		// = 2.
		Assert.Equal(-500f, filter.room, 1);
		Assert.Equal(2f, filter.decayTime, 3);
		MoveTo(-5f);
		Assert.Equal(0f, filter.room, 1);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void AFlatReverbZoneBlendsTheFilterWithTheDistanceOfAListenerAtItsFrontEdge()
	{
		AudioReverbFilter filter = null;
		// The zone reaches 20 back (-x) from its front edge and blends while the listener is in front
		// of the edge and touches the zone: fully inside at the edge, fully outside 20 away.
		Scene<ReverbTrigger2D>(null, 10f, z =>
		{
			z.Set("_fadeType", EaseType.Linear).Set("_reverbSettingsIndexInside", 1);
			filter = Fader();
		});
		_player.GetComponent<SphereCollider>().radius = 5f;
		MoveTo(4f);
		// At x = 4 with radius 5 the player still touches the zone; weight 1 - 4/20 = 0.8 gives
		// room -200 and decay 1 + 0.8 * 2 = 2.6.
		Assert.Equal(-200f, filter.room, 1);
		Assert.Equal(2.6f, filter.decayTime, 3);
		// At x = 2 the weight is 1 - 2/20 = 0.9, so room is -1000 + 900 = -100.
		MoveTo(2f);
		Assert.Equal(-100f, filter.room, 1);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void AFadeActionFadesItsTrackOutAndThenTriggersItsFollowUp()
	{
		AudioTrack track = MusicTests.Track("Fade");
		GameObject shown = null;
		FadeAudioTrackVolume fade = Scene<FadeAudioTrackVolume>(track, -30f, f =>
		{
			GameObject done = CombatTests.Shows(out shown, "Shown");
			f.Set("_fadeDirection", FadeDirection.Out).Set("_audioTrackToFade", track).Set("_fadeDuration", 1f).Set("_onFadeFinished", done);
		});
		// The track is started directly and given 0.6 s so it plays at full volume before the fade
		// begins.
		_sequencer.Play(track, null);
		EngineHost.RunSeconds(0.6f);
		TriggerUtility.Trigger(fade.gameObject, null);
		EngineHost.RunSeconds(0.5f);
		// Half of the one second fade-out has passed, so the volume is near 0.5 and the follow-up
		// has not fired yet.
		Assert.InRange(track.GetVolume(), 0.4f, 0.6f);
		Assert.False(shown.activeSelf);
		EngineHost.RunSeconds(0.6f);
		Assert.Equal(0f, track.GetVolume());
		// After the fade the track's source keeps playing, silent, rather than being stopped.
		Assert.Equal(0f, Assert.Single(_sequencer.AudioTracksObject.GetComponentsInChildren<AudioSource>(), a => a.isPlaying).volume);
		Assert.True(shown.activeSelf);
		Assert.Empty(EngineHost.Exceptions);
	}
}

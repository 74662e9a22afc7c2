// Stand-in for the Unity engine: audio (silent; play positions follow the unscaled audio clock).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		int _samples;
		int _frequency;

		public float length
		{
			get { return _frequency > 0 ? (float)_samples / _frequency : 0f; }
		}

		/// <summary>A silent clip of the given length in samples.</summary>
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { name = name, _samples = lengthSamples, _frequency = frequency };
		}
	}

	public static class AudioSettings
	{
		public static double dspTime
		{
			// Taken from the real-time clock in this stub; Unity advances dspTime from the samples
			// its audio system has processed.
			get { return Time.realtimeSinceStartup; }
		}
	}

	public sealed class AudioListener : Behaviour
	{
		static float _volume = 1f;
		static bool _pause;

		public static float volume
		{
			get { return _volume; }
			set { _volume = Mathf.Clamp01(value); }
		}

		/// <summary>Pauses every source that does not ignore listener pause.</summary>
		public static bool pause
		{
			get { return _pause; }
			set
			{
				AudioSource.SyncAll();
				_pause = value;
			}
		}
	}

	public sealed class AudioSource : Behaviour
	{
		static readonly List<AudioSource> Sources = new List<AudioSource>();

		enum State
		{
			Stopped,
			Playing,
			Paused
		}

		State _state;
		double _position;
		double _syncedAt;
		double _startAt;
		double _endAt = double.MaxValue;
		double _oneShotUntil;
		float _pitch = 1f;
		float _volume = 1f;
		bool _ignoreListenerPause;
		bool _loop;
		AudioClip _clip;

		public AudioSource()
		{
			Sources.Add(this);
		}

		/// <summary>A new clip stops the source.</summary>
		public AudioClip clip
		{
			get { return _clip; }
			set
			{
				if (value != _clip)
				{
					Stop();
				}
				_clip = value;
			}
		}

		public bool loop
		{
			get { return _loop; }
			set
			{
				Sync();
				_loop = value;
			}
		}

		public bool mute { get; set; }
		public bool playOnAwake { get; set; } = true;
		public bool ignoreListenerVolume { get; set; }
		public float pan { get; set; }

		public float volume
		{
			get { return _volume; }
			set { _volume = Mathf.Clamp01(value); }
		}

		public float pitch
		{
			get { return _pitch; }
			set
			{
				Sync();
				_pitch = value;
			}
		}

		public bool ignoreListenerPause
		{
			get { return _ignoreListenerPause; }
			set
			{
				Sync();
				_ignoreListenerPause = value;
			}
		}

		/// <summary>Playing (or scheduled, or paused only by the listener), or a one-shot still sounding.</summary>
		public bool isPlaying
		{
			get
			{
				Sync();
				return _state == State.Playing || _oneShotUntil > AudioSettings.dspTime;
			}
		}

		/// <summary>Play position in seconds.</summary>
		public float time
		{
			get
			{
				Sync();
				return (float)_position;
			}
			set
			{
				Sync();
				_position = Math.Max(0f, value);
			}
		}

		public void Play()
		{
			PlayScheduled(AudioSettings.dspTime);
		}

		/// <summary>Starts at the given time of the audio clock; an unpaused source starts from the beginning.</summary>
		public void PlayScheduled(double time)
		{
			Sync();
			if (clip == null || !isActiveAndEnabled)
			{
				return;
			}
			if (_state != State.Paused)
			{
				_position = 0.0;
			}
			_state = State.Playing;
			_startAt = time;
			_endAt = double.MaxValue;
			_syncedAt = AudioSettings.dspTime;
		}

		public void SetScheduledEndTime(double time)
		{
			Sync();
			_endAt = time;
		}

		public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
		{
			if (clip != null && _pitch > 0f && isActiveAndEnabled)
			{
				_oneShotUntil = Math.Max(_oneShotUntil, AudioSettings.dspTime + clip.length / _pitch);
			}
		}

		public void Stop()
		{
			Sync();
			_state = State.Stopped;
			_position = 0.0;
			_oneShotUntil = 0.0;
		}

		public void Pause()
		{
			Sync();
			if (_state == State.Playing)
			{
				_state = State.Paused;
			}
		}

		void OnEnable()
		{
			if (playOnAwake)
			{
				Play();
			}
		}

		void OnDisable()
		{
			Stop();
		}

		void OnDestroy()
		{
			Sources.Remove(this);
		}

		internal static void SyncAll()
		{
			Sources.RemoveAll(s => s.IsDestroyed);
			foreach (AudioSource s in Sources)
			{
				s.Sync();
			}
		}

		/// <summary>Moves the play position up to the audio clock's now.</summary>
		void Sync()
		{
			double now = AudioSettings.dspTime;
			if (now < _syncedAt)
			{
				_syncedAt = now;
			}
			if (_state == State.Playing && _clip != null)
			{
				double from = Math.Max(_syncedAt, _startAt);
				double to = Math.Min(now, _endAt);
				bool held = AudioListener.pause && !_ignoreListenerPause;
				if (to > from && !held)
				{
					double length = _clip.length;
					_position += (to - from) * _pitch;
					if (_loop && length > 0.0)
					{
						_position %= length;
						if (_position < 0.0)
						{
							_position += length;
						}
					}
					else if (_position >= length || _position < 0.0)
					{
						_state = State.Stopped;
						_position = 0.0;
					}
				}
				if (now >= _endAt && _state == State.Playing)
				{
					_state = State.Stopped;
					_position = 0.0;
				}
			}
			_syncedAt = now;
		}
	}

	public enum AudioReverbPreset
	{
		Off, Generic, PaddedCell, Room, Bathroom, Livingroom, Stoneroom, Auditorium, Concerthall, Cave, Arena, Hangar,
		CarpetedHallway, Hallway, StoneCorridor, Alley, Forest, City, Mountains, Quarry, Plain, ParkingLot, SewerPipe,
		Underwater, Drugged, Dizzy, Psychotic, User
	}

	/// <summary>Reverb settings kept as set (Unity's defaults); nothing is heard.</summary>
	public sealed class AudioReverbFilter : Behaviour
	{
		public AudioReverbPreset reverbPreset { get; set; } = AudioReverbPreset.User;
		public float dryLevel { get; set; }
		public float room { get; set; } = -1000f;
		public float roomHF { get; set; } = -100f;
		public float roomLF { get; set; }
		public float roomRolloff { get; set; }
		public float decayTime { get; set; } = 1.49f;
		public float decayHFRatio { get; set; } = 0.83f;
		public float reflectionsLevel { get; set; } = -2602f;
		public float reflectionsDelay { get; set; } = 0.007f;
		public float reverbLevel { get; set; } = 200f;
		public float reverbDelay { get; set; } = 0.011f;
		public float hfReference { get; set; } = 5000f;
		public float lFReference { get; set; } = 250f;
		public float diffusion { get; set; } = 100f;
		public float density { get; set; } = 100f;
	}
}

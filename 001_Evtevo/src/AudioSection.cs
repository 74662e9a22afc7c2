using System;
using UnityEngine;

/// <summary>
/// One part of an AudioTrack's loop: a clip whose beginning lies on loop beat StartOffset and
/// which lasts Duration beats. The track starts it on any loop beat from Start to End (inclusive),
/// scheduled on the next beat's audio time and entered at that beat's place in the clip. Two
/// sources take turns, so a repeat can start while the previous one still sounds.
/// </summary>
[Serializable]
public class AudioSection
{
	[SerializeField]
	private AudioClip _clip;
	[SerializeField]
	private int _start;
	[SerializeField]
	private int _end;
	[SerializeField]
	private int _startOffset;
	[SerializeField]
	private int _duration;

	[NonSerialized]
	private AudioSource[] _sources;
	[NonSerialized]
	private bool[] _cut = new bool[2];
	[NonSerialized]
	private int _current;
	[NonSerialized]
	private double _beatTime;
	[NonSerialized]
	private float _volume = 1f;
	[NonSerialized]
	private float _pan;
	[NonSerialized]
	private bool _mute;

	public int Start { get { return _start; } }
	public int End { get { return _end; } }
	public int StartOffset { get { return _startOffset; } }
	public int Duration { get { return _duration; } }

	/// <summary>
	/// Makes the section's two sources under the sequencer's tracks object (once; again after they
	/// were destroyed with it). False when there is no clip to play.
	/// </summary>
	public bool Init(AudioTrack track, float volume, bool mute)
	{
		if (_clip == null || track.AudioSequencer == null)
			return false;

		_beatTime = track.AudioSequencer.BeatTimeDsp;
		if (_sources == null || !_sources[0] || !_sources[1])
		{
			var holder = new GameObject(track.name + " " + _clip.name);
			holder.transform.parent = track.AudioSequencer.AudioTracksObject.transform;
			_sources = new AudioSource[2];
			for (int i = 0; i < 2; i++)
			{
				_sources[i] = holder.AddComponent<AudioSource>();
				_sources[i].playOnAwake = false;
				_sources[i].clip = _clip;
			}
		}
		_cut = new bool[2];
		_volume = volume;
		_mute = mute;
		Apply();
		return true;
	}

	/// <summary>
	/// Schedules the clip to sound from nextBeatTime, entered at loop beat `beat`. A beat before
	/// StartOffset delays the start instead; false when nothing was scheduled.
	/// </summary>
	public bool Play(int beat, double nextBeatTime)
	{
		if (!HasSources())
			return false;

		double clipTime = (beat - _startOffset) * _beatTime;
		double startTime = nextBeatTime;
		if (clipTime < 0)
		{
			startTime -= clipTime;
			clipTime = 0;
		}
		if (clipTime >= _clip.length)
			return false;

		_current = 1 - _current;
		AudioSource source = _sources[_current];
		source.PlayScheduled(startTime);
		source.time = (float)clipTime;
		_cut[_current] = false;
		return true;
	}

	public void Stop()
	{
		if (!HasSources())
			return;

		for (int i = 0; i < 2; i++)
		{
			_sources[i].Stop();
			_cut[i] = false;
		}
	}

	/// <summary>
	/// Reset step 1 (before the reset beat): whatever sounds or waits ends at the reset time.
	/// </summary>
	public void Reset1(int beat, double nextBeatTime)
	{
		if (!HasSources())
			return;

		for (int i = 0; i < 2; i++)
		{
			if (!_sources[i].isPlaying)
				continue;
			_sources[i].SetScheduledEndTime(nextBeatTime);
			_cut[i] = true;
		}
	}

	/// <summary>
	/// Reset step 2 (on the reset beat): the sources cut in step 1 are stopped and rewound.
	/// </summary>
	public void Reset2()
	{
		if (!HasSources())
			return;

		for (int i = 0; i < 2; i++)
		{
			if (!_cut[i])
				continue;
			_sources[i].Stop();
			_cut[i] = false;
		}
	}

	/// <summary>
	/// Reset step 3 (a beat later): only the playback started at the reset may still sound.
	/// </summary>
	public void Reset3()
	{
		if (!HasSources())
			return;

		_sources[1 - _current].Stop();
		_cut[1 - _current] = false;
	}

	public void Mute()
	{
		_mute = true;
		Apply();
	}

	public void Unmute()
	{
		_mute = false;
		Apply();
	}

	public void SetVolume(float volume)
	{
		_volume = volume;
		Apply();
	}

	public void SetPan(float pan)
	{
		_pan = pan;
		Apply();
	}

	private void Apply()
	{
		if (!HasSources())
			return;

		foreach (AudioSource source in _sources)
		{
			source.volume = _volume;
			source.mute = _mute;
			source.pan = _pan;
		}
	}

	private bool HasSources()
	{
		return _clip != null && _sources != null && _sources[0] && _sources[1];
	}
}

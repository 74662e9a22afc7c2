using System;
using UnityEngine;

/// <summary>
/// Pause state of a level. The pause button (read in Update, so disabling this stops it) toggles
/// it; PauseChanged tells the listeners, and AudioSequencer stops the clock and the audio on it.
/// </summary>
public class PauseManager : Singleton<PauseManager>
{
	[SerializeField]
	private float _pauseDelayedTime = 0.2f;

	private bool _pause;

	private float _unpausedAt = float.NegativeInfinity;

	public event Action<bool> PauseChanged;

	public bool Pause
	{
		get { return _pause; }
	}

	/// <summary>
	/// True while paused and for _pauseDelayedTime (unscaled seconds) after the pause ends.
	/// </summary>
	public bool PauseDelayed
	{
		get { return _pause || Time.realtimeSinceStartup < _unpausedAt + _pauseDelayedTime; }
	}

	private void Update()
	{
		if (Singleton<PlayerPollingStation>.Instance != null && Singleton<PlayerPollingStation>.Instance.Input.Get(BBInputPollingTypeBool.IsPauseButtonDown, this))
		{
			TogglePause();
		}
	}

	public void TogglePause()
	{
		SetPause(!_pause);
	}

	public void PauseOn()
	{
		SetPause(true);
	}

	public void PauseOff()
	{
		SetPause(false);
	}

	private void SetPause(bool pause)
	{
		if (_pause == pause)
		{
			return;
		}
		_pause = pause;
		if (!pause)
		{
			_unpausedAt = Time.realtimeSinceStartup;
		}
		Action<bool> handler = PauseChanged;
		if (handler != null)
		{
			handler(pause);
		}
	}
}

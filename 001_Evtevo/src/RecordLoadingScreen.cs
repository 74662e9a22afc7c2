/*
 * Loops a ten-segment loading indicator made of UI widgets. Update accumulates time and scales it
 * by the frequency into a 0-to-1 progress value. AnimateRecord fades in one segment as progress
 * crosses each tenth. Segments n and n+5 are paired, so lighting one dims the other to a partial
 * alpha, and a band of five lit segments travels around the record. Time resets once progress
 * reaches 1, which starts the next cycle.
 */
using UnityEngine;
using System.Collections;

public class RecordLoadingScreen : MonoBehaviour {
	[SerializeField]
	private UIWidget _recordPart0;
	[SerializeField]
	private UIWidget _recordPart1;
	[SerializeField]
	private UIWidget _recordPart2;
	[SerializeField]
	private UIWidget _recordPart3;
	[SerializeField]
	private UIWidget _recordPart4;
	[SerializeField]
	private UIWidget _recordPart5;
	[SerializeField]
	private UIWidget _recordPart6;
	[SerializeField]
	private UIWidget _recordPart7;
	[SerializeField]
	private UIWidget _recordPart8;
	[SerializeField]
	private UIWidget _recordPart9;

	/// <summary>
	/// Cycles per second; 1.0 gives a one-second loop and 0.5 a two-second loop.
	/// </summary>
	[SerializeField]
	private float _frequency = 1.0f;
	[SerializeField]
	private float _fadeTime  = 0.2f;
	/// <summary>
	/// Alpha that a dimmed segment fades to, rather than becoming fully transparent.
	/// </summary>
	[SerializeField]
	private float _alphaFadeOut = 0.4f;

	private float _time;
	private float _timeFake;

	/// <summary>
	/// The flags persist across cycles; each segment is re-lit only after its pair has dimmed it.
	/// </summary>
	private bool _recordPart0Enabled;
	private bool _recordPart1Enabled;
	private bool _recordPart2Enabled;
	private bool _recordPart3Enabled;
	private bool _recordPart4Enabled;
	private bool _recordPart5Enabled;
	private bool _recordPart6Enabled;
	private bool _recordPart7Enabled;
	private bool _recordPart8Enabled;
	private bool _recordPart9Enabled;

	void Awake () {
	}

	void Start () {
		// Clears all flags, so the first cycle lights segments 0 to 4 without dimming anything.
		_recordPart0Enabled = false;
		_recordPart1Enabled = false;
		_recordPart2Enabled = false;
		_recordPart3Enabled = false;
		_recordPart4Enabled = false;
		_recordPart5Enabled = false;
		_recordPart6Enabled = false;
		_recordPart7Enabled = false;
		_recordPart8Enabled = false;
		_recordPart9Enabled = false;
	}

	IEnumerator FakeUpdate () {
		Debug.Log("Fake update started");
		while (true) {
			yield return new WaitForSeconds(0.01f);
			_timeFake += 0.01f;
			Debug.Log(_timeFake);
		}
	}
	
	public void Update () {
		_time += Time.deltaTime;
		// For example, time 0.35 at frequency 1 gives 0.35, so segments 0, 1 and 2 are lit.
		float p = _time * _frequency;

		AnimateRecord(p);
		// repeat when exceeding time
		if (p >= 1f) {
			// Reset to zero rather than by subtracting 1, so any overshoot past 1 is dropped; the
			// frame that reaches 1 is animated before the reset.
			_time = 0f;
		}
	}

	private void AnimateRecord(float percentage) {
		// Checking the flag first makes each fade start only once per activation instead of on
		// every frame.
		if (_recordPart0Enabled == false && percentage >= 0.1f) {
			_recordPart0Enabled = true;
			AnimateRecordPart(_recordPart0, true);
			if (_recordPart5Enabled == true) {
				_recordPart5Enabled = false;
				AnimateRecordPart(_recordPart5, false);
			}
		}

		if (_recordPart1Enabled == false && percentage >= 0.2f) {
			_recordPart1Enabled = true;
			AnimateRecordPart(_recordPart1, true);
			if (_recordPart6Enabled == true) {
				_recordPart6Enabled = false;
				AnimateRecordPart(_recordPart6, false);
			}
		}

		if (_recordPart2Enabled == false && percentage >= 0.3f) {
			_recordPart2Enabled = true;
			AnimateRecordPart(_recordPart2, true);
			if (_recordPart7Enabled == true) {
				_recordPart7Enabled = false;
				AnimateRecordPart(_recordPart7, false);
			}
		}			

		if (_recordPart3Enabled == false && percentage >= 0.4f) {
			_recordPart3Enabled = true;
			AnimateRecordPart(_recordPart3, true);
			if (_recordPart8Enabled == true) {
				_recordPart8Enabled = false;
				AnimateRecordPart(_recordPart8, false);
			}
		}

		if (_recordPart4Enabled == false && percentage >= 0.5f) {
			_recordPart4Enabled = true;
			AnimateRecordPart(_recordPart4, true);
			if (_recordPart9Enabled == true) {
				_recordPart9Enabled = false;
				AnimateRecordPart(_recordPart9, false);
			}
		}

		// From here on, lighting segment n+5 dims segment n, so at the end of a cycle segments 5
		// to 9 are lit and 0 to 4 are dim.
		if (_recordPart5Enabled == false && percentage >= 0.6f) {
			_recordPart5Enabled = true;
			AnimateRecordPart(_recordPart5, true);
			if (_recordPart0Enabled == true) {
				_recordPart0Enabled = false;
				AnimateRecordPart(_recordPart0, false);
			}
		}

		if (_recordPart6Enabled == false && percentage >= 0.7f) {
			_recordPart6Enabled = true;
			AnimateRecordPart(_recordPart6, true);
			if (_recordPart1Enabled == true) {
				_recordPart1Enabled = false;
				AnimateRecordPart(_recordPart1, false);
			}
		}

		if (_recordPart7Enabled == false && percentage >= 0.8f) {
			_recordPart7Enabled = true;
			AnimateRecordPart(_recordPart7, true);
			if (_recordPart2Enabled == true) {
				_recordPart2Enabled = false;
				AnimateRecordPart(_recordPart2, false);
			}
		}

		if (_recordPart8Enabled == false && percentage >= 0.9f) {
			_recordPart8Enabled = true;
			AnimateRecordPart(_recordPart8, true);
			if (_recordPart3Enabled == true) {
				_recordPart3Enabled = false;
				AnimateRecordPart(_recordPart3, false);
			}
		}

		// A threshold of 1.0 is reached only on the frame where Update resets the time.
		if (_recordPart9Enabled == false && percentage >= 1.0f) {
			_recordPart9Enabled = true;
			AnimateRecordPart(_recordPart9, true);
			if (_recordPart4Enabled == true) {
				_recordPart4Enabled = false;
				AnimateRecordPart(_recordPart4, false);
			}
		}
	}

	/// <summary>
	/// Starts an alpha tween on the widget's object over _fadeTime, to fully opaque or to the
	/// dimmed alpha.
	/// </summary>
	private void AnimateRecordPart(UIWidget recordPart, bool fadeIn = true) {
		if (fadeIn) {
			TweenAlpha.Begin(recordPart.gameObject, _fadeTime, 1);
		} else {
			TweenAlpha.Begin(recordPart.gameObject, _fadeTime, _alphaFadeOut);
		}
			
	}
}

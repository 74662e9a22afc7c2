/*
 * Runs this trigger again and again at random intervals. Each coroutine waits a delay drawn
 * between _minTime and _maxTime, calls Run, then starts a fresh coroutine with a new delay.
 */
using System.Collections;
using Evtevo.TriggerSystem;
using UnityEngine;

public class RandomTimeTrigger : Trigger
{
	[SerializeField]
	private float _minTime;

	[SerializeField]
	private float _maxTime;

	private void Start()
	{
		StartCoroutine( TimedTrigger( Random.Range( _minTime, _maxTime ) ) );
	}

	private IEnumerator TimedTrigger(float delay)
	{
		yield return new WaitForSeconds(delay);
		Run(null, null);
		StartCoroutine(TimedTrigger(Random.Range(_minTime, _maxTime)));
	}
}

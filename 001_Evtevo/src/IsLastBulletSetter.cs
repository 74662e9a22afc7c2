/*
 * Condition that compares the assigned object with the GameObject of the player polling station's
 * last bullet setter.
 */
using Evtevo.TriggerSystem;
using UnityEngine;

public class IsLastBulletSetter : Condition 
{
	[SerializeField]
	private GameObject _objectToCheck;
    public override bool Evaluate()
    {
		return _objectToCheck == Singleton<PlayerPollingStation>.Instance.LastBulletSetter.gameObject;
    }
}

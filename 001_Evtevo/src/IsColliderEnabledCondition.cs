/*
 * True while the referenced collider's own enabled flag is set, whatever the state of its
 * GameObject.
 */
using UnityEngine;

class IsColliderEnabledCondition : Condition
{
    [SerializeField]
    private Collider _colliderToCheck;

	// Use this for initialization
	void Start () {
	}

	public override bool Evaluate()
	{
		return _colliderToCheck.enabled;
	}
}

/*
 * True when the referenced GameObject's own active flag is set, even if a parent is inactive.
 */
using UnityEngine;

class IsGameobjectEnabledCondition : Condition
{
    [SerializeField]
    private GameObject _gameobjectToCheck;

	// Use this for initialization
	void Start () {
	}

	public override bool Evaluate()
	{
		return _gameobjectToCheck.activeSelf;
	}
}

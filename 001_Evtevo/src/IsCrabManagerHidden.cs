/*
 * Reports the Hidden flag of the referenced CrabGroupManager, which other code can replace through
 * the public property.
 */
using UnityEngine;

public class IsCrabManagerHidden : Condition
{
    [SerializeField]
    private CrabGroupManager _crabGroupManager;

	// Use this for initialization
	void Start () {
	}

    public CrabGroupManager CrabGroupManager { get { return _crabGroupManager; } set { _crabGroupManager = value; } }

	public override bool Evaluate()
	{
		return CrabGroupManager.Hidden;
	}
}

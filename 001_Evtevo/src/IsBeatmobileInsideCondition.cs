/*
 * Tracks whether the PlayerInteractions.Instance.Beatmobile object is inside this object's
 * trigger, and clears that state whenever PlayerSwitched fires.
 */
using UnityEngine;

public class IsBeatmobileInsideCondition : Condition
{
    [SerializeField]
    private bool _dontSetPlayerOnlyLayer;

	// Use this for initialization
	void Awake () {
	    if (!_dontSetPlayerOnlyLayer)
	    {
            gameObject.layer = LayerMask.NameToLayer("PlayerTrigger");
	    }
	}

    [SerializeField]
    [InspectorReadOnly]
	private bool _isInside;

    void OnEnable()
    {
        // wait a little bit for playerinteractions to do its job, then add event handlers
        this.DelayExec(0.1f, () => {
            // The handler is added through a 0.1 s DelayExec callback, while OnDisable removes it
            // directly.
            PlayerInteractions.Instance.PlayerSwitched += InstanceOnPlayerSwitched;
        }, false, true);
    }

    void OnDisable()
    {
        PlayerInteractions.Instance.PlayerSwitched -= InstanceOnPlayerSwitched;
    }

	void InstanceOnPlayerSwitched()
	{
		// A switch forces the flag to false until the next OnTriggerEnter from the Beatmobile
		// object.
		_isInside = false;
	}

	void OnTriggerEnter(Collider other)
	{
		// Only the exact Beatmobile GameObject counts; colliders on its child objects do not
		// match.
		if (other.gameObject == PlayerInteractions.Instance.Beatmobile)
		{
			_isInside = true;
		}
	}

	public void OnTriggerExit(Collider other)
	{
		if (other.gameObject == PlayerInteractions.Instance.Beatmobile)
		{
			_isInside = false;
		}
	}

	public override bool Evaluate()
	{
		return _isInside;
	}
}

/*
 * Tracks whether the PlayerInteractions.Instance.Beatbuddy object is inside this object's trigger,
 * and clears that state whenever PlayerSwitched fires.
 */
using UnityEngine;

public class IsBeatbuddyInsideCondition : Condition
{
    [SerializeField]
    private bool _dontSetPlayerOnlyLayer;

	[SerializeField]
    [InspectorReadOnly]
    private bool _isInside;

	// Use this for initialization
	void Awake ()
	{
	    if (!_dontSetPlayerOnlyLayer)
	    {
            gameObject.layer = LayerMask.NameToLayer("PlayerTrigger");
	    }
	}

    void OnEnable()
    {
        // wait a little bit for playerinteractions to do its job, then add event handlers
        this.DelayExec(0.1f, () => {
            PlayerInteractions.Instance.PlayerSwitched += InstanceOnPlayerSwitched;
        }, false, true);
    }

    void OnDisable()
    {
        PlayerInteractions.Instance.PlayerSwitched -= InstanceOnPlayerSwitched;
    }

	void InstanceOnPlayerSwitched()
	{
		// A switch forces the flag to false until the next OnTriggerEnter from the Beatbuddy
		// object.
		_isInside = false;
	}

    void OnTriggerEnter(Collider other)
    {
        // Only the exact Beatbuddy GameObject counts; a collider on one of its children has a
        // different gameObject and does not match.
        if (other.gameObject == PlayerInteractions.Instance.Beatbuddy)
        {
            _isInside = true;
        }
    }

    public void OnTriggerExit(Collider other)
    {
        if (other.gameObject == PlayerInteractions.Instance.Beatbuddy)
        {
            _isInside = false;
        }
    }

	public override bool Evaluate()
	{
		return _isInside;
	}
}

/*
 * Fires the trigger when the player enters while alive and the component is enabled. Start moves
 * this object to the PlayerTrigger layer unless _dontSetPlayerOnlyLayer is set.
 */
using UnityEngine;

public class OnPlayerTouch : global::Evtevo.TriggerSystem.Trigger {

    [SerializeField]
    private bool _dontSetPlayerOnlyLayer;

    void Start()
    {
        if (!_dontSetPlayerOnlyLayer)
        {
            gameObject.layer = LayerMask.NameToLayer("PlayerTrigger");
        }
    }

	private void OnTriggerEnter(Collider other)
	{
		// check whether this component is enabled
		if(!enabled) return;

	    // check whether player collided 
		if(other.gameObject == PlayerInteractions.Instance.Player
            && !Singleton<PlayerPollingStation>.Instance.PlayerValues.Get(PlayerValuesPollingTypeBool.IsDead)
            ) 
		{
            Run();
		}
	}
}

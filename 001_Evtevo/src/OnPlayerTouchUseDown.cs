/*
 * Remembers whether the player is inside this trigger through the enter and exit events. Each
 * frame, it fires when the player is inside, the polled use-button-down input is usable, and no
 * pickup is carried.
 */
using UnityEngine;


public class OnPlayerTouchUseDown : TriggerPlayer {

    private bool _inside = false;
		
	private void Start()
	{
		gameObject.layer=LayerMask.NameToLayer("PlayerTrigger");
	}

	private void OnTriggerEnter(Collider other)
	{		
		if(other.gameObject == PlayerInteractions.Instance.Player)
		{		
			_inside = true;
		}
	}
	
	private void OnTriggerExit(Collider other) {
		if(other.gameObject == PlayerInteractions.Instance.Player)
        {
			_inside = false;
		}
    }

	// Update is called once per frame
	void Update ()
    {	
		if (_inside && Singleton<PlayerPollingStation>.Instance.Input.Get(BBInputPollingTypeBool.IsUseButtonDownAndUsable) 
			&& !Singleton<PlayerPollingStation>.Instance.PlayerValues.Get(PlayerValuesPollingTypeBool.CarryingPickup)) {
			Run();
		}
    }
}

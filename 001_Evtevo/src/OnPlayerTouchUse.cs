/*
 * Fires on each physics step a collider stays inside while use is pressed and no pickup is
 * carried.
 */
using UnityEngine;

public class OnPlayerTouchUse : TriggerPlayer {

	private void Start()
	{
		gameObject.layer=LayerMask.NameToLayer("PlayerTrigger");
	}

	private void  OnTriggerStay(Collider other)
    {
        if (InputDeviceManager.IsUseButtonPressed() && !Singleton<PlayerPollingStation>.Instance.PlayerValues.Get(PlayerValuesPollingTypeBool.CarryingPickup))
        {
            Run();
		}
    }
}

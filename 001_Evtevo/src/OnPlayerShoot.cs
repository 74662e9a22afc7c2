using UnityEngine;

public class OnPlayerShoot : Evtevo.TriggerSystem.Trigger {

	// Update is called once per frame
	public void Update () {

        // Fires every frame the attack button reports pressed.
        if (InputDeviceManager.IsAttackButtonPressed())
        {
            Run();
        }
	}
}

/*
 * Marks the attack button as used on entry and, unless input is touch or the on-screen mobile
 * device, forces the player to drop a held pickup; exit clears attack targets.
 */
using System;
using UnityEngine;

[Serializable]
public class HSMBBStateAttack : HSMBBStateBase<HSMBBStateAttack> {
    protected override void Enter() {
        base.Enter();

        Singleton<PlayerPollingStation>.Instance.PlayerValues.Set(PlayerValuesPollingTypeBool.AttackButtonUsed, true, this);

        if (!InputDeviceManager.IsTouch && Singleton<InputDeviceManager>.Instance.InputDeviceSelect != InputDevice.MobileOnScreen)
            PlayerInteractions.Instance.DropPickupForced();
    }

    protected override void Exit() {
        base.Exit();

        Singleton<AttackControllerManager>.Instance.ClearTargets(this);
    }
}

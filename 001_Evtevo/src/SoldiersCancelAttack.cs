/*
 * When triggered with soldier event data, sets the manager's external return flag; any other data
 * is ignored.
 */
using Evtevo.TriggerSystem;

public class SoldiersCancelAttack : Action
{
    public override void Trigger(EventData data)
    {
        //cast SoldierEventData to soldierdata
        SoldierEventData soldierData = data as SoldierEventData;
        if (soldierData != null)
        {
            soldierData.Manager.ExternalReturnTriggered = true;
        }
    }
}

/*
 * Event data carrying an open/close state, as sent by the bubble sources to close gates or open
 * them at the spline end. ToString gives a readable label and leaves the name empty for any state
 * not listed in the switch.
 */
using Evtevo.TriggerSystem;

internal class OpenCloseData : EventData
{
    public OpenCloseData(OpenCloseState state)
    {
        State = state;
    }

    public OpenCloseState State { get; set; }

    public override string ToString()
    {
        string stateName = string.Empty;
        switch (State)
        {
            case OpenCloseState.Close:
                stateName = "Close";
                break;
            case OpenCloseState.ForceClose:
                stateName = "Force Close";
                break;
            case OpenCloseState.ForceOpen:
                stateName = "Force Open";
                break;
            case OpenCloseState.None:
                stateName = "None";
                break;
            case OpenCloseState.Open:
                stateName = "Open";
                break;
        }
        return "Open Close Data is in State: " + stateName;
    }
}

/*
 * An event payload with one flag, which SnareSocket sets to true on insert and false on removal.
 */
using UnityEngine;

public class SnareStreamData : EventData
{
    public SnareStreamData(bool activateDirectedMode)
    {
        ActivateDirectedMode = activateDirectedMode;
    }

    public bool ActivateDirectedMode {get; private set;}

}

/*
 * One dialog line: its localized string id, timing, position, prefab and trigger name, with
 * BeatboxIndex defaulting to -1.
 */
using System;

[Serializable]
public class DialogStringEntry
{
    public string DialogStringId;

    public float DisplayTime;
    
    public int DisplayPosition;
    
    public DialogDisplay DialogPrefab;
    
    public string DialogTrigger;
    
    public float ForceDelay;
    
    public int BeatboxIndex = -1;
}

/*
 * Serializable data for one remembered contact with the player: whether it is active, and when and
 * where the player was last sensed. ForgetMemory reports expiry when the elapsed time is strictly
 * greater than the span.
 */
using UnityEngine;

[System.Serializable]
public class MarineMemoryRecord
{
    public bool Active;
    public float TimeLastSensed;
    public Vector3 LastSensedPosition;

    /// <summary>
    /// Active keeps its default of false.
    /// </summary>
    public MarineMemoryRecord(float timeLastSensed)
    {
        TimeLastSensed = timeLastSensed;
    }

    public MarineMemoryRecord()
    {
        Active = false;
    }

    /// <summary>
    /// An elapsed time exactly equal to memorySpan still counts as remembered.
    /// </summary>
    public bool ForgetMemory(float currentTime, float memorySpan)
    {
        if ((currentTime - TimeLastSensed) > memorySpan)
        {
            return true;
        }

        return false;
    }

    public override string ToString()
    {
        return "Time Last Sensed" + TimeLastSensed;
    }
}

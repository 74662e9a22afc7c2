/*
 * When triggered, aligns the shared animation vehicle to the left or right according to the
 * configured alignment; NoAlignment leaves it as it is.
 */
using Evtevo.TriggerSystem;
using UnityEngine;

public class SetBeatbuddyAlignment : Action 
{
    [SerializeField]
    private BeatbuddyPossessedAlignment _alignment;

    public override void Trigger()
    {
        switch (_alignment)
        {
            case BeatbuddyPossessedAlignment.NoAlignment:
                break;
            case BeatbuddyPossessedAlignment.Left:
                Singleton<BBAnimationVehicle>.Instance.AlignLeft();
                break;
            case BeatbuddyPossessedAlignment.Right:
                Singleton<BBAnimationVehicle>.Instance.AlignRight();
                break;
        }
    }
}

/// <summary>
/// Six level and six challenge achievements; IOSManager looks up their Game Center names before
/// submitting.
/// </summary>
public enum Achievement
{
    Level_1,
    Level_2,
    Level_3,
    Level_4,
    Level_5,
    Level_6,
    
    Challenge_Dash,
    Challenge_Arena,
    Challenge_Escort,
    Challenge_Temple,
    Challenge_Unlock,
    Challenge_Time,
}

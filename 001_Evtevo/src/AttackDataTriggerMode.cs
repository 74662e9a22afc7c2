/// <summary>
/// Defines when the attackData should be sent
/// </summary>
public enum AttackDataTriggerMode
{
	/// <summary>
	/// Never
	/// </summary>
    None,

	/// <summary>
	/// When the Boner sucessfully uses his AttackData in an attack
	/// </summary>
	Successful,

	/// <summary>
	/// When the Boner is hit or misses
	/// </summary>
    Missed
}

/// <summary>
/// Define which attack type boner is executing
/// </summary>
public enum AttackType
{
	/// <summary>
	/// No attack
	/// </summary>
	None,

	/// <summary>
	/// Combo attack, use all attacks from boners attack data
	/// </summary>
	Normal,

	/// <summary>
	/// Combo attack, use only first 3 attacks from boners attack data
	/// </summary>
	Combo,

	/// <summary>
	/// Attack used in dialog
	/// </summary>
	Dialog,

	/// <summary>
	/// Standard attack
	/// </summary>
	Standard
}

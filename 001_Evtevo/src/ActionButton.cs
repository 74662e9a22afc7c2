/// <summary>
/// Lightning actions
/// </summary>
public enum ActionButton
{
	/// <summary>
	/// The order sets the underlying ints, so reordering changes any stored or integer-passed mode.
	/// </summary>
	Primary,
	Use,
	Attack,
	Sound,
	Pause,
	Switch
}

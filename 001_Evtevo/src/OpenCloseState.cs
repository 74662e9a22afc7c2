/// <summary>
/// Open close state.
/// </summary>
public enum OpenCloseState
{
	/// <summary>
	/// The Force values are separate from plain Open and Close.
	/// </summary>
	None,
	Open,
	Close,
	ForceOpen,
	ForceClose
}

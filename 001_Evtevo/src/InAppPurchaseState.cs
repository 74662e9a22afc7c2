/// <summary>
/// In app purchase state.
/// </summary>
public enum InAppPurchaseState
{
	/// <summary>
	/// Deferred means the result is still pending.
	/// </summary>
	Purchased,
	Failed,
	Deferred,
	Restored
}

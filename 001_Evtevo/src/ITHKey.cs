/// <summary>
/// Key interface.
/// </summary>
public interface ITHKey
{
	/// <summary>
	/// Returns a key derived from the given object.
	/// </summary>
	object Value(object p);
}

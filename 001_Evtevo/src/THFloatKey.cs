/// <summary>
/// Key with a fixed float value that ignores p, usable as the search key k in THBinaryTree lookups.
/// </summary>
public class THFloatKey : ITHKey
{
	private float keyValue;

	public THFloatKey(float keyValue)
	{
		this.keyValue = keyValue;
	}

	#region ITHKey implementation

	public object Value(object p = null)
	{
		return keyValue;
	}

	#endregion


}

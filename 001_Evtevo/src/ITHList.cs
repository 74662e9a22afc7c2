/// <summary>
/// Linked list element interface.
/// </summary>
public interface ITHList<T>
{
	/// <summary>
	/// Links for an intrusive list, with the element's position as Index.
	/// </summary>
	T Next { get; set; }

	T Prev { get; set; }

	int Index { get; set; }
}

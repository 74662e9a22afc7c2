/// <summary>
/// Socket interface.
/// </summary>
public interface ISocket
{
	/// <summary>
	/// Paired with RemovePlug; PlugInserted and InsertedPickup expose the socket's resulting state.
	/// </summary>
	void InsertPlug(Pickup plug);

	void RemovePlug(Pickup plug);

	bool PlugInserted { get; }

	Pickup InsertedPickup { get; }

	float MagnetRange { get; }

	void Highlight(bool highlight);
}

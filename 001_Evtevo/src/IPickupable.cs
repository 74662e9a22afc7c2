/// <summary>
/// Interface for objects which can be picked up
/// </summary>
public interface IPickupable
{
	/// <summary>
	/// ForceDrop releases the object; MoveUpdate moves it while carried.
	/// </summary>
	void ForceDrop();

	void MoveUpdate();
}

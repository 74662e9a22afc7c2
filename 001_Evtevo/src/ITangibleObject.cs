using UnityEngine;

/// <summary>
/// Interface for objects which can be grabbed
/// </summary>
public interface ITangibleObject
{
	/// <summary>
	/// Grab attaches to the given body; Release undoes it.
	/// </summary>
	void GrabObject(Rigidbody rBody);

	void ReleaseObject();
}

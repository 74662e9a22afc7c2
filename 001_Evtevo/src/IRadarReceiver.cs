using UnityEngine;

/// <summary>
/// Interface for objects which receive radar notifications
/// </summary>
public interface IRadarReceiver
{
	/// <summary>
	/// Sender is the radar that saw the collider.
	/// </summary>
	void OnRadarEnter(Collider other, Radar sender);

	void OnRadarExit(Collider other, Radar sender);

	void OnRadarStay(Collider other, Radar sender);
}

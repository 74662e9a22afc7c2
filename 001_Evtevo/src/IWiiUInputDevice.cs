using UnityEngine;

/// <summary>
/// WiiU input device
/// </summary>
public interface IWiiUInputDevice
{
	Vector3 GetDirectionVector();

	/// <summary>
	/// The mode is passed as a plain int.
	/// </summary>
	bool GetButton(ActionButton _button, int _mode);

	bool AnyKey();
}

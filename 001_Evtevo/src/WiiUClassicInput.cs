/*
 * Classic-controller input with fixed answers: no mouse, zero direction, no buttons and no key
 * pressed.
 */
using UnityEngine;

[System.Serializable]
public class WiiUClassicInput : IWiiUInputDevice {
	int lastInputUpdate = -1;

	#region implemented abstract members of WiiUInputDevice
	public bool UseMouse {
		get {
			return false;
		}
	}

	public Vector3 GetDirectionVector ()
	{
		return Vector3.zero;
	}

	/// <summary>
	/// _mode is the integer form of WiiUInputDevice's EventKind: 0 pressed, 1 down, 2 up.
	/// </summary>
	public  bool GetButton( ActionButton _button, int _mode )
	{
		return false;
	}

	public bool AnyKey()
	{
		return false;
	}
	#endregion
}

/*
 * Combines three Wii U devices, gamepad, remote and classic controller, behind one IInputDevice.
 * Direction comes from the first device in that order whose vector is long enough. Each named
 * button query maps to an ActionButton and an EventKind, and GetButton asks every device in turn,
 * returning true as soon as one reports it. Each device receives the event kind as a plain
 * integer.
 */
using UnityEngine;

[System.Serializable]
public class WiiUInputDevice : IInputDevice 
{
	/// <summary>
	/// The values 0, 1 and 2 are what the devices receive as their mode argument.
	/// </summary>
	enum EventKind 
	{
		pressed,
		down,
		up
	}
	public static bool SecondScreen = false;
	/// <summary>
	/// This order sets priority: the gamepad's direction wins when more than one device reports
	/// one. The nunchuk is not in this list.
	/// </summary>
	IWiiUInputDevice[] devices = { new WiiUGamePadInput() , new WiiURemoteInput(), new WiiUClassicInput() };

	#region implemented abstract members of IInputDevice

	public bool UseMouse 
	{
		get {
			
			return false;
		}
	}

	public Vector3 GetDirectionVector ()
	{
		
		foreach( IWiiUInputDevice device in devices ) 
		{
			// The limit is on the squared length, so the length must exceed about 0.316: (0.3, 0,
			// 0) gives 0.09 and is skipped, while (0.4, 0, 0) gives 0.16 and is used.
			if( device.GetDirectionVector().sqrMagnitude > 0.1f )
			{
				return device.GetDirectionVector();
			}
		}
		return Vector3.zero;
	}

	public bool IsPrimaryActionButtonPressed ()
	{
		return GetButton( ActionButton.Primary, EventKind.pressed );
	}

	public bool IsPrimaryActionButtonDown ()
	{
		return GetButton( ActionButton.Primary, EventKind.down );
	}

	public bool IsPrimaryActionButtonUp ()
	{
		return GetButton( ActionButton.Primary, EventKind.up );
	}

	public bool IsUseButtonPressed ()
	{
		return GetButton( ActionButton.Use, EventKind.pressed );
	}

	public bool IsUseButtonDown ()
	{
		return GetButton( ActionButton.Use, EventKind.down );
	}

	public bool IsUseButtonUp ()
	{
		return GetButton( ActionButton.Use, EventKind.up );
	}

	public bool IsAttackButtonPressed ()
	{
		return GetButton( ActionButton.Attack, EventKind.pressed );
	}

	public bool IsAttackButtonDown ()
	{
		return GetButton( ActionButton.Attack, EventKind.down );
	}

	public bool IsAttackButtonUp ()
	{
		return GetButton( ActionButton.Attack, EventKind.up );
	}

	public bool IsSoundInfoModeButtonDown ()
	{
		return GetButton( ActionButton.Sound, EventKind.down );
	}

	public bool IsPauseButtonDown ()
	{
		return GetButton( ActionButton.Pause, EventKind.down );
	}
		
	#endregion

	/// <summary>
	/// This test uses plain length above 0.1, not the squared test above, so a length of 0.2 passes
	/// here but not there.
	/// </summary>
	bool HasDirection(IWiiUInputDevice _device)
	{
		if( _device.GetDirectionVector().magnitude > 0.1f )
		{
			return true;
		}
		return false;
	}
	 
	Vector3 GetDirection(IWiiUInputDevice _device)
	{
		return _device.GetDirectionVector();
	}

	/// <summary>
	/// True if any device reports the button and event; it stops at the first match.
	/// </summary>
	bool GetButton( ActionButton _b, EventKind _e )
	{
		foreach( IWiiUInputDevice device in devices )
		{
			if( GetButtonFromDevice( device, _b, _e) == true ) {
				
				return true;
			}
		}
		return false;
	}

	bool GetButtonFromDevice( IWiiUInputDevice _device, ActionButton _buttonName, EventKind _eventKind )
	{
		// The enum goes to the device as its integer value.
		return _device.GetButton(_buttonName, (int)_eventKind);
	}
}

/// <summary>
/// Defines the different input devices
/// </summary>
public enum InputDevice
{
	/// <summary>
	/// no device selected
	/// </summary>
	Undefined = -1,
	
	/// <summary>
	/// using xbox controller on pc
	/// </summary>
	Xbox = 0,
	
	/// <summary>
	/// using keyboard only
	/// </summary>
	Keyboard,
	
	/// <summary>
	/// using ps3 controller on pc
	/// </summary>
	Ps3,
	
	/// <summary>
	/// using keyboard & mouse on pc
	/// </summary>
	KeyboardAndMouse,
	
	/// <summary>
	/// using gamepad on pc
	/// </summary>
	GamepadPC,

	/// <summary>
	/// using gamepad on linux
	/// </summary>
	GamepadLinux,
	
	/// <summary>
	/// using gamepad on mac
	/// </summary>
	GamepadMac,
	
	/// <summary>
	/// using iOS device
	/// </summary>
	Mobile,
	
	/// <summary>
	/// using phone with on-screen buttons
	/// </summary>
	MobileOnScreen,
	
	/// <summary>
	/// using shield with on screen buttons
	/// </summary>
	Shield,
	
	/// <summary>
	/// using touch screen on windows
	/// </summary>
	TouchWindows,
	
	/// <summary>
	/// using WiiU's integrated gamepad
	/// </summary>
	wiiu,

	/// <summary>
	/// using xbox one controller on pc
	/// </summary>
	XboxOne
}

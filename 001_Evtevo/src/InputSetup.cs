/*
 * Registers the cInput bindings once per run and answers submit and cancel queries for menus.
 * Bindings are named action_device and cover keyboard, keyboard with mouse, three desktop gamepad
 * layouts and a touch fallback. Directional keys are combined into per-device Horizontal and
 * Vertical axes. Each query defers to InputDeviceManager's current device whenever that manager
 * exists. Otherwise it polls the matching bindings of several devices, so a press on any of them
 * counts.
 */
using UnityEngine;

public class InputSetup : Singleton<InputSetup>
{
    /// <summary>
    /// The flag is static, so it outlives scene loads: a later Awake still runs base.Awake but
    /// returns before touching cInput again.
    /// </summary>
    static bool _loaded = false;

    protected override void Awake()
    {
        base.Awake();
        if (_loaded)
        {
            return;
        }

        _loaded = true;
        
        Screen.showCursor = true;
        
        cInput.Init();
        // A 0.01 dead zone lets almost any stick deflection register.
        cInput.deadzone = 0.01f;
        // Duplicates must be allowed because the same key is bound under several names. S, F and
        // Escape serve both keyboard schemes, and the same joystick axes serve every gamepad.
        cInput.allowDuplicates = true;
        
        // keyboard
        cInput.SetKey("Attack_Keyboard", Keys.V);
        cInput.SetKey("Stroke_Keyboard", Keys.Space);
        cInput.SetKey("SoundInfoMode_Keyboard", Keys.S);
        cInput.SetKey("Interact_Keyboard", Keys.F);
        cInput.SetKey("Pause_Keyboard", Keys.Escape);
        cInput.SetKey("Up_Keyboard", Keys.ArrowUp);
        cInput.SetKey("Down_Keyboard", Keys.ArrowDown);
        cInput.SetKey("Left_Keyboard", Keys.ArrowLeft);
        cInput.SetKey("Right_Keyboard", Keys.ArrowRight);
        // Each axis takes its negative binding name first and its positive one second, so Left and
        // Down drive it toward -1.
        cInput.SetAxis("Horizontal_Keyboard", "Left_Keyboard","Right_Keyboard");
        cInput.SetAxis("Vertical_Keyboard", "Down_Keyboard", "Up_Keyboard");
        
        // keyboard and mouse
        cInput.SetKey("Attack_KeyboardMouse", Keys.Mouse1);
        cInput.SetKey("Stroke_KeyboardMouse", Keys.Mouse0);
        cInput.SetKey("SoundInfoMode_KeyboardMouse", Keys.S);
        cInput.SetKey("Interact_KeyboardMouse", Keys.F);
        cInput.SetKey("Pause_KeyboardMouse", Keys.Escape);
        
        // windows
        cInput.SetKey("Attack_GamepadPC", Keys.Joystick1Button2);
        // Button 0 carries Stroke, the primary action that the GetSubmitKey methods read back.
        cInput.SetKey("Stroke_GamepadPC", Keys.Joystick1Button0);
        cInput.SetKey("SoundInfoMode_GamepadPC", Keys.Joystick1Button1);
        cInput.SetKey("Interact_GamepadPC", Keys.Joystick1Button5);
        cInput.SetKey("Pause_GamepadPC", Keys.Joystick1Button7);
        // Up is the negative side of joystick axis 2 and Down the positive side, which is why the
        // Vertical axis lists Down first.
        cInput.SetKey("Up_GamepadPC", Keys.Joy1Axis2Negative);
        cInput.SetKey("Down_GamepadPC", Keys.Joy1Axis2Positive);
        cInput.SetKey("Left_GamepadPC", Keys.Joy1Axis1Negative);
        cInput.SetKey("Right_GamepadPC", Keys.Joy1Axis1Positive);
        cInput.SetAxis("Horizontal_GamepadPC", "Left_GamepadPC", "Right_GamepadPC");
        cInput.SetAxis("Vertical_GamepadPC", "Down_GamepadPC","Up_GamepadPC");

        // linux
        cInput.SetKey("Attack_GamepadLinux", "Joystick1Button2");
        // Linux buttons are given as key-name strings rather than Keys constants, while its axes
        // still use constants.
        cInput.SetKey("Stroke_GamepadLinux", "Joystick1Button0");
        cInput.SetKey("SoundInfoMode_GamepadLinux", "Joystick1Button1");
        cInput.SetKey("Interact_GamepadLinux", "Joystick1Button5");
        cInput.SetKey("Pause_GamepadLinux", "Joystick1Button7");
        cInput.SetKey("Up_GamepadLinux", Keys.Joy1Axis2Negative);
        cInput.SetKey("Down_GamepadLinux", Keys.Joy1Axis2Positive);
        cInput.SetKey("Left_GamepadLinux", Keys.Joy1Axis1Negative);
        cInput.SetKey("Right_GamepadLinux", Keys.Joy1Axis1Positive);
        cInput.SetAxis("Horizontal_GamepadLinux", "Left_GamepadLinux", "Right_GamepadLinux");
        cInput.SetAxis("Vertical_GamepadLinux", "Down_GamepadLinux","Up_GamepadLinux");

        //mac
        cInput.SetKey("Attack_GamepadMac", Keys.Joystick1Button15);
        // The same actions sit on different button numbers here, so each platform keeps its own
        // binding set.
        cInput.SetKey("Stroke_GamepadMac", Keys.Joystick1Button14);
        cInput.SetKey("SoundInfoMode_GamepadMac", Keys.Joystick1Button13);
        cInput.SetKey("Interact_GamepadMac", Keys.Joystick1Button11);
        cInput.SetKey("Pause_GamepadMac", Keys.Joystick1Button3);
        cInput.SetKey("Up_GamepadMac", Keys.Joy1Axis2Negative);
        cInput.SetKey("Down_GamepadMac", Keys.Joy1Axis2Positive);
        cInput.SetKey("Left_GamepadMac", Keys.Joy1Axis1Negative);
        cInput.SetKey("Right_GamepadMac", Keys.Joy1Axis1Positive);
        cInput.SetAxis("Horizontal_GamepadMac", "Left_GamepadMac", "Right_GamepadMac");
        cInput.SetAxis("Vertical_GamepadMac", "Down_GamepadMac", "Up_GamepadMac");

        // The touch fallback binds only Stroke and Attack, to the right mouse button and Space.
        cInput.SetKey("Stroke_TouchStandalone", Keys.Mouse1);
        cInput.SetKey("Attack_TouchStandalone", Keys.Space); 
    }
	
    /// <summary>
    /// Returns true while the primary action is held. The GetKeyCode checks skip names bound to no
    /// key. The keyboard Stroke binding is tried first, then the three gamepad ones, and the first
    /// held one wins.
    /// </summary>
    public bool GetSubmitKey()
    {
        // When the manager exists, its current device alone decides and the cInput checks below
        // are never reached.
        if (InputDeviceManager.Instance != null)
        {
            return InputDeviceManager.Instance.InputDeviceCurrent.IsPrimaryActionButtonPressed();
        }

        if (cInput.GetKeyCode("Stroke_Keyboard") != KeyCode.None && cInput.GetKey("Stroke_Keyboard"))
        {
            return true;
        }
        if (cInput.GetKeyCode("Stroke_GamepadPC") != KeyCode.None && cInput.GetKey("Stroke_GamepadPC"))
        {
            return true;
        }
        if (cInput.GetKeyCode("Stroke_GamepadLinux") != KeyCode.None && cInput.GetKey("Stroke_GamepadLinux"))
        {
            return true;
        }
        if (cInput.GetKeyCode("Stroke_GamepadMac") != KeyCode.None && cInput.GetKey("Stroke_GamepadMac"))
        {
            return true;
        }
        return false;
    }
    
    /// <summary>
    /// Works like GetSubmitKey but is true only on the frame the button goes down.
    /// </summary>
    public bool GetSubmitKeyDown()
    {
        if (InputDeviceManager.Instance != null)
        {
            return InputDeviceManager.Instance.InputDeviceCurrent.IsPrimaryActionButtonDown();
        }

        if (cInput.GetKeyCode("Stroke_Keyboard") != KeyCode.None && cInput.GetKeyDown("Stroke_Keyboard"))
        {
            return true;
        }
        if (cInput.GetKeyCode("Stroke_GamepadPC") != KeyCode.None && cInput.GetKeyDown("Stroke_GamepadPC"))
        {
            return true;
        }
        if (cInput.GetKeyCode("Stroke_GamepadLinux") != KeyCode.None && cInput.GetKeyDown("Stroke_GamepadLinux"))
        {
            return true;
        }
        if (cInput.GetKeyCode("Stroke_GamepadMac") != KeyCode.None && cInput.GetKeyDown("Stroke_GamepadMac"))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Works like GetSubmitKey but is true only on the frame the button is released.
    /// </summary>
    public bool GetSubmitKeyUp()
    {
        if (InputDeviceManager.Instance != null)
        {
            return InputDeviceManager.Instance.InputDeviceCurrent.IsPrimaryActionButtonUp();
        }    

        if (cInput.GetKeyCode("Stroke_Keyboard") != KeyCode.None && cInput.GetKeyUp("Stroke_Keyboard"))
        {
            return true;
        }
         if (cInput.GetKeyCode("Stroke_GamepadPC") != KeyCode.None && cInput.GetKeyUp("Stroke_GamepadPC"))
        {
            return true;
        }
        if (cInput.GetKeyCode("Stroke_GamepadLinux") != KeyCode.None && cInput.GetKeyUp("Stroke_GamepadLinux"))
        {
            return true;
        }
        if (cInput.GetKeyCode("Stroke_GamepadMac") != KeyCode.None && cInput.GetKeyUp("Stroke_GamepadMac"))
        {
            return true;
        }
        return false;
    }
    
    /// <summary>
    /// Cancel is read from the SoundInfoMode action. Without the manager, five bindings are tried,
    /// keyboard-and-mouse included.
    /// </summary>
    public bool GetCancelKeyDown()
    {
        if(InputDeviceManager.Instance != null)
        {
            return InputDeviceManager.Instance.InputDeviceCurrent.IsSoundInfoModeButtonDown();
        }

        if (cInput.GetKeyCode("SoundInfoMode_Keyboard") != KeyCode.None && cInput.GetKeyDown("SoundInfoMode_Keyboard"))
        {
            return true;
        }        
        if (cInput.GetKeyCode("SoundInfoMode_KeyboardMouse") != KeyCode.None && cInput.GetKeyDown("SoundInfoMode_KeyboardMouse"))
        {
            return true;
        }
        if (cInput.GetKeyCode("SoundInfoMode_GamepadPC") != KeyCode.None && cInput.GetKeyDown("SoundInfoMode_GamepadPC"))
        {
            return true;
        }
        if (cInput.GetKeyCode("SoundInfoMode_GamepadLinux") != KeyCode.None && cInput.GetKeyDown("SoundInfoMode_GamepadLinux"))
        {
            return true;
        }
        if (cInput.GetKeyCode("SoundInfoMode_GamepadMac") != KeyCode.None && cInput.GetKeyDown("SoundInfoMode_GamepadMac"))
        {
            return true;
        }
        return false;
    }
}

/*
 * Turns the current input setup into text for dialog strings. InputDeviceInUse settles on one
 * InputDevice value from touch state, platform and, on desktop, the player's selection. Each
 * Get…Button method switches on that value and returns either the bound key's text from cInput, a
 * $…$ token or colour-tagged fallback text. GetHealth and the level 5 counter read game state
 * instead.
 */
using UnityEngine;

public class DialogToken
{
    public static InputDevice InputDeviceInUse
    {
        get
        {
            // Order matters: mouse touch emulation wins over real touch, which wins over every
            // platform check.
            if (InputDeviceManager.IsMouseTouchEmulation)
            {
                return InputDevice.TouchWindows;
            }
            if (InputDeviceManager.IsTouch)
            {
                return InputDevice.Mobile;
            }
            // Android and iOS without touch input report GamepadPC.
            if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
            {
                return InputDevice.GamepadPC;
            }
            if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.LinuxPlayer || Application.platform == RuntimePlatform.OSXPlayer || Application.platform == RuntimePlatform.OSXWebPlayer || Application.platform == RuntimePlatform.OSXEditor)
            {
                // Desktop platforms follow the player's device selection. All three gamepad kinds
                // collapse to GamepadPC, and any other selection gives Undefined.
                switch (Singleton<InputDeviceManager>.Instance.InputDeviceSelect)
                {
                    case InputDevice.Keyboard:
                        return InputDevice.Keyboard;
                    case InputDevice.KeyboardAndMouse:
                        return InputDevice.KeyboardAndMouse;
                    case InputDevice.GamepadPC:
                    case InputDevice.GamepadLinux:
                    case InputDevice.GamepadMac:
                        return InputDevice.GamepadPC;
                }
                return InputDevice.Undefined;
            }
            if (Application.platform == RuntimePlatform.PS3)
            {
                return InputDevice.Ps3;
            }
            if (Application.platform == RuntimePlatform.XBOX360)
            {
                return InputDevice.Xbox;
            }
            return InputDevice.Undefined;
        }
    }

    /// <summary>
    /// Keyboard devices get the bound key's text from cInput. Devices without a case, including
    /// Undefined, Mobile and TouchWindows, fall to the default fallback text.
    /// </summary>
    public static string GetUseButton ()
    {
        switch (InputDeviceInUse)
        {
            case InputDevice.Keyboard:
                return cInput.GetText("Interact_Keyboard");
            case InputDevice.KeyboardAndMouse:
                return cInput.GetText("Interact_KeyboardMouse");
            case InputDevice.Ps3:
                return "[FF0000]\"R1\"[-]";
            case InputDevice.Xbox:
                return "$XBOX_RB$";
            case InputDevice.GamepadPC:
                return "$GP_RB$";
            case InputDevice.wiiu:
                return "$WIIUR$";
            default:
                return "[FF0000]\"Use Button\"[-]";
        }
    }

    public static string GetActionButton ()
    {
        switch (InputDeviceInUse)
        {
            case InputDevice.Keyboard:
                return cInput.GetText("Stroke_Keyboard");
            case InputDevice.KeyboardAndMouse:
                return cInput.GetText("Stroke_KeyboardMouse");
            case InputDevice.Ps3:
                return "[FF0000]\"blue X\"[-]";
            case InputDevice.Xbox:
                return "$XBOX_A$";
            case InputDevice.GamepadPC:
                return "$GP_A$";
            case InputDevice.wiiu:
                return "$WIIUB$";
            default:
                return "[FF0000]\"Action Button\"[-]";
        }
    }

    public static string GetAttackButton ()
    {
        switch (InputDeviceInUse)
        {
            case InputDevice.Keyboard:
                return cInput.GetText("Attack_Keyboard");
            case InputDevice.KeyboardAndMouse:
                return cInput.GetText("Attack_KeyboardMouse");
            case InputDevice.Ps3:
                return "[FF0000]\"pink square\"[-]";
            case InputDevice.Xbox:
                return "$XBOX_X$";
            case InputDevice.GamepadPC:
                return "$GP_X$";
            // Only the attack prompt covers Mobile and TouchWindows; TouchWindows returns the
            // plain text "Mouse0".
            case InputDevice.Mobile:
                return "$STAP$";
            case InputDevice.TouchWindows:
                return "Mouse0";
            case InputDevice.wiiu:
                return "$WIIUY$";
            default:
                return "[FF0000]\"Attack Button\"[-]";
        }
    }

    /// <summary>
    /// The polled health value comes first, then the localized word, so a value of 3 gives "3 "
    /// plus the localized text.
    /// </summary>
    public static string GetHealth()
    {
        return string.Format("{0} {1}", Singleton<PlayerPollingStation>.Instance.PlayerValues.Get(
            PlayerValuesPollingTypeFloat.Health, Singleton<DialogManager>.Instance), Localization.instance.Get("health"));
    }

    /// <summary>
    /// Counts how many of the six flags in the active level's custom data are true, reading a
    /// missing flag as false. With flags 1 and 4 set it returns "2". Without a LevelProgressManager
    /// it returns "0".
    /// </summary>
    public static string GetLevel5DisguiseObjectsRemaining()
    {
        if (LevelProgressManager.Instance == null)
        {
            return "0";
        }

        int rem = 0;

        if (LevelProgressManager.Instance.ActiveLevelData.GetCustomData("Level5DisguiseObject1", false))
        {
            rem++;
        }

        if (LevelProgressManager.Instance.ActiveLevelData.GetCustomData("Level5DisguiseObject2", false))
        {
            rem++;
        }

        if (LevelProgressManager.Instance.ActiveLevelData.GetCustomData("Level5DisguiseObject3", false))
        {
            rem++;
        }

        if (LevelProgressManager.Instance.ActiveLevelData.GetCustomData("Level5DisguiseObject4", false))
        {
            rem++;
        }

        if (LevelProgressManager.Instance.ActiveLevelData.GetCustomData("Level5DisguiseObject5", false))
        {
            rem++;
        }

        if (LevelProgressManager.Instance.ActiveLevelData.GetCustomData("Level5DisguiseObject6", false))
        {
            rem++;
        }

        return rem.ToString();
    }

    public static string GetSoundInfoModeButton ()
    {
        switch (InputDeviceInUse)
        {
            case InputDevice.Keyboard:
                return cInput.GetText("SoundInfoMode_Keyboard");
            case InputDevice.KeyboardAndMouse:
                return cInput.GetText("SoundInfoMode_KeyboardMouse");
            case InputDevice.Ps3:
                return "[FF0000]\"pink circle\"[-]";
            case InputDevice.Xbox:
                return "$XBOX_B$";
            case InputDevice.GamepadPC:
                return "$GP_B$";
            case InputDevice.wiiu:
                return "$WIIUA$";
            default:
                return "[FF0000]\"SoundFilterMode Button\"[-]";
        }
    }

    /// <summary>
    /// Returns fixed English words rather than localized or bound text.
    /// </summary>
    public static string GetMoveButtons ()
    {
        switch (InputDeviceInUse)
        {
            case InputDevice.Keyboard:
                return "movement keys";
            case InputDevice.KeyboardAndMouse:
                return "mouse";
            case InputDevice.Ps3:
                return "left analog stick";
            case InputDevice.Xbox:
                return "left analog stick";
            case InputDevice.GamepadPC:
                return "left analog stick";
            default:
                return "[FF0000]\"move buttons\"[-]";
        }
    }

    /// <summary>
    /// Both touch texts come from cInput whatever device is in use.
    /// </summary>
    public static string GetMouseTouchStroke()
    {
        return cInput.GetText("Stroke_TouchStandalone") ;
    }

    public static string GetMouseTouchAttack()
    {
        return cInput.GetText("Attack_TouchStandalone");
    }
}

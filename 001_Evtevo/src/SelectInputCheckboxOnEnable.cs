/*
 * Links a list of checkbox/device mappings to the input device saved under the PlayerPrefs key
 * "InputDevice". Start resolves a platform gamepad for each mapping flagged
 * GamePadDynamicPCMacLinux. It also subscribes every checkbox so that checking it saves that
 * device and asks InputDeviceManager, if present, to reset. Each OnEnable, after a 0.1 second
 * delay, reads the key back, then checks and selects the matching checkbox, falling back to the
 * first mapping.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SelectInputCheckboxOnEnable : MonoBehaviour
{
    [SerializeField]
    private List<InputCheckboxMapping> _mappings;

    private void Start()
    {
        foreach (var inputCheckboxMapping in _mappings)
        {
            // The handler below captures this per-iteration local, so every checkbox's handler
            // refers to its own mapping.
            var m = inputCheckboxMapping;
            if (inputCheckboxMapping.GamePadDynamicPCMacLinux)
            {
                // Any platform not listed leaves Device as it was set in the inspector.
                switch (Application.platform)
                {
                    case RuntimePlatform.OSXDashboardPlayer:
                        m.Device = InputDevice.GamepadMac;
                        break;
                    case RuntimePlatform.OSXEditor:
                        m.Device = InputDevice.GamepadMac;
                        break;
                    case RuntimePlatform.OSXPlayer:
                        m.Device = InputDevice.GamepadMac;
                        break;
                    case RuntimePlatform.OSXWebPlayer:
                        m.Device = InputDevice.GamepadMac;
                        break;
                    case RuntimePlatform.WindowsEditor:
                        m.Device = InputDevice.GamepadPC;
                        break;
                    case RuntimePlatform.WindowsPlayer:
                        m.Device = InputDevice.GamepadPC;
                        break;
                    case RuntimePlatform.WindowsWebPlayer:
                        m.Device = InputDevice.GamepadPC;
                        break;
                    case RuntimePlatform.LinuxPlayer:
                        m.Device = InputDevice.GamepadLinux;
                        break;

                }
            }

            inputCheckboxMapping.Checkbox.onStateChange += state =>
                {
                    // Only checking a box stores anything; unchecking leaves the saved device
                    // alone. The enum is stored as its int value.
                    if ( state )
                    {
                        PlayerPrefs.SetInt("InputDevice", (int)m.Device);
                        if ( Singleton<InputDeviceManager>.Instance != null )
                        {
                            Singleton<InputDeviceManager>.Instance.ResetToNewInputDevice();
                        }
                    }
                };
        }
    }

    private void OnEnable()
    {
        this.DelayExec(0.1f, () =>
            {
                // If no device has been saved yet, InputDeviceManager.EnumTouchDevice is used as
                // the default.
                InputDevice device = (InputDevice) PlayerPrefs.GetInt("InputDevice", (int) InputDeviceManager.EnumTouchDevice);
                // Compares against each mapping's Device, which for dynamic gamepad entries is the
                // value assigned in Start.
                var checkboxmapping = _mappings.FirstOrDefault(o => o.Device == device);

                if (checkboxmapping != null)
                {
                    checkboxmapping.Checkbox.isChecked = true;
                    UICamera.selectedObject = checkboxmapping.Checkbox.gameObject;
                }
                else
                {
                    // The fallback relies on _mappings having at least one entry; First throws on
                    // an empty list.
                    _mappings.First().Checkbox.isChecked = true;
                    UICamera.selectedObject = _mappings.First().Checkbox.gameObject;
                }
            }, true);
    }
}

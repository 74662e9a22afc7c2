using Evtevo.TriggerSystem;
using UnityEngine;

/// <summary>
/// Serializable inspector record that pairs an input device with a UI checkbox and a gamepad flag.
/// </summary>
[System.Serializable]
public class InputCheckboxMapping
{
	[SerializeField] 
	public bool GamePadDynamicPCMacLinux;
	[SerializeField]
	public InputDevice Device;
	[SerializeField]
	public UICheckbox Checkbox;
}

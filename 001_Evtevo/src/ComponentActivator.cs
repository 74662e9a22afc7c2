/*
 * Triggering enables, disables or flips the enabled flag of a chosen Behaviour according to
 * _state; with no component assigned it does nothing.
 */
using UnityEngine;

public class ComponentActivator : Evtevo.TriggerSystem.Action {
    #region Inspector
	
    [SerializeField] private Behaviour _component;
    [SerializeField] private ToggleState _state;

    #endregion

	private enum ToggleState
	{
		On, 
		Off,
		Toggle
	}

	public override void Trigger()
	{
		if (_component == null)
			return;

		switch (_state)
		{
			case ToggleState.On:
				_component.enabled = true;
				break;
			case ToggleState.Off:
				_component.enabled = false;
				break;
			case ToggleState.Toggle:
				_component.enabled = !_component.enabled;
				break;
		}
	}
}

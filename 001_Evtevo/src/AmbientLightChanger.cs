/*
 * Action that instantly sets RenderSettings.ambientLight to the serialized color when fired.
 */
using UnityEngine;

[AddComponentMenu("Triggers/Actions/AmbientLightChanger Action")]
public class AmbientLightChanger : Evtevo.TriggerSystem.Action
{
	[SerializeField] private Color _ambientLightColor;

	public override void Trigger()
	{
		RenderSettings.ambientLight = _ambientLightColor;
	}
}

/*
 * Declares three components with no methods of their own; one is a trigger-system Action holding a
 * component reference and an optional object reference.
 */
using Evtevo.TriggerSystem;
using UnityEngine;

public class DisableInIntelPromo : Action
{
	[SerializeField]
	private MonoBehaviour _componentToDisable;
	[SerializeField] 
	private GameObject _optionalGameObjectToRelay;
}

public class DisableOnIpos : MonoBehaviour
{
}

public class EnableOnIpos : MonoBehaviour
{
}

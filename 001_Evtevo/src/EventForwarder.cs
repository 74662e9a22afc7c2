// The game's own event hook (missing from the first commit), written from its callers.
using UnityEngine;

/// <summary>
/// Tells listeners when its object becomes enabled, as UIEventListener does for NGUI's events.
/// </summary>
public class EventForwarder : MonoBehaviour
{
	public UIEventListener.VoidDelegate onEnable;

	private void OnEnable()
	{
		if (onEnable != null)
		{
			onEnable(gameObject);
		}
	}

	/// <summary>
	/// The object's forwarder, added if it has none.
	/// </summary>
	public static EventForwarder Get(GameObject go)
	{
		EventForwarder forwarder = go.GetComponent<EventForwarder>();
		return forwarder != null ? forwarder : go.AddComponent<EventForwarder>();
	}
}

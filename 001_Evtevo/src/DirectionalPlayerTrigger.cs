/*
 * Sends enter and exit messages to a target object when the player moves through this trigger
 * volume along a local direction.
 */
using UnityEngine;

public class DirectionalPlayerTrigger : MonoBehaviour
{
    [SerializeField]
    GameObject _objectToTrigger;

    [SerializeField]
    Vector3 _direction = new Vector3(1, 0, 0);

    void OnTriggerEnter(Collider other)
    {
        if (_objectToTrigger != null && PlayerInteractions.Instance != null && PlayerInteractions.Instance.Player != null
           && other.gameObject == PlayerInteractions.Instance.Player)
        {
            // Projects the player's offset onto the world-space direction. For example, direction
            // (1,0,0) with the player at x = -2 gives -2, which is zero or below, so entering from
            // the back sends the message.
            if (Vector3.Dot(transform.TransformDirection(_direction), other.transform.position - transform.position) <= 0)
            {
                _objectToTrigger.SendMessage("OnDirectionalTriggerEnter", SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (_objectToTrigger != null && PlayerInteractions.Instance != null && PlayerInteractions.Instance.Player != null
           && other.gameObject == PlayerInteractions.Instance.Player)
        {
            // Exit is reported only on the front side. A player who entered from the back and
            // leaves back the same way gets an enter message but no exit message.
            if (Vector3.Dot(transform.TransformDirection(_direction), other.transform.position - transform.position) >= 0)
            {
                _objectToTrigger.SendMessage("OnDirectionalTriggerExit", SendMessageOptions.DontRequireReceiver);
            }
        }
    }
}

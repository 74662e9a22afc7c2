/*
 * Destroys objects entering this trigger, but only when the mask holds exactly their single layer.
 */
using UnityEngine;

public class FallingStoneDestroy : MonoBehaviour
{
    [SerializeField]
    private LayerMask _layerMask;

    private void OnTriggerEnter(Collider other)
    {
		if (1 << other.gameObject.layer == _layerMask.value)
        {
            Destroy(other.gameObject);
        }
    }
}

/*
 * When OnClick runs, sets the enabled flag of every listed collider to the configured state, true
 * by default.
 */
using UnityEngine;

public class ActivateColliderOnClick : MonoBehaviour {
    [SerializeField]
    private Collider[] _colliders;
    [SerializeField]
    private bool _setToState = true;
    private void OnClick()
    {
        foreach (Collider collider in _colliders)
        {
            collider.enabled = _setToState;
        }
    }
}

/*
 * When OnClick runs, sets the enabled flag of every listed script component to the configured
 * state, true by default.
 */
using UnityEngine;

public class ActivateComponentOnClick : MonoBehaviour {
    [SerializeField]
    private MonoBehaviour[] _components;
    [SerializeField]
    private bool _setToState = true;
    private void OnClick()
    {
        foreach (MonoBehaviour component in _components)
        {
            component.enabled = _setToState;
        }
    }
}

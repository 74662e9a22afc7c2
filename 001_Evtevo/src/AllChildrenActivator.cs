/*
 * Trigger-system action that sets the active state of each listed parent and, recursively, of
 * every descendant to _state.
 */
using System.Collections.Generic;
using UnityEngine;

public class AllChildrenActivator : Evtevo.TriggerSystem.Action
{
    [SerializeField]
    private List<GameObject> _parents = new List<GameObject>();

    [SerializeField]
    private bool _state;

    public override void Trigger()
    {
        foreach (GameObject parent in _parents)
        {
            ActivateChildren(parent.transform, _state);
        }
    }

    private void ActivateChildren(Transform t, bool state)
    {
        t.gameObject.SetActive(state);

        for (int i = 0; i < t.childCount; i++)
        {
            Transform child = t.GetChild(i);
            // Each child is set explicitly because SetActive on a parent does not change its
            // children's own activeSelf flags.
            child.gameObject.SetActive(state);

            ActivateChildren(child, state);
        }
    }
}

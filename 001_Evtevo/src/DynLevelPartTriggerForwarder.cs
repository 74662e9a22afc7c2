/*
 * Trigger action that registers itself and an optional object with the DynLevelPart on its parent.
 * It then runs ExecuteOnEnter when a collider enters it or when the trigger system calls Trigger.
 */
using System;
using UnityEngine;

[ExecuteInEditMode]
public class DynLevelPartTriggerForwarder : Evtevo.TriggerSystem.Action {
    [SerializeField] private bool _isLoad;
    [SerializeField] private GameObject _triggerOnLoaded;

    [HideInInspector]
    public Action ExecuteOnEnter;

    public bool IsLoad { get { return _isLoad; } }

    private void Start() {
        // Start requires the parent to carry a DynLevelPart.
        transform.parent.GetComponent<DynLevelPart>().RegisterTriggerForwarder(this, _triggerOnLoaded);
        gameObject.layer = LayerMask.NameToLayer("PlayerTrigger");
    }

    void OnTriggerEnter(Collider other) {
        if (ExecuteOnEnter != null)
            ExecuteOnEnter();
    }
    override public void Trigger() {
        if (ExecuteOnEnter != null)
            ExecuteOnEnter();
    }
}

/*
 * On Awake, takes the first instance from this object's PrefabSpawner and disables its sphere
 * collider. It then deactivates the instance's Display_Trigger and on_Beat_Additional children and
 * points every listed PlayBlendAnimation at the instance's Animation. Trigger re-enables the
 * collider and both children, skipping any reference that is null.
 */
using Evtevo.TriggerSystem;
using UnityEngine;

public class ShelledParasite : Action
{
    [SerializeField]
    private PlayBlendAnimation[] _playAnimationsToSetAnimationTo;

    private SphereCollider _sphereCollider;
    private GameObject _cameraTrigger;
    private GameObject _onBeatParticles;
    private GameObject _displayTrigger;

    private void Awake()
    {
        // PrefabInstances must already hold an instance when Awake runs; only index 0 is used.
        GameObject targetObj = GetComponent<PrefabSpawner>().PrefabInstances[0];
        _sphereCollider = targetObj.GetComponent<SphereCollider>();
        Animation animation = targetObj.GetComponentInChildren<Animation>();

        _sphereCollider.enabled = false;

        string objName = targetObj.name;

        // Both paths are resolved under this transform through the instance's name, so the
        // instance must be a direct child with that name. A failed Find would throw on
        // .gameObject.
        _displayTrigger = transform.Find( objName + "/Display_Trigger").gameObject;
        _displayTrigger.SetActive(false);

        _onBeatParticles = transform.Find(objName + "/on_Beat_Additional").gameObject;
        _onBeatParticles.SetActive(false);

        foreach (var target in _playAnimationsToSetAnimationTo)
        {
            target.AnimationObject = animation;
        }
    }

    public override void Trigger()
    {
        if( _sphereCollider != null )
        {
            _sphereCollider.enabled = true;
        }

        if( _displayTrigger != null )
        {
            _displayTrigger.SetActive(true);
        }

        if( _onBeatParticles != null )
        {
            _onBeatParticles.SetActive(true);
        }
    }
}

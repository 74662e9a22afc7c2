/*
 * On trigger, sets the chosen transform's local scale to _scale; Reset makes this object's own
 * transform the default target.
 */
using UnityEngine;

public class Scalable : Evtevo.TriggerSystem.Action
{
    [SerializeField]
    private Transform _transform;
    [SerializeField]
    private Vector3 _scale = new Vector3(1f,1f,1f);

    void Reset()
    {
        _transform = transform;
    }

    public override void Trigger()
    {
        _transform.localScale = _scale;
    }
}

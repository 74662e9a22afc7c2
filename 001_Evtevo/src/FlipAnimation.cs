/*
 * Mirrors a transform on the x axis when triggered.
 */
using Evtevo.TriggerSystem;
using UnityEngine;

public class FlipAnimation : Action
{
    [SerializeField]
    private Transform _transform;

    public override void Trigger()
    {
        // Negates the x scale, so each trigger flips the transform and two triggers restore it.
        _transform.localScale = new Vector3(-_transform.localScale.x, _transform.localScale.y, _transform.localScale.z);
    }

    /// <summary>
    /// In the editor, the target defaults to this object's transform.
    /// </summary>
    private void Reset()
    {
        _transform = transform;
    }
}

/*
 * Seeks a target. It prefers the live position of a transform and otherwise uses a vector set
 * directly; a zero vector counts as no target and gives no force.
 */
using UnityEngine;

public class SteerForTargetReynolds : Steering
{
    [SerializeField]
    private Transform _target;

    private Vector3 _targetVector;

    public Vector3 TargetVector
    {
        get
        {
            return _targetVector;
        }

        set
        {
            _targetVector = value;
        }
    }

    public Transform Target
    {
        get
        {
            return _target;
        }

        set
        {
            _target = value;
        }
    }

    protected override void Start()
    {
        TargetVector = Vector3.zero;
    }

    protected override Vector3 CalculateForce()
    {

        if (Target != null)
        {
            // This overwrites TargetVector on every call while a transform is set, so a manually
            // set vector only matters when Target is null.
            TargetVector = Target.position;
        }

        // A target sitting exactly at the world origin is therefore treated as absent.
        if (TargetVector == Vector3.zero)
        {
            return Vector3.zero;
        }

        return this.Vehicle.GetSeekVector(TargetVector);
    }

}

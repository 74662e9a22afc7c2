/*
 * True while the Y euler angle, in degrees from 0 to 360, lies strictly between the minimum and
 * maximum.
 */
using UnityEngine;

public class RotationCondition : Condition {
    [SerializeField]
    float _maxAngle;
    [SerializeField]
    float _minAngle;

    public override bool Evaluate() {
        return transform.eulerAngles.y > _minAngle && transform.eulerAngles.y < _maxAngle;
    }
}

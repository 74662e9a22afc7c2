/*
 * True whenever the polled direction input vector has any non-zero length.
 */
using UnityEngine;

public class ConditionInputDirection : Condition
{
    public override bool Evaluate()
    {
        return Singleton<PlayerPollingStation>.Instance.Input.Get(BBInputPollingTypeVector3.DirectionVector, this).sqrMagnitude > 0;
    }
}

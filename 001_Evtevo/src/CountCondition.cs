/*
 * A countdown condition: each Evaluate call decrements the count until it reaches zero, after
 * which every call returns true.
 */
using UnityEngine;

public class CountCondition : Condition
{
    [SerializeField]
    [InspectorComment("This condition increases it's \"triggered\" count every time a Logic script gets triggered that checks this contition.\nSo do not trigger this condition directly, but a it's checking Logic script!")]
    private int _trueAfterTriggeredCount;

    public int TrueAfterTriggeredCount { get { return _trueAfterTriggeredCount; } }

    public override bool Evaluate()
    {
        // With a start of 3, the calls return false, false, true, then true forever; a negative
        // start never becomes true.
        if (TrueAfterTriggeredCount > 0)
            _trueAfterTriggeredCount = TrueAfterTriggeredCount - 1;

        if (TrueAfterTriggeredCount == 0)
            return true;

        return false;
    }
}

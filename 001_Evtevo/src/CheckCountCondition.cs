/// <summary>
/// True only when the referenced CountCondition's remaining count equals _hasCount; reading it does
/// not decrement it.
/// </summary>
class CheckCountCondition : Condition
{
    [UnityEngine.SerializeField]
    private CountCondition _countConditionToCheck;
    [UnityEngine.SerializeField]
    private int _hasCount;

    public override bool Evaluate()
    {
        if (_countConditionToCheck.TrueAfterTriggeredCount == _hasCount)
            return true;

        return false;
    }
}

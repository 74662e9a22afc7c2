/*
 * Condition whose Evaluate returns true in every case.
 */
using Evtevo.TriggerSystem;

public class IsMobileCondition : Condition
{   
    public override bool Evaluate()
    {
        return true;
    }
}

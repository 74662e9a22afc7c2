/*
 * Turns punch attacks on a container into damage on the linked Container and picks the good-hit or
 * bad-hit trigger from the hit's outcome. The callback is answered at once for each attack. Normal
 * attacks apply their damage after their Delay through DelayExec, while AttackDataBatmanDash
 * attacks apply it immediately.
 */
using UnityEngine;

public class ContainerOnPunch : OnPunch
{
    [SerializeField] private Container _container;

    protected override void SuccessfulHit(TriggerResponse Callback, AttackData attackData)
    {
        if (attackData is AttackDataNormal)
        {
            var attackDataNormal = (AttackDataNormal) attackData;
            Callback.Invoke(new AttackCallbackDataNormal(true, gameObject));
            // A delay of about zero is passed to DelayExec as -1f instead of the attack's own
            // value.
            if (Mathf.Approximately(attackDataNormal.Delay, 0f))
            {
               this.DelayExec(-1f, () =>
               {
                   SuccessfulTriggerDelayed (attackDataNormal.Damage);
               });
            }
            else
            {
                 this.DelayExec (attackDataNormal.Delay, () => {
                    SuccessfulTriggerDelayed(attackDataNormal.Damage);
                    });
            }
        }
        else if (attackData is AttackDataBatmanDash)
        {
            var attackDataBatmanDash = attackData as AttackDataBatmanDash;
            Callback.Invoke(new AttackCallbackDataBatman(true, gameObject));
            Debug.Log("SuccessfulHit: " + attackDataBatmanDash.Damage);
            // Dash hits skip any delay and apply damage straight away.
            SuccessfulTriggerDelayed(attackDataBatmanDash.Damage);
        }
    }

    protected override void MissedTimingHit(TriggerResponse Callback, AttackData attackData)
    {
        if (attackData is AttackDataNormal)
        {
            // The callback reports true even for a mistimed hit, the same as on the successful
            // path.
            Callback.Invoke(new AttackCallbackDataNormal(true, gameObject));
            var attackDataNormal = (AttackDataNormal)attackData;
            if (Mathf.Approximately(attackDataNormal.Delay, 0f))
            {
                this.DelayExec(-1f, () =>
                {
                    MissedTriggerDelay(attackDataNormal.Damage);
                });
            }
            else
            {
                this.DelayExec(attackDataNormal.Delay, () =>
                {
                    MissedTriggerDelay(attackDataNormal.Damage);
                });
            }
        }
        else if (attackData is AttackDataBatmanDash)
        {
            var attackDataBatmanDash = attackData as AttackDataBatmanDash;
            Callback.Invoke(new AttackCallbackDataBatman(true, gameObject));
            // A dash takes the good-hit path here too, so its timing does not change the outcome.
            SuccessfulTriggerDelayed(attackDataBatmanDash.Damage);
        }
    }

    private void SuccessfulTriggerDelayed(float damage)
    {
        // OnHit fires for every hit that lands, before the outcome-specific trigger and the
        // damage.
        TriggerUtility.Trigger(OnHit, this);
        TriggerUtility.Trigger(_onGoodHit, this);
        _container.ReceiveDamage(damage);        
    }

    private void MissedTriggerDelay(float damage)
    {
        TriggerUtility.Trigger(OnHit, this);
        TriggerUtility.Trigger(_onBadHit, this);
        _container.ReceiveDamage(damage);
    }
}

/*
 * Responds to attacks by reporting the hit through the callback and then firing trigger targets.
 * _onHit fires for every outcome, together with _onGoodHit or _onBadHit. Normal attacks fire their
 * targets after the attack's delay. Dash attacks fire theirs immediately. The delayed methods
 * re-check the component state before firing.
 */
using UnityEngine;

public class OnPunch : Attackable {

    [SerializeField]
    protected GameObject _onBadHit;
    [SerializeField]
    protected GameObject _onGoodHit;

    [SerializeField]
    private GameObject _onHit;

    public GameObject OnHit
    {
        get { return _onHit; }
    }

    /// <summary>
    /// Any other AttackData subtype gets no callback and triggers nothing.
    /// </summary>
    protected override void SuccessfulHit(TriggerResponse Callback, AttackData attackData)
    {
        if (attackData is AttackDataNormal)
        {
            Callback(new AttackCallbackDataNormal(true, this.gameObject));
            AttackDataNormal normalAttackData = (AttackDataNormal)attackData;
            // A delay of about zero passes -1 to DelayExec instead of 0; any other delay is passed
            // through unchanged.
            if (Mathf.Approximately(normalAttackData.Delay, 0f)) {
                this.DelayExec(-1, SuccessfulTriggerDelayed);

            } else {
                this.DelayExec(normalAttackData.Delay, SuccessfulTriggerDelayed);
            }
           
        }
        else if (attackData is AttackDataBatmanDash)
        {
            Callback(new AttackCallbackDataBatman(true, this.gameObject));

            SuccessfulTriggerDelayed();
        }
        
    }
    protected override void MissedTimingHit(TriggerResponse Callback, AttackData attackData)
    {
        if (attackData is AttackDataNormal)
        {
            Callback(new AttackCallbackDataNormal(true, this.gameObject));
            AttackDataNormal normalAttackData = (AttackDataNormal)attackData;
            if (Mathf.Approximately(normalAttackData.Delay, 0f)) {
                this.DelayExec(-1, MissedTriggerDelay);
  
            } else {
                this.DelayExec(normalAttackData.Delay, MissedTriggerDelay);
            }
            
        }
        else if (attackData is AttackDataBatmanDash)
        {
            Callback(new AttackCallbackDataBatman(true, this.gameObject));

            SuccessfulTriggerDelayed();
        }
        
    }
    private void SuccessfulTriggerDelayed()
    {
       
        // The object or component may be switched off during the wait; if so, nothing fires.
        if (!enabled || !gameObject.activeSelf || !gameObject.activeInHierarchy)
            return;   

        // _onHit fires first, then the target for the specific outcome.
        TriggerUtility.Trigger(_onHit, this);
        TriggerUtility.Trigger(_onGoodHit, this);
    }
    private void MissedTriggerDelay()
    {
        if (!enabled || !gameObject.activeSelf || !gameObject.activeInHierarchy)
            return;   

        TriggerUtility.Trigger(_onHit, this);
        TriggerUtility.Trigger(_onBadHit, this);
        
    }


}

/*
 * Decides a soldier's reaction when a player's punch misses its timing. A normal attack hurts the
 * soldier only while it is stunned, after the attack's delay; otherwise the player takes damage. A
 * dash attack always damages the soldier. Each branch reports through the callback whether the hit
 * counted.
 */
using UnityEngine;

public class SoldierOnPunch : OnPunch
{
    [SerializeField]
    [InspectorCommentAttribute("Normal Hit Stun", 0.8f, 0.8f, 0.8f, false)]
    private SoldierManager _manager;

    private SoldierStateStun _stunState;

    /// <summary>
    /// Damage the player takes from a badly timed hit on an unstunned soldier, read from the level
    /// manager.
    /// </summary>
    private float _playerDamage;

    public override void Start()
    {
        base.Start();
        _manager = GetComponent<SoldierManager>();
        _stunState = _manager.GetStateInstance<SoldierStateStun>();
        _playerDamage = Singleton<SoldierLevelManager>.Instance.PlayerDamage;
    }

    protected override void SuccessfulHit(TriggerResponse Callback, AttackData attackData)
    {
        base.SuccessfulHit(Callback, attackData);
    }

    protected override void MissedTimingHit(TriggerResponse Callback, AttackData attackData)
    {
        if (attackData is AttackDataNormal)
        {
            AttackDataNormal attackDataNormal = (AttackDataNormal)attackData;
            // Compared against the stun state looked up by type in Start.
            if (_manager.CurrentState == _stunState)
            {
                Callback(new AttackCallbackDataNormal(true, base.gameObject));
                // A zero delay is handed to DelayExec as -1 rather than 0.
                if (Mathf.Approximately(attackDataNormal.Delay, 0f))
                {
                    this.DelayExec(-1f, delegate
                    {
                        MissedTriggerDelay(attackDataNormal);
                    });
                }
                else
                {
                    this.DelayExec(attackDataNormal.Delay, delegate
                    {
                        MissedTriggerDelay(attackDataNormal);
                    });
                }
            }
            else
            {
                // The player is hurt and the callback reports false.
                PlayerInteractions.Instance.ReceiveDamage(_playerDamage, base.gameObject);
                Callback(new AttackCallbackDataNormal(false, base.gameObject));
            }
        }
        else if (attackData is AttackDataBatmanDash)
        {
            AttackDataBatmanDash attackDataBatman = (AttackDataBatmanDash)attackData;
            _manager.ReceiveDamage(attackDataBatman.Damage);
            Callback(new AttackCallbackDataBatman(true, base.gameObject));
        }
    }

    /// <summary>
    /// Applies the attack's damage, then fires the hit trigger and the bad-hit trigger in that
    /// order.
    /// </summary>
    private void MissedTriggerDelay(AttackDataNormal attackData)
    {
        _manager.ReceiveDamage(attackData.Damage);
        TriggerUtility.Trigger(OnHit, this);
        TriggerUtility.Trigger(_onBadHit, this);
    }
}

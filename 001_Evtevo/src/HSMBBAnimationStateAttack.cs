/*
 * Attack animation state that adds nothing to its singleton base; its Update is empty.
 */
using UnityEngine;

public class HSMBBAnimationStateAttack : HSMBBAnimationStateBase<HSMBBAnimationStateAttack>
{
    public override void Start()
    {
        base.Start();
    }

    private void Update()
    {
    }
}

/*
 * Empty state type relying entirely on HSMBBAnimationStateBase for its behaviour.
 */
using UnityEngine;

public class HSMBBAnimationStateRegular : HSMBBAnimationStateBase<HSMBBAnimationStateRegular>
{
}

/*
 * Empty state type; all of its behaviour comes from HSMBBAnimationStateBase.
 */
using UnityEngine;

public class HSMBBAnimationStateIdle : HSMBBAnimationStateBase<HSMBBAnimationStateIdle>
{
}

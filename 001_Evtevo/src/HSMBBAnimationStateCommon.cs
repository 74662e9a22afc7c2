using UnityEngine;

/// <summary>
/// Holds no behaviour beyond the base state.
/// </summary>
public class HSMBBAnimationStateCommon : HSMBBAnimationStateBase<HSMBBAnimationStateCommon>
{
}

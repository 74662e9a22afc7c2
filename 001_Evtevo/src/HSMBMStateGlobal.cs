/// <summary>
/// Declares no members; everything it does is inherited from the generic base.
/// </summary>
public class HSMBMStateGlobal : HSMBMStateBase<HSMBMStateGlobal>
{
}

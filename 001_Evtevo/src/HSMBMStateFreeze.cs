/// <summary>
/// Adds nothing of its own; its behaviour comes entirely from the generic state base.
/// </summary>
public class HSMBMStateFreeze : HSMBMStateBase<HSMBMStateFreeze>
{
}

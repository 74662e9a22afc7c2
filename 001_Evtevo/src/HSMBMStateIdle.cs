/// <summary>
/// Empty state class; all of its behaviour is inherited from the generic base.
/// </summary>
public class HSMBMStateIdle : HSMBMStateBase<HSMBMStateIdle>
{
}

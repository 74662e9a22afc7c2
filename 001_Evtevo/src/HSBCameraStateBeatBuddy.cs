/// <summary>
/// Declares no members of its own; the generic camera state base supplies all behaviour.
/// </summary>
public class HSBCameraStateBeatBuddy : HSMCameraStateBase<HSBCameraStateBeatBuddy>
{
}

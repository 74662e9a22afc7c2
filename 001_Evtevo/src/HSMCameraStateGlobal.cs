public class HSMCameraStateGlobal : HSMCameraStateBase<HSMCameraStateGlobal>
{
}

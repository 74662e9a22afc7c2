public class HSMCameraStateBeatmobile : HSMCameraStateBase<HSMCameraStateBeatmobile>
{
}

public class HSMCameraStateBullet : HSMCameraStateBase<HSMCameraStateBullet>
{
}

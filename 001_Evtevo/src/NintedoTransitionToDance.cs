/// <summary>
/// Fires once per DoDance request from the dance state, clearing that flag so later checks return
/// false until it is set again.
/// </summary>
public class NintedoTransitionToDance : TBBAnimBase {

	public override bool IsTriggered ()
	{
        bool isTriggered = false;
        if (NintendoHSMBBAnimationStateDance.Instance.DoDance)
        {
            isTriggered = true;
            NintendoHSMBBAnimationStateDance.Instance.DoDance = false;
        }

		return isTriggered;
	}
}

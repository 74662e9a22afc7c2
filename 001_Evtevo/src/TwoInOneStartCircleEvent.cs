/*
 * Forwards a StartCircle message, received by name, to the switch handler singleton's circle
 * animation.
 */
using UnityEngine;

public class TwoInOneStartCircleEvent : MonoBehaviour
{
    private void StartCircle()
    {
       Singleton<TwoInOneSwitchHandler>.Instance.StartCircleAnim();
    }
}

/*
 * Fades the screen to black and back through FadeUtility, depending on the start alpha.
 */
using Evtevo.TriggerSystem;
using UnityEngine;

public class FadeToBlack : Action
{
    [SerializeField]
    private float _fromAlpha;
    [SerializeField]
    private float _toAlpha = 1;
    [SerializeField]
    private float _stayBlackTime;
    [SerializeField]
    private float _fadeTime = 1;

    public override void Trigger()
    {
        // A start alpha below 1 fades to black; otherwise the screen fades back in.
        if (_fromAlpha < 1)
        {
            Singleton<FadeUtility>.Instance.FadeOut(Color.black, _fadeTime);

            if (_stayBlackTime > 0)
            {
                // The delay counts from the trigger, not from the end of the fade out. Example:
                // fade time 1 and stay time 3 start the fade in 3 seconds after the trigger. A
                // stay time of 0 leaves the screen black.
                this.DelayExec(_stayBlackTime, () =>
                {
                    Singleton<FadeUtility>.Instance.FadeIn(_fadeTime);
                });
            }
        }
        else
        {
            Singleton<FadeUtility>.Instance.FadeIn(_fadeTime);
        }
    }
}

/*
 * Test state that counts down from _timeToChangeState on each Action call. Its one transition,
 * TransitionCountToZero, fires once TempTime reaches zero or below.
 */
using UnityEngine;

[System.Serializable]
public class TestStateA : IStateT
{
    [SerializeField]
    private TransitionCountToZero _transitionCountToZero;

    [SerializeField]
    private float _timeToChangeState = 2.0f;

    private float _tempTime;

    public float TempTime
    {
        get { return _tempTime; }
    }

    public void EntryAction()
    {
        // Resets on every entry, so each visit waits the full time.
        _tempTime = _timeToChangeState;

        Debug.Log("Entry Action State A");
    }

    public void Action()
    {
        // Run from FixedUpdate, so deltaTime is the fixed step: 2 s at 0.02 s takes 100 ticks.
        _tempTime = TempTime - Time.deltaTime;
    }

    public void ExitAction()
    {
        Debug.Log("Exit Action State A");
    }

    public ITranstition[] GetTransitions()
    {
        // A new array on each call, holding only the countdown transition.
        return new ITranstition[] { _transitionCountToZero };
    }
}

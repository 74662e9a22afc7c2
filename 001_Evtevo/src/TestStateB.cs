/*
 * Test state with no per-tick work that logs its entry and exit. Its only way out is the T-key
 * transition back to state A.
 */
using UnityEngine;

[System.Serializable]
public class TestStateB : IStateT
{
    [SerializeField]
    private TransitionHit_T _transitionHitT;

    public void EntryAction()
    {
        Debug.Log("Entry Action State B");
    }

    public void Action()
    {
        
    }

    public void ExitAction()
    {
        Debug.Log("Exit Action State B");
    }

    public ITranstition[] GetTransitions()
    {
        // The only transition is the T-key one.
        return new ITranstition[] { _transitionHitT };
    }
}

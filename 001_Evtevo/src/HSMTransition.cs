/*
 * Base for transitions: each registers with the HSMState on the same object in Awake, and
 * subclasses decide when they fire, which state they lead to, and at which level the switch
 * happens.
 */
using UnityEngine;

public abstract class HSMTransition : MonoBehaviour
{
	
	protected virtual void Awake()
	{
		GetComponent<HSMState>().RegisterTransition(this);
	}
	
	[SerializeField]
	private int _priority;

    public int Priority { get { return _priority; } }

    public abstract int GetLevel(HSMState currentState);

    public abstract bool IsTriggered();

    public abstract HSMState GetTargetState();

    public abstract void ExecuteTransitionAction();

    /// <summary>
    /// Touch devices read the tap vector; other devices read the direction vector.
    /// </summary>
    protected Vector3 AttackDirection
    {
	    get
	    {
		    Vector3 direction;
		    if (InputDeviceManager.IsTouch)
		    {
			    direction = PlayerPollingStation.Instance.Input.Get(BBInputPollingTypeVector3.TapVector, this);
			}
		    else
		    {
			    direction = PlayerPollingStation.Instance.Input.Get(BBInputPollingTypeVector3.DirectionVector, this);
			}
		    return direction;
	    }
    }
}

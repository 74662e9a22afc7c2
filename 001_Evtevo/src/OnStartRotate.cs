/*
 * Fires once at the start of each player rotation of a rotatable object, but only while
 * _isActivated evaluates true. The rotation direction can optionally be filtered. Start logs
 * errors when IsActivated is placed in the generic Conditions or _isActivated is missing, because
 * the gate must be wired to the dedicated field.
 */
using UnityEngine;
using Evtevo.TriggerSystem;

/// <summary>
/// StartRotate Trigger Script
/// </summary>
public class OnStartRotate : Trigger 
{
    /// <summary>
    /// This gate is evaluated every frame, ahead of everything else.
    /// </summary>
    [SerializeField]
    IsActivated _isActivated = null;
	
	/// <summary>
	/// Records that Run already fired for the current rotation; it re-arms when rotation stops or
	/// the gate turns false.
	/// </summary>
	bool _triggered = false;


    [SerializeField]
    private Direction _triggerOnDirection = Direction.Both;
    private enum Direction { Clockwise, CounterClockwise, Both };


	// Use this for initialization
	void Start () {

		_triggered =false;;

        if (Conditions != null && Conditions.Length > 0)
        {
            Condition cond = null;
            foreach (var O in Conditions)
            {
                if (O is IsActivated)
                {
                    cond = O; break;
                }
            }
            
            IsActivated isActivatedCondition = (IsActivated)cond;
            if (isActivatedCondition != null)
            {
                Debug.LogError("On Start Rotate Script has IsActivated in Conditions, it should be handled seperatly", gameObject);
            }
		}

        if (_isActivated == null)
        {
            Debug.LogError("On Start Rotate Script is not connecetd to IsActivated Script", gameObject);
        }
	}
	
	// Update is called once per frame
	public void Update () {

        if (_isActivated.Evaluate())
        {
			if (_triggered && !Singleton<PlayerPollingStation>.Instance.PlayerValues.Get(PlayerValuesPollingTypeBool.RotateRotatableObject))
            {
                _triggered = false;
            }

			if (!_triggered && Singleton<PlayerPollingStation>.Instance.PlayerValues.Get(PlayerValuesPollingTypeBool.RotateRotatableObject))
            {

                // With Clockwise set, a counterclockwise rotation leaves _triggered false. The
                // check then repeats each frame and fires if the clockwise flag turns true
                // mid-rotation.
                if (_triggerOnDirection == Direction.Both || 
				    (_triggerOnDirection == Direction.Clockwise &&
					 Singleton<PlayerPollingStation>.Instance.PlayerValues.Get(PlayerValuesPollingTypeBool.RotateRotatableObjectClockwise)) ||
				    (_triggerOnDirection == Direction.CounterClockwise &&
					 !Singleton<PlayerPollingStation>.Instance.PlayerValues.Get(PlayerValuesPollingTypeBool.RotateRotatableObjectClockwise)))
                {
                    _triggered = true;
                    Run();
                }
            }
		} 

        else
        {
			if(_triggered)
			_triggered = false;
        }
	}
}

using UnityEngine;

//This script uses the Singleton Pattern.
//It lets other scripts trigger a bounce back of the player from outside a real collision.
public class CollisionDetectionBB : CollisionDetection 
{
	static CollisionDetectionBB _instance;

    public static CollisionDetectionBB Instance
	{
		get{ return _instance; }
	}
	
	private void Awake()
	{
		if (_instance != null)
		{
			Debug.Log(string.Format("Multiple instances of script {0}!", GetType()), gameObject);
			Debug.Log("Other instance: " + _instance, _instance);
		}
		else
		{
			_instance = this;
		}
	}

    //triggers a bounce back along the given normal without a real collision
    public void TriggerCollisionExternal(Vector3 bounceBackNormal)
    {
        Singleton<PlayerPollingStation>.Instance.PlayerValues.Set(PlayerValuesPollingTypeVector3.BounceBackNormal, bounceBackNormal, this);
        Singleton<PlayerPollingStation>.Instance.PlayerValues.Set(PlayerValuesPollingTypeBool.IsCollisionDetectedExternalyTriggered, true, this);
		StartCoroutine(SetBack());
	}

    public void TriggerCollisionExternal(Vector3 bounceBackNormal, bool overrideBounceBackValues, float velocity, AnimationCurve dragForce)
    {
        // The overrides persist on this component; only the override flag is reset by SetBack.
        if (overrideBounceBackValues)
        {
            BounceBackVelocity = velocity;
            DragForce = dragForce;
            Singleton<PlayerPollingStation>.Instance.PlayerValues.Set(PlayerValuesPollingTypeBool.OverrideBounceBackValues, true, this);
        }

        Singleton<PlayerPollingStation>.Instance.PlayerValues.Set(PlayerValuesPollingTypeVector3.BounceBackNormal, bounceBackNormal, this);
        Singleton<PlayerPollingStation>.Instance.PlayerValues.Set(PlayerValuesPollingTypeBool.IsCollisionDetectedExternalyTriggered, true, this);
		StartCoroutine(SetBack());
	}
}

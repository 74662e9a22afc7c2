/*
 * Singleton dash manager for combo-dash targets that reuses the base search but always passes the
 * enemy list collected by BatmanDashManager as checkEnemiesBetween.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// This script use the singleton pattern.
/// </summary>

public class ComboDashManager : BBDashManagerBase< OnComboDash > 
{
	static ComboDashManager _instance;

	public static ComboDashManager Instance
	{
		get{ return _instance; }
	}
	
	protected virtual void Awake()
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

    protected override void FindAndSelectNearestOtherEnemy(float detectionRadius, float minDetectionRadius, float maxTargetAngle, GameObject ignoreSpecificGameobject = null, List<GameObject> checkEnemiesBetween = null)
    {
        // Any caller-given checkEnemiesBetween is replaced, and this throws if
        // BatmanDashManager.Instance is null, so that manager must exist first.
        base.FindAndSelectNearestOtherEnemy(detectionRadius, minDetectionRadius, maxTargetAngle, ignoreSpecificGameobject, BatmanDashManager.Instance.FoundEnemiesInAngle);
    }

    public virtual void OnDestroy()
	{
		if (_instance == this)
		{
			_instance = null;
		}
	}

	public override bool DashTargetFound()
	{
		bool returnValue = false;

		FindAndSelectNearestOtherEnemy(_detectionRadius, _minDetectionRadius, _maxTargetAngle);

		if(DashTarget != null)
		{
			returnValue = true;
		}

		return returnValue;
	}
}

using UnityEngine;

/// <summary>
/// Marks an object as a dash target of a BBDashManagerBase (while enabled): how near the dash must
/// come to hit it, and what is triggered when a dash manager selects or drops it as its target.
/// </summary>
public class OnDashBase : MonoBehaviour
{
	[SerializeField]
	private float _hitDistance = 2f;
	[SerializeField]
	private GameObject _onSelected;
	[SerializeField]
	private GameObject _onUnselected;

	public float HitDistance { get { return _hitDistance; } }

	public void OnSelectedAsTarget()
	{
		TriggerUtility.Trigger(_onSelected, this);
	}

	public void OnUnselectedAsTarget()
	{
		TriggerUtility.Trigger(_onUnselected, this);
	}
}

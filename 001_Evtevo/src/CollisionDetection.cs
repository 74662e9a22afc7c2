/*
 * Turns player collisions with objects on the chosen layers into a bounce-back signal published
 * through PlayerPollingStation. The first contact sets the collision angle, the bounce normal and
 * IsCollisionDetected, and plays the effect and one of two first-collision triggers. Staying in
 * contact repeats the detection each time a suspension timer runs out. _collisionDetected blocks
 * new detections until SetBack clears it and every bounce flag two physics steps later, and
 * OnDisable runs SetBack to completion at once.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Collisions with objects on the collision layers cause a bounce back of the player,
/// unless the collided object carries a BeatbuddyDontBounceBack script.
/// </summary>

public class CollisionDetection : MonoBehaviour 
{
	[SerializeField] LayerMask _collisionLayers;

    [InspectorComment("No Orientation, Not in Stroke State", 0.8f, 0.8f, 0.8f)]
    [SerializeField] GameObject _firstCollisionTrigger;

    [InspectorComment("No Orientation, Stoke State", 0.8f, 0.8f, 0.8f)]
    [SerializeField] GameObject _firstCollisionTriggerStroke;

	[SerializeField] GameObject _collisionEffect;

	/// <summary>
	/// Seconds of continued contact between repeated detections in OnCollisionStay.
	/// </summary>
	[SerializeField] float _suspensionTime = 0.2f;

	/// <summary>
	/// True from a detection until SetBack finishes; both collision callbacks return while it is
	/// set.
	/// </summary>
	bool _collisionDetected;
	ContactPoint _currentContactPoint;
	float _suspensionTimeTemp;

    protected virtual void Start()
    {
        _collisionDetected = false;
    }

	/// <summary>
	/// The coroutine iterator is stepped through directly, since a coroutine cannot be started on a
	/// disabled object, so all flags are reset at once. At unload the polling station that holds the
	/// flags may be gone already.
	/// </summary>
	void OnDisable()
    {
		if (Singleton<PlayerPollingStation>.Instance == null)
			return;
		IEnumerator setBack = SetBack();
		while (setBack.MoveNext()) { }
    }
	
	protected virtual void OnCollisionEnter(Collision collision)
    {
		if (_collisionDetected)
			return;
		
		// Tests the object's layer bit against the mask (layer 9 is bit 512) and ignores objects
		// carrying BeatbuddyDontBounceBack.
		if ((_collisionLayers.value & (1 << collision.gameObject.layer)) > 0 && !collision.gameObject.GetComponent<BeatbuddyDontBounceBack>())
		{		
			CollisionDetected(collision);

			if (_collisionEffect != null)
			{
				TriggerUtility.SetObjectOrientation(_collisionEffect, CurrentContactPoint.normal);
				_collisionEffect.transform.position = CurrentContactPoint.point;
				TriggerUtility.Trigger(_collisionEffect, this);
				
				// Restarts the stay countdown; this happens only when an effect is assigned.
				_suspensionTimeTemp = _suspensionTime;

                // In the stroke state the stroke variant of the first-collision trigger plays.
                if(Singleton<PlayerPollingStation>.Instance.CurrentState == HSMBBStateStroke.Instance)
                {
                    TriggerUtility.Trigger(_firstCollisionTriggerStroke, this);
                }
                else
                {
                    TriggerUtility.Trigger(_firstCollisionTrigger, this);
                }
			}
		}
    }

    protected virtual void OnCollisionStay(Collision collision)
    {
		if (_collisionDetected)
			return;
        
		if ((_collisionLayers.value & (1 << collision.gameObject.layer)) > 0 && !collision.gameObject.GetComponent<BeatbuddyDontBounceBack>())
		{
			// Counts down once per physics step; with 0.2 seconds and a 0.02 fixed step, a new
			// detection fires about every tenth step of contact.
			_suspensionTimeTemp -= Time.fixedDeltaTime;
			
			if (_suspensionTimeTemp <= 0)
			{				
				CollisionDetected(collision);
				
				if (_collisionEffect != null)
				{
					// Skips the repeat effect when the player is nearly still: an sqrMagnitude of
					// 0.2 is a speed of about 0.45.
					if (PlayerInteractions.Instance.Player.rigidbody.velocity.sqrMagnitude > 0.2f)
					{
						TriggerUtility.SetObjectOrientation(_collisionEffect, CurrentContactPoint.normal);
						_collisionEffect.transform.position = CurrentContactPoint.point;
						TriggerUtility.Trigger(_collisionEffect, this);
					}
				}
				
				_suspensionTimeTemp = _suspensionTime;
			}
		}
    }

    protected virtual void CollisionDetected(Collision collision)
    {
		_collisionDetected = true;

		// Only the first contact point supplies the normal and the position.
		_currentContactPoint = collision.contacts [0];
		
		Vector3 playerDirection = Singleton<PlayerPollingStation>.Instance.Input.Get(BBInputPollingTypeVector3.DirectionVector, this);
		
		// Angle in degrees, 0 to 180, between the input direction and the surface normal.
		float collisionAngle = Vector3.Angle (playerDirection, _currentContactPoint.normal);
		Singleton<PlayerPollingStation>.Instance.PlayerValues.Set(PlayerValuesPollingTypeFloat.CollisionAngle, collisionAngle, this);
        Singleton<PlayerPollingStation>.Instance.PlayerValues.Set(PlayerValuesPollingTypeVector3.BounceBackNormal, _currentContactPoint.normal, this);
        Singleton<PlayerPollingStation>.Instance.PlayerValues.Set(PlayerValuesPollingTypeBool.IsCollisionDetected, true, this);

		StartCoroutine(SetBack());
    }
	
	protected virtual IEnumerator SetBack()
	{
		// The flags stay set for two physics steps before they are cleared here.
		yield return new WaitForFixedUpdate();
        yield return new WaitForFixedUpdate();
        _collisionDetected = false;
        Singleton<PlayerPollingStation>.Instance.PlayerValues.Set(PlayerValuesPollingTypeBool.IsCollisionDetected, false, this);
        Singleton<PlayerPollingStation>.Instance.PlayerValues.Set(PlayerValuesPollingTypeBool.IsCollisionDetectedExternalyTriggered, false, this);
        Singleton<PlayerPollingStation>.Instance.PlayerValues.Set(PlayerValuesPollingTypeBool.OverrideBounceBackValues, false, this);
    }

    public float BounceBackVelocity { get; protected set; }

    public AnimationCurve DragForce { get; protected set; }

	public ContactPoint CurrentContactPoint
	{
		get{ return _currentContactPoint; }
	}
}

using UnityEngine;
using UnitySteer;

/// <summary>
/// Steering vehicle that caps accumulated force, smooths its turning and drops force that points
/// into a rear braking zone.
/// </summary>
public class CubeVehicle : Vehicle
{
	private Vector3 _smoothedAcceleration;
	private float _smoothedRotationAngle;
	[SerializeField]
	private float _maxDegreesDelta = 20;
	[SerializeField]
	private float _maxBrakingZoneAngle = 300;

	private Rigidbody _rigidbody;
	private CharacterController _characterController;
	private Vector3 _force;
	private Vector3 _filteredForce;
	private float _brakingZoneAngle;
	
	// Use this for initialization
	void Start ()
	{
		_rigidbody = this.GetComponent<Rigidbody>();
		_characterController = this.GetComponent<CharacterController>();
	}

	void FixedUpdate(){
		
		// Initialize forces
		_force = Vector3.zero;
		_filteredForce = Vector3.zero;
		
		//Accumulate the forces
		foreach(Steering steering in Steerings){
			// Once the running total reaches MaxForce, later steerings add nothing, so their order
			// in Steerings sets priority.
			if(steering.enabled && _force.magnitude < MaxForce){
				_force = AccumulateForce(_force,steering.WeighedForce);
			}

		}

		// Generate rotation from current direction
		RegenerateLocalSpace(_force.normalized);
		
		//Adjust breaking zone angle
		AdjustBreakingZoneAngle();
		
		//Apply breaking zone filter
		_filteredForce = Filter(_force);
		
		//Apply final forces to object
		ApplySteeringForce(_filteredForce, Time.fixedDeltaTime);
	}
	
	/// <summary>
	/// Applies the steering froce on the vehicle
	/// </summary>
	void ApplySteeringForce(Vector3 force, float elapsedTime){
		
		// Only apply force if we have a greater than zero max force/speed and time        
		if (MaxForce == 0 || MaxSpeed == 0 || elapsedTime == 0)        
			return;
		
		// Clamp force
		Vector3 clampedForce = Vector3.ClampMagnitude(force, MaxForce);
		
		// Calculate new acceleration        
		Vector3 newAcceleration = clampedForce / Mass;
		
		// If no acceleration applied and there is not inertia, then set the speed to 0        
		if (newAcceleration.sqrMagnitude == 0 && !HasInertia)            
            Speed = 0;

        // Calculate the new velocity with the new acceleration
        Vector3 newVelocity = Velocity;
		
		// Smoothly blend the acceleration into the accumulator to get some smoothness in the acceleration        
		_smoothedAcceleration = OpenSteerUtility.blendIntoAccumulator(0.4f, newAcceleration, _smoothedAcceleration);
		
		// Calculate new velocity        
		newVelocity += _smoothedAcceleration * elapsedTime;
		
		// Clamp the velocity to max speed        
		newVelocity = Vector3.ClampMagnitude(newVelocity, MaxSpeed);
		
		// If the vehicle cannot fly, maintain the same vertical speed        
		if (IsPlanar)            
			newVelocity.y = Velocity.y;

        // Finally, update the agent's speed to the new velocity's magnitude
        Speed = newVelocity.magnitude;
		
		// Calculate new vehicle position        
		Vector3 newPosition = newVelocity * elapsedTime;
		
		// Move according to position displacement calculated        
		if (_characterController != null)            
			_characterController.Move(newPosition);        
		 else if (_rigidbody == null || _rigidbody.isKinematic)
            transform.position += newPosition;
		else
            _rigidbody.MovePosition(_rigidbody.position + newPosition);
	}

	
	/// <summary>
	/// Adds a force without letting the total go past MaxForce. Example: MaxForce 10, total
	/// magnitude 7, added magnitude 5 gives 3 remaining, so only 3 units along the added direction
	/// are used.
	/// </summary>
	private Vector3 AccumulateForce(Vector3 runningTotal, Vector3 forceToAdd){
		
		// When the total already exceeds MaxForce this is negative, and the added force is then
		// reversed and scaled by that amount.
		float remainingMagnitude = MaxForce - runningTotal.magnitude;
		
		if(forceToAdd.magnitude < remainingMagnitude){
			return runningTotal + forceToAdd;
		}
		return runningTotal + forceToAdd.normalized * remainingMagnitude;
		
	}

	/// <summary>
	/// Regenerates the agent's orientation based on some reference direction, smoothly
	/// turning around the up axis with a limited rotation per step.
	/// </summary>
	/// <param name="direction">
	/// Direction vector used to generate the agent's rotation <see cref="Vector3"/>
	/// </param>
	protected override void RegenerateLocalSpace(Vector3 direction){		
		// Atan2(x, z) gives the yaw about the up axis, where 0 is +Z and 90 is +X.
		float newRotationAngle = Mathf.Rad2Deg * Mathf.Atan2( direction.x, direction.z );
		// Moves 10% of the way to the target each physics step, and LerpAngle takes the short way
		// round 360.
		_smoothedRotationAngle = Mathf.LerpAngle(_smoothedRotationAngle, newRotationAngle, 0.1f);
		
		Quaternion currentRotation = transform.rotation;
		Quaternion newRotation = Quaternion.Euler(new Vector3(0,_smoothedRotationAngle,0));
		// Caps the turn at _maxDegreesDelta per second; with the default 20 and a 0.02 s step that
		// is 0.4 degrees per step.
		Quaternion clampedRotation = Quaternion.RotateTowards(currentRotation, newRotation, _maxDegreesDelta * Time.fixedDeltaTime);
			
		transform.rotation = clampedRotation;
	}

	/// <summary>
	/// Forces more than 180 minus half the braking zone angle away from forward are dropped. Any
	/// other force keeps only its forward component.
	/// </summary>
	private Vector3 Filter(Vector3 force){
		// Example: a zone of 300 gives a limit of 30, so forces beyond 30 degrees from forward are
		// zeroed; with a zone of 0 nothing is zeroed.
		if(Vector3.Angle(transform.forward, force.normalized)>180-_brakingZoneAngle/2){
			return Vector3.zero;
		}else{
			Vector3 projectedForce = Vector3.Project(force,transform.forward);
			return projectedForce;
		}
	}
	
	private void AdjustBreakingZoneAngle(){
		// The zone grows with speed, from 0 at rest up to _maxBrakingZoneAngle at MaxSpeed; a zero
		// MaxSpeed divides by zero.
		_brakingZoneAngle = _maxBrakingZoneAngle * Speed/MaxSpeed;
	}

    void OnDrawGizmos()
    {
        Gizmos.color = Color.yellow;
        Gizmos.DrawRay(transform.position, _force);

        Gizmos.color = Color.green;
        Gizmos.DrawRay(transform.position, _filteredForce);

        Gizmos.color = Color.magenta;
        // Outside play mode no speed is known, so the maximum zone is drawn.
        if (Application.isPlaying)
        {
            // The two magenta rays mark the edges of the braking zone, drawn around the backward
            // direction.
            Gizmos.DrawRay(transform.position, Quaternion.Euler(0, _brakingZoneAngle / 2, 0) * -transform.forward * 5);
            Gizmos.DrawRay(transform.position, Quaternion.Euler(0, -_brakingZoneAngle / 2, 0) * -transform.forward * 5);
        }
        else
        {
            Gizmos.DrawRay(transform.position, Quaternion.Euler(0, _maxBrakingZoneAngle / 2, 0) * -transform.forward * 5);
            Gizmos.DrawRay(transform.position, Quaternion.Euler(0, -_maxBrakingZoneAngle / 2, 0) * -transform.forward * 5);
        }
    }

}

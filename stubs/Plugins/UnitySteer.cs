// Stand-in for UnitySteer (third-party steering library): vehicles that sum their steerings' forces and move, radars that find neighbours.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>One steering behaviour of a vehicle; its force is scaled by Weight.</summary>
public abstract class Steering : MonoBehaviour
{
	[SerializeField]
	float _weight = 1f;

	[SerializeField]
	int _prioritization;

	Vehicle _vehicle;

	public Vehicle Vehicle
	{
		get { return _vehicle; }
		set { _vehicle = value; }
	}

	public float Weight
	{
		get { return _weight; }
		set { _weight = value; }
	}

	/// <summary>Lower values are served first by vehicles that share out their force budget.</summary>
	public int Prioritization
	{
		get { return _prioritization; }
		set { _prioritization = value; }
	}

	public Vector3 WeighedForce
	{
		get { return CalculateForce() * _weight; }
	}

	protected virtual void Start()
	{
		if (_vehicle == null)
		{
			_vehicle = GetComponent<Vehicle>();
		}
	}

	protected abstract Vector3 CalculateForce();
}

/// <summary>
/// A steered agent. At each fixed step it sums its enabled steerings' weighed forces, clamps them to MaxForce,
/// turns them into acceleration by Mass, clamps the velocity to MaxSpeed, moves and faces its velocity.
/// Subclasses that declare their own FixedUpdate move themselves instead, as in Unity.
/// </summary>
public class Vehicle : MonoBehaviour
{
	[SerializeField]
	float _maxSpeed = 1f;

	[SerializeField]
	float _maxForce = 10f;

	[SerializeField]
	float _mass = 1f;

	[SerializeField]
	float _arrivalRadius = 0.25f;

	[SerializeField]
	bool _canMove = true;

	[SerializeField]
	bool _hasInertia;

	[SerializeField]
	bool _isPlanar;

	public Vector3 Position => transform.position;

	/// <summary>The vehicle always moves along its forward axis.</summary>
	public Vector3 Velocity => transform.forward * Speed;

	public float Speed { get; set; }

	public float MaxSpeed
	{
		get { return _maxSpeed; }
		set { _maxSpeed = Mathf.Max(0f, value); }
	}

	public float MaxForce
	{
		get { return _maxForce; }
		set { _maxForce = Mathf.Max(0f, value); }
	}

	public float Mass
	{
		get { return _mass; }
		set { _mass = Mathf.Max(0f, value); }
	}

	public bool CanMove
	{
		get { return _canMove; }
		set { _canMove = value; }
	}

	public bool HasInertia
	{
		get { return _hasInertia; }
		set { _hasInertia = value; }
	}

	public bool IsPlanar
	{
		get { return _isPlanar; }
		set { _isPlanar = value; }
	}

	public Radar Radar { get; set; }

	public Steering[] Steerings { get; set; }

	protected virtual void Awake()
	{
		Steerings = GetComponents<Steering>();
		Radar = GetComponent<Radar>();
		if (Radar != null && Radar.Vehicle == null)
		{
			Radar.Vehicle = this;
		}
	}

	void FixedUpdate()
	{
		if (!_canMove || Steerings == null)
		{
			return;
		}
		Vector3 force = Vector3.zero;
		foreach (Steering steering in Steerings)
		{
			if (steering != null && steering.enabled)
			{
				force += steering.WeighedForce;
			}
		}
		float elapsed = Time.fixedDeltaTime;
		if (_maxForce == 0f || _maxSpeed == 0f || elapsed == 0f || _mass == 0f)
		{
			return;
		}
		Vector3 acceleration = Vector3.ClampMagnitude(force, _maxForce) / _mass;
		Vector3 velocity = Velocity;
		if (acceleration.sqrMagnitude == 0f && !_hasInertia)
		{
			velocity = Vector3.zero;
		}
		Vector3 newVelocity = Vector3.ClampMagnitude(velocity + acceleration * elapsed, _maxSpeed);
		if (_isPlanar)
		{
			newVelocity.y = velocity.y;
		}
		Speed = newVelocity.magnitude;
		transform.position += newVelocity * elapsed;
		RegenerateLocalSpace(newVelocity);
	}

	/// <summary>Turns the vehicle to face the given direction (about the up axis only when planar).</summary>
	protected virtual void RegenerateLocalSpace(Vector3 newVelocity)
	{
		Vector3 direction = _isPlanar ? new Vector3(newVelocity.x, 0f, newVelocity.z) : newVelocity;
		if (direction.sqrMagnitude > 0.0001f)
		{
			transform.rotation = Quaternion.LookRotation(direction);
		}
	}

	public Vector3 PredictFuturePosition(float predictionTime)
	{
		return Position + Velocity * predictionTime;
	}

	/// <summary>The offset to the target, or zero once within the arrival radius.</summary>
	public Vector3 GetSeekVector(Vector3 target, bool considerVelocity = false)
	{
		Vector3 difference = target - Position;
		if (difference.sqrMagnitude <= _arrivalRadius * _arrivalRadius)
		{
			return Vector3.zero;
		}
		return considerVelocity ? difference - Velocity : difference;
	}
}

/// <summary>Finds, at each fixed step, the colliders around its vehicle and the vehicles among them.</summary>
public class Radar : MonoBehaviour
{
	[SerializeField]
	float _detectionRadius = 5f;

	[SerializeField]
	LayerMask _layersChecked = -1;

	public Vehicle Vehicle { get; set; }

	public LayerMask LayersChecked
	{
		get { return _layersChecked; }
		set { _layersChecked = value; }
	}

	public IList<Vehicle> Vehicles { get; private set; } = new List<Vehicle>();

	protected virtual void Awake()
	{
		Vehicle = GetComponent<Vehicle>();
	}

	void FixedUpdate()
	{
		if (Vehicle == null)
		{
			return;
		}
		Vehicles = (Detect() ?? new List<Collider>()).Where(c => c != null).Select(c => c.GetComponent<Vehicle>())
			.Where(v => v != null && v != Vehicle).Distinct().ToList();
	}

	protected virtual IList<Collider> Detect()
	{
		return Physics.OverlapSphere(Vehicle.Position, _detectionRadius, _layersChecked);
	}
}

/// <summary>Base of the flocking steerings: the mean of each detected neighbour's contribution, normalized.</summary>
public abstract class SteerForNeighbors : Steering
{
	protected override Vector3 CalculateForce()
	{
		if (Vehicle == null || Vehicle.Radar == null)
		{
			return Vector3.zero;
		}
		Vector3 sum = Vector3.zero;
		int count = 0;
		foreach (Vehicle other in Vehicle.Radar.Vehicles)
		{
			if (other != null && other != Vehicle)
			{
				sum += CalculateNeighborContribution(other);
				count++;
			}
		}
		return count > 0 ? (sum / count).normalized : Vector3.zero;
	}

	protected abstract Vector3 CalculateNeighborContribution(Vehicle other);
}

/// <summary>Steers back toward the tether position once the vehicle is farther than MaximumDistance from it.</summary>
public class SteerForTether : Steering
{
	public Vector3 TetherPosition;

	public float MaximumDistance = 30f;

	protected override Vector3 CalculateForce()
	{
		Vector3 difference = TetherPosition - Vehicle.Position;
		return difference.magnitude > MaximumDistance ? difference - Vehicle.Velocity : Vector3.zero;
	}
}

namespace UnitySteer
{
	public static class OpenSteerUtility
	{
		/// <summary>Moves the accumulator toward the new value by the given rate (0..1).</summary>
		public static Vector3 blendIntoAccumulator(float smoothRate, Vector3 newValue, Vector3 smoothedAccumulator)
		{
			return Vector3.Lerp(smoothedAccumulator, newValue, Mathf.Clamp01(smoothRate));
		}
	}
}

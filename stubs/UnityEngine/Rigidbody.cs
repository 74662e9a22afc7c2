// Stand-in for the Unity engine: Rigidbody, moved by its velocity (gravity, forces, drag) at each fixed step.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ForceMode
	{
		Force = 0,
		Acceleration = 5,
		Impulse = 1,
		VelocityChange = 2
	}

	public sealed class Rigidbody : Component
	{
		internal static readonly List<Rigidbody> All = new List<Rigidbody>();
		Vector3 _velocity;
		Vector3 _angularVelocity;
		Vector3 _acceleration;
		Vector3? _movePosition;
		Quaternion? _moveRotation;
		bool _sleeping;
		int _slowSteps;
		/// <summary>
		/// Angular drag is fixed here at 0.05, which is Unity's default for Rigidbody.angularDrag;
		/// in Unity a script can change that value, but this stub has no such property.
		/// </summary>
		const float AngularDrag = 0.05f;

		public Rigidbody()
		{
			Physics.Use();
			All.Add(this);
		}

		public float mass { get; set; } = 1f;
		public float drag { get; set; }
		public bool useGravity { get; set; } = true;
		public bool isKinematic { get; set; }
		public bool freezeRotation { get; set; }

		/// <summary>Below both speeds for 20 steps (0.4 s), the body falls asleep.</summary>
		public float sleepVelocity { get; set; } = 0.14f;
		public float sleepAngularVelocity { get; set; } = 0.14f;

		public Vector3 velocity
		{
			get { return _velocity; }
			set
			{
				_velocity = value;
				_sleeping = false;
			}
		}

		public Vector3 angularVelocity
		{
			get { return _angularVelocity; }
			set
			{
				_angularVelocity = value;
				_sleeping = false;
			}
		}

		public Vector3 position
		{
			get { return transform.position; }
			set { transform.position = value; }
		}

		public Quaternion rotation
		{
			get { return transform.rotation; }
			set { transform.rotation = value; }
		}

		/// <summary>Moves the body to the position at the next fixed step.</summary>
		public void MovePosition(Vector3 position)
		{
			_movePosition = position;
		}

		public void MoveRotation(Quaternion rot)
		{
			_moveRotation = rot;
		}

		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
		{
			if (isKinematic)
			{
				return;
			}
			_sleeping = false;
			switch (mode)
			{
				case ForceMode.Force:
					_acceleration += force / mass;
					break;
				case ForceMode.Acceleration:
					_acceleration += force;
					break;
				case ForceMode.Impulse:
					_velocity += force / mass;
					break;
				default:
					_velocity += force;
					break;
			}
		}

		/// <summary>Pushes away from the explosion, fading to nothing at the radius (0: no limit).</summary>
		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier = 0f, ForceMode mode = ForceMode.Force)
		{
			Vector3 from = explosionPosition - Vector3.up * upwardsModifier;
			Vector3 offset = transform.position - from;
			float distance = offset.magnitude;
			if (explosionRadius > 0f && distance > explosionRadius)
			{
				return;
			}
			float falloff = explosionRadius > 0f ? 1f - distance / explosionRadius : 1f;
			AddForce((distance > 0f ? offset / distance : Vector3.up) * (explosionForce * falloff), mode);
		}

		public void WakeUp()
		{
			_sleeping = false;
		}

		internal bool IsLive
		{
			get { return !IsDestroyed && gameObject.activeInHierarchy; }
		}

		/// <summary>One fixed step of motion.</summary>
		internal void Integrate(float dt)
		{
			if (_movePosition.HasValue)
			{
				transform.position = _movePosition.Value;
				_movePosition = null;
			}
			if (_moveRotation.HasValue)
			{
				transform.rotation = _moveRotation.Value;
				_moveRotation = null;
			}
			if (isKinematic || _sleeping)
			{
				_acceleration = Vector3.zero;
				return;
			}
			_velocity = (_velocity + (_acceleration + (useGravity ? Physics.gravity : Vector3.zero)) * dt) * Mathf.Clamp01(1f - drag * dt);
			_acceleration = Vector3.zero;
			// Spin is capped at 7 rad/s, which is Unity's default maxAngularVelocity; Unity lets a
			// script raise that cap, but here it is fixed.
			_angularVelocity = freezeRotation ? Vector3.zero : Vector3.ClampMagnitude(_angularVelocity * Mathf.Clamp01(1f - AngularDrag * dt), 7f);
			if (_velocity != Vector3.zero)
			{
				transform.position += _velocity * dt;
			}
			float speed = _angularVelocity.magnitude;
			if (speed > 0f)
			{
				transform.rotation = Quaternion.AngleAxis(speed * dt * Mathf.Rad2Deg, _angularVelocity / speed) * transform.rotation;
			}
			_slowSteps = _velocity.magnitude < sleepVelocity && speed < sleepAngularVelocity ? _slowSteps + 1 : 0;
			if (_slowSteps >= 20)
			{
				_sleeping = true;
				_slowSteps = 0;
				_velocity = _angularVelocity = Vector3.zero;
			}
		}

		/// <summary>Takes the body out of a solid it ran into and drops the velocity into it.</summary>
		internal void PushOut(Vector3 normal, float depth)
		{
			transform.position += normal * depth;
			float into = Vector3.Dot(_velocity, normal);
			if (into < 0f)
			{
				_velocity -= normal * into;
			}
		}
	}
}

// Stand-in for the Unity engine: navigation without a baked mesh (straight paths; agents walk straight to their destination).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum NavMeshPathStatus
	{
		PathComplete,
		PathPartial,
		PathInvalid
	}

	public enum ObstacleAvoidanceType
	{
		NoObstacleAvoidance,
		LowQualityObstacleAvoidance,
		MedQualityObstacleAvoidance,
		GoodQualityObstacleAvoidance,
		HighQualityObstacleAvoidance
	}

	public sealed class NavMeshPath
	{
		public Vector3[] corners { get; internal set; } = new Vector3[0];
		public NavMeshPathStatus status { get; internal set; } = NavMeshPathStatus.PathInvalid;

		public void ClearCorners()
		{
			corners = new Vector3[0];
		}
	}

	public struct NavMeshHit
	{
		public Vector3 position { get; internal set; }
	}

	/// <summary>The whole world counts as walkable: paths are straight lines.</summary>
	public static class NavMesh
	{
		static readonly string[] LayerNames = new string[32];

		static NavMesh()
		{
			LayerNames[0] = "Default";
			LayerNames[1] = "Not Walkable";
			LayerNames[2] = "Jump";
		}

		/// <summary>Names a navigation layer, as the project's settings do (0-2 are Unity's built-in ones).</summary>
		public static void SetNavMeshLayerName(int layer, string name)
		{
			LayerNames[layer] = name;
		}

		public static int GetNavMeshLayerFromName(string layerName)
		{
			return Array.IndexOf(LayerNames, layerName);
		}

		/// <summary>
		/// Ignores the mask and the scene, so every path here is just the two end points with
		/// PathComplete and true. Unity instead searches the baked NavMesh and can return false or
		/// a partial path.
		/// </summary>
		public static bool CalculatePath(Vector3 sourcePosition, Vector3 targetPosition, int passableMask, NavMeshPath path)
		{
			path.corners = new[] { sourcePosition, targetPosition };
			path.status = NavMeshPathStatus.PathComplete;
			return true;
		}

		/// <summary>
		/// Always succeeds and leaves the position unchanged, ignoring maxDistance and the mask.
		/// Unity instead moves the point to the nearest NavMesh point within maxDistance and
		/// returns false when there is none.
		/// </summary>
		public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int allowedMask)
		{
			hit = new NavMeshHit { position = sourcePosition };
			return true;
		}

		/// <summary>No edges: the line is never blocked.</summary>
		public static bool Raycast(Vector3 sourcePosition, Vector3 targetPosition, out NavMeshHit hit, int passableMask)
		{
			hit = new NavMeshHit { position = targetPosition };
			return false;
		}
	}

	public sealed class NavMeshObstacle : Behaviour
	{
		public float radius { get; set; } = 0.5f;
	}

	/// <summary>Walks straight to its destination each frame; measures from the transform's position.</summary>
	public sealed class NavMeshAgent : Behaviour
	{
		static readonly List<NavMeshAgent> Live = new List<NavMeshAgent>();
		NavMeshPath _path = new NavMeshPath();
		Vector3 _destination;
		bool _hasPath;
		bool _stopped;

		static NavMeshAgent()
		{
			EngineHost.FrameStep += StepAll;
		}

		public NavMeshAgent()
		{
			Live.Add(this);
		}

		public float speed { get; set; } = 3.5f;
		public float angularSpeed { get; set; } = 120f;
		public float acceleration { get; set; } = 8f;
		public float stoppingDistance { get; set; }
		public float radius { get; set; } = 0.5f;
		public bool updatePosition { get; set; } = true;
		public bool updateRotation { get; set; } = true;
		public int walkableMask { get; set; } = -1;
		public ObstacleAvoidanceType obstacleAvoidanceType { get; set; } = ObstacleAvoidanceType.HighQualityObstacleAvoidance;
		public Vector3 velocity { get; set; }

		public bool hasPath
		{
			get { return _hasPath; }
		}

		public bool pathPending
		{
			get { return false; }
		}

		public NavMeshPath path
		{
			get { return _path; }
		}

		public NavMeshPathStatus pathStatus
		{
			get { return _path.status; }
		}

		public float remainingDistance
		{
			get { return _hasPath ? Vector3.Distance(transform.position, _destination) : 0f; }
		}

		/// <summary>Toward the destination at full speed, nothing when stopped or arrived.</summary>
		public Vector3 desiredVelocity
		{
			get
			{
				if (!_hasPath || _stopped)
				{
					return Vector3.zero;
				}
				Vector3 offset = _destination - transform.position;
				return offset.magnitude > stoppingDistance ? offset.normalized * speed : Vector3.zero;
			}
		}

		public bool SetDestination(Vector3 target)
		{
			if (!isActiveAndEnabled)
			{
				Debug.LogError("\"SetDestination\" can only be called on an active agent that has been placed on a NavMesh.");
				return false;
			}
			_path = new NavMeshPath();
			NavMesh.CalculatePath(transform.position, target, walkableMask, _path);
			_destination = target;
			_hasPath = true;
			return true;
		}

		public void ResetPath()
		{
			_hasPath = false;
			_path = new NavMeshPath();
		}

		public void Stop(bool stopUpdates = false)
		{
			_stopped = true;
			velocity = Vector3.zero;
		}

		public void Resume()
		{
			_stopped = false;
		}

		/// <summary>
		/// Adds the offset freely in this stub, unlike Unity, which keeps the moved agent on the
		/// NavMesh.
		/// </summary>
		public void Move(Vector3 offset)
		{
			transform.position += offset;
		}

		static void StepAll()
		{
			Live.RemoveAll(a => a.IsDestroyed);
			foreach (NavMeshAgent agent in Live.ToList())
			{
				if (agent.isActiveAndEnabled)
				{
					agent.Advance(Time.deltaTime);
				}
			}
		}

		void Advance(float dt)
		{
			if (!_hasPath || dt <= 0f)
			{
				return;
			}
			Vector3 offset = _destination - transform.position;
			if (offset.magnitude <= Mathf.Max(stoppingDistance, 0.01f))
			{
				velocity = Vector3.zero;
				ResetPath();
				return;
			}
			if (_stopped)
			{
				return;
			}
			velocity = Vector3.MoveTowards(velocity, desiredVelocity, acceleration * dt);
			if (updatePosition)
			{
				transform.position += Vector3.ClampMagnitude(velocity * dt, offset.magnitude);
			}
			Vector3 flat = new Vector3(offset.x, 0f, offset.z);
			if (updateRotation && flat != Vector3.zero)
			{
				transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(flat), angularSpeed * dt);
			}
		}
	}
}

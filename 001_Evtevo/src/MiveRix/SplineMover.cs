using UnityEngine;
using System.Linq;
using System;
using System.Collections.Generic;

namespace MiveRix
{
	/// <summary>
	/// Moves ObjectToMove along a BezierCurve; position is kept as a segment index plus a 0..1
	/// fraction within that segment.
	/// </summary>
	public class SplineMover : MonoBehaviour 
	{
		public enum SplinemoverDirection
		{
			Forward,
			Backward
		}

		[SerializeField]
		private Transform _objectToMove = null;
		[SerializeField]
		private BezierCurve _splineToMoveAlong = null;
		[SerializeField]
		private bool _orientateAlongSplineMovement = false;
		[SerializeField]
		private SplinemoverDirection _direction = SplinemoverDirection.Forward;
		[SerializeField]
		private float _speed = 0;
		[SerializeField]
		private bool _normalizedSpeed = false;
		[SerializeField]
		private bool _speedPerSegment = false;
		[SerializeField]
		[Range(0, 1)]
		private float _startingPosition = 0;
		[SerializeField]
		private AnimationCurve _speedCurve = null;
		[SerializeField]
		private GameObject _onEndReached = null;
		[SerializeField]
		private bool _allowNoRigidbody = false;

		[SerializeField]
		private bool _debug = false;

		[SerializeField] private float _yOffset = 0;	//optional: single y value for the 'ground height'

		public enum OnEndReachedBehaviourType
		{
			ResetToStart,
			ResetToEnd,
			Reverse,
			Deactivate,
			DoNothing			
		}

		public OnEndReachedBehaviourType OnEndReachedBehaviour = OnEndReachedBehaviourType.ResetToStart;

		private float _currentPoint = 0;
		private int _currentSegment = 0;
		/// <summary>
		/// Fraction of a segment to advance on the next UpdatePos call; the other update methods
		/// set it and then call UpdatePos.
		/// </summary>
		private float _nextUpdateSpeed = 1;
		/// <summary>
		/// Keeps OnSplineEnd to one call per run; only ResetToStart and ResetToEnd clear it.
		/// </summary>
		private bool _onSplineEndCalled = false;
		private Rigidbody _objectToMoveRigidbody;

		private Dictionary<int, Dictionary<float, Vector3>> _debugCurrentPointList = new Dictionary<int, Dictionary<float, Vector3>>();

		public event Action OnSplineEnd;

		public SplinemoverDirection Direction
		{
			get
			{
				return _direction;
			}
		}

		public Transform ObjectToMove
		{
			get{return _objectToMove;}
			// Keeps the cached rigidbody in step with the object, because UpdatePos moves through
			// it unless _allowNoRigidbody is set.
			set{_objectToMove = value; _objectToMoveRigidbody = value != null ? value.rigidbody : null;}
		}

		public float Speed
		{
			get{return _speed;}
			set{_speed = value;}
		}

		public AnimationCurve SpeedCurve
		{
			get
			{
				return _speedCurve;
			}
			set
			{
				_speedCurve = value;
			}
		}

		public BezierCurve SplineToMoveAlong
		{
			get{return _splineToMoveAlong;}
			set{_splineToMoveAlong = value;}
		}

		public float StartingPosition
		{
			get { return _startingPosition; }
		}

		/// <summary>
		/// For a quick speed increase/decrease.
		/// </summary>
		public float AddonSpeed
		{
			get;
			set;
		}

		/// <summary>
		/// Optional: single y value for the 'ground height'
		/// </summary>
		public float YOffset
		{
			get
			{
				return _yOffset;
			}
			set
			{
				_yOffset = value;
			}
		}

		public void FixedUpdate()
		{
			// Zero speed stops all movement, even with a speed curve, because the curve is only
			// evaluated once moving.
			if(Mathf.Abs(Speed) > float.Epsilon && _splineToMoveAlong != null && _currentSegment >= 0 && _currentSegment < _splineToMoveAlong.CurveSegments.Length)
			{
				if(_objectToMoveRigidbody != null)
					_objectToMoveRigidbody.WakeUp();

				// This is not part of the else chain, so with _speedPerSegment set a second update
				// also runs in the same step.
				if(_speedPerSegment)
				{
					UpdatePos(_speed + AddonSpeed);
				}
				if(_normalizedSpeed)
				{
					UpdatePosNormalizedTotal((Speed + AddonSpeed) * Time.deltaTime);
				}
				else if(SpeedCurve != null && SpeedCurve.keys.Length > 0)
				{
					float lengthUp = 0;
					foreach(var bc in SplineToMoveAlong.CurveSegments.Take(_currentSegment))
						lengthUp += bc.Length;
					float absolutePos = lengthUp + SplineToMoveAlong.CurveSegments[_currentSegment].Length * _currentPoint;
					float totalLength = 0;
					for(int i = 0; i < SplineToMoveAlong.CurveSegments.Length; i++)
					{
						BezierCurveSegment bc = SplineToMoveAlong.CurveSegments[i];
						totalLength += bc.Length;
					}
					float currentPos = absolutePos / totalLength;
					float speed = SpeedCurve.Evaluate(currentPos) + AddonSpeed;
					UpdatePosUnity(speed * Time.deltaTime);
				}
				else
					UpdatePosUnity((Speed + AddonSpeed) * Time.deltaTime);
			}
		}

		void Awake()
		{
			// Runs before Start, so _objectToMove must be assigned in the inspector or this
			// throws.
			_objectToMoveRigidbody = _objectToMove.rigidbody;
		}

		void Start()
		{
			if(_objectToMoveRigidbody == null && _allowNoRigidbody == false)
			{
				Debug.LogError("Splinemover requires Rigidbody!", _objectToMove);
				// Adds a kinematic rigidbody without gravity so MovePosition can move the object
				// without physics pulling it down.
				Rigidbody rigidbody = _objectToMove.gameObject.AddComponent<Rigidbody>();
				_objectToMoveRigidbody = _objectToMove.rigidbody;
				rigidbody.useGravity = false;
				rigidbody.isKinematic = true;
			}

			// A starting position of 0 is skipped, so the first FixedUpdate begins at segment 0,
			// point 0.
			if(StartingPosition > 0)
			{
				SetPosNormalizedTotal(StartingPosition);
			}
		}


		/// <summary>
		/// Updates the position of the assigned ObjectToMove. Normalized distance is the distance to take (is treated as percent 
		/// from 0 to 1 within a BezierCurveSegment - that means how much of the BezierCurveSegment should be travelled this update.
		/// This could result in different values for BezierCurveSegments with a huge difference in length!
		/// </summary>
		public void UpdatePos()
		{
			if(SplineToMoveAlong != null && _objectToMove != null)
			{
				bool resetCalled = true;
				if(_currentSegment < SplineToMoveAlong.CurveSegments.Length && _currentSegment >= 0)
				{
					resetCalled = false;
					if(Direction == SplinemoverDirection.Forward)
					{
						// Each whole unit above 1 carries into the next segment. From point 0.8
						// with a step of 0.5, the result is segment + 1 at point 0.3.
						_currentPoint += _nextUpdateSpeed;
						//if point exceeds segment length, calculate using the remaining distance and increase segment
						while(_currentPoint - 1 > float.Epsilon) 
						{
							_currentPoint -= 1;
							++_currentSegment;
						}
					}
					else
					{
						_currentPoint -= _nextUpdateSpeed;
						//if point exceeds segment length, calculate using the remaining distance and increase segment
						while(_currentPoint < float.Epsilon) 
						{
							_currentPoint += 1;
							--_currentSegment;
						}
					}

					// An index past either end after the carry means the spline end was reached.
					if(_currentSegment < SplineToMoveAlong.CurveSegments.Length && _currentSegment >= 0)
					{
						Vector3 nextPos = SplineToMoveAlong.CurveSegments[_currentSegment].GetInterpolatedPoint(_currentPoint);
						//use fixed yOffset. Don't use it by default but allows 'flat' waypoint structure while still using height data from terrain for this spline


						if(Math.Abs(YOffset) > float.Epsilon)
						  nextPos.y = YOffset;							
						
						if(_orientateAlongSplineMovement)
						{
							Vector3 pos = nextPos;
							// The look target uses the object's own height, so the object only
							// turns about the vertical axis.
							pos.y = _objectToMove.position.y;
							_objectToMove.LookAt(pos);
						}

						if(_debug)
						{
							Debug.Log("Next pos: " + nextPos);
						}

						if(_allowNoRigidbody)
						{
							_objectToMove.position = nextPos;
						}
						else
						{
							_objectToMoveRigidbody.MovePosition(nextPos);
						}
					}
					else
					{
						resetCalled = true;
					}
				}

				//got to the end or the beginning
				if(resetCalled)
				{
					// When the end is reached, the behaviour runs before the end event and the
					// trigger on every call, but OnSplineEnd fires only once per run.
					switch(OnEndReachedBehaviour)
					{
						case OnEndReachedBehaviourType.ResetToStart:
							ResetToStart();
							break;
						case OnEndReachedBehaviourType.ResetToEnd:
							ResetToEnd();
							break;
						case OnEndReachedBehaviourType.Reverse:
							ReverseMovement();
							break;
						case OnEndReachedBehaviourType.Deactivate:
							enabled = false;
							break;
						case OnEndReachedBehaviourType.DoNothing:
							break;
					}

					if(OnSplineEnd != null && _onSplineEndCalled == false)
					{
						_onSplineEndCalled = true;
						OnSplineEnd();
					}

					TriggerUtility.Trigger(_onEndReached, this);
				}
			}
		}

		/// <summary>
		/// Updates the position of the assigned ObjectToMove. Normalized distance is treated runtime from every BezierCurveSegment,
		/// so you should get the same speed on all BezierCurveSegments (this implies that different speed can occur between updates).
		/// </summary>
		/// <param name="normalizedDistDelta">Normalized distance.</param>
		public void UpdatePosNormalized(float normalizedDistDelta)
		{
			// The delta is a share of the whole spline, scaled to segment units. A delta of 0.01
			// with 4 segments advances 0.04 of a segment.
			_nextUpdateSpeed = normalizedDistDelta * SplineToMoveAlong.CurveSegments.Length;
			UpdatePos();
		}

		/// <summary>
		/// Updates the position of the assigned ObjectToMove. Normalized distance is treated just like the "normal" curve position,
		/// - so BezierCurveSegments with smaller length get done faster.
		/// </summary>
		/// <param name="normalizedDistDelta">Normalized distance.</param>
		public void UpdatePosNormalizedTotal(float normalizedDistDelta)
		{
			// Divides a world distance by the length of the current segment only, so a step that
			// crosses into the next segment keeps the old segment's scale.
			_nextUpdateSpeed = normalizedDistDelta / SplineToMoveAlong.CurveSegments [_currentSegment].Length;
			UpdatePos();
		}

		public void SetPosNormalizedTotal(float normalizedPos)
		{
			// Zero is raised to 0.001, so the following UpdatePos has a nonzero step and places
			// the object.
			if(Math.Abs(normalizedPos) < float.Epsilon)
				normalizedPos = 0.001f;

			_currentPoint = 0;
			_currentSegment = 0;
			_nextUpdateSpeed = 0;

			float totalLength = 0;
			foreach(var bc in SplineToMoveAlong.CurveSegments)
				totalLength += bc.Length;

			// Walks whole segments off the distance until the remainder fits inside one segment,
			// then stores that remainder's fraction as the next step.
			float dist = normalizedPos * totalLength;
			do
			{
				if(_currentSegment == SplineToMoveAlong.CurveSegments.Length)	//end of path reached
					break;

				float curSegLength = SplineToMoveAlong.CurveSegments[_currentSegment].Length;
				if(dist >= curSegLength)										//dist is larger than the current seg length -> go to the next segment and subtract dist
				{
					_currentSegment++;
					dist -= curSegLength;
				}
				else //dist is smaller than the seg length -> calculate the next update position
				{
					_nextUpdateSpeed = dist / curSegLength;
					dist = 0;
				}

			}while(dist > 0);

			UpdatePos();
		}

		public Vector3 GetPosFromNormalizedPos(float normalizedPos)
		{
			if(Math.Abs(normalizedPos) < float.Epsilon)
				normalizedPos = 0.001f;

			float nextUpdateSpeed = 0;
			int currentSegment = 0;

			float totalLength = 0;
			foreach(var bc in SplineToMoveAlong.CurveSegments)
				totalLength += bc.Length;

			float dist = normalizedPos * totalLength;
			do
			{
				if(currentSegment == SplineToMoveAlong.CurveSegments.Length)	//end of path reached
					break;

				float curSegLength = SplineToMoveAlong.CurveSegments[currentSegment].Length;
				if(dist >= curSegLength)										//dist is larger than the current seg length -> go to the next segment and subtract dist
				{
					currentSegment++;
					dist -= curSegLength;
				}
				else //dist is smaller than the seg length -> calculate the next update position
				{
					nextUpdateSpeed = dist / curSegLength;
					dist = 0;
				}

			}while(dist > 0);

			// A position at or past the total length returns the end point of the last segment.
			if(currentSegment == SplineToMoveAlong.CurveSegments.Length && currentSegment > 0)
				return SplineToMoveAlong.CurveSegments[currentSegment - 1].GetInterpolatedPoint(1);

			Vector3 nextPos = SplineToMoveAlong.CurveSegments[currentSegment].GetInterpolatedPoint(nextUpdateSpeed);
			return nextPos; 
		}

		public float GetPosNormalizedTotal()
		{
			//end of path reached
			if(_currentSegment == SplineToMoveAlong.CurveSegments.Length)
				return 1;

			float totalLength = 0;
			foreach(var bc in SplineToMoveAlong.CurveSegments)
				totalLength += bc.Length;

			float currentLength = 0;
			for(int i = 0; i < _currentSegment; i++)
				currentLength += SplineToMoveAlong.CurveSegments[i].Length;

			currentLength += SplineToMoveAlong.CurveSegments[_currentSegment].Length * _currentPoint;
			return currentLength / totalLength;
		}

		/// <summary>
		/// Turns a world distance into segment fractions, carrying across segment boundaries. With
		/// segments 10 and 20, point 0.5 and distance 10, the step is 0.5 + 5 / 20.
		/// </summary>
		public void UpdatePosUnity(float distance)
		{
			_nextUpdateSpeed = 0;
			int curPointID = _currentSegment;
			float curPointSegLength = SplineToMoveAlong.CurveSegments[curPointID].Length;
			float distSoFar = curPointSegLength * _currentPoint;
			float targetDist = distSoFar + distance;

			while(targetDist > curPointSegLength)
			{
				_nextUpdateSpeed += (curPointSegLength - distSoFar) / curPointSegLength;
				curPointID++;
				distSoFar = 0;
				distance = targetDist - curPointSegLength;
				
				if(curPointID >= SplineToMoveAlong.CurveSegments.Length)
					break;

				curPointSegLength = SplineToMoveAlong.CurveSegments[curPointID].Length;
				targetDist = distance;
			}

			// This adds the remainder over the last segment length to the fractions summed in
			// the loop.
			_nextUpdateSpeed += distance / curPointSegLength;

			UpdatePos();
		}

		/// <summary>
		/// Updates the position the object to move with the passed parameters. Normally called to 'manually' steer the object to move. 
		/// </summary>
		/// <param name="deltaTime">Delta time.</param>
		/// <param name="totalTime">Total time.</param>
		public void UpdatePos(float deltaTime, float totalTime)
		{
			// Sized so that totalTime worth of deltaTime covers every segment once.
			_nextUpdateSpeed = deltaTime / totalTime * SplineToMoveAlong.CurveSegments.Length;
			UpdatePos ();
		}

		public void UpdatePos(float speed)
		{
			_nextUpdateSpeed = speed;
			UpdatePos();
		}

		public void ReverseMovement()
		{
			if(Direction == SplinemoverDirection.Forward)
			{
				_direction = SplinemoverDirection.Backward;
				ResetToEnd();
			}
			else
			{
				_direction = SplinemoverDirection.Forward;
				ResetToStart();
			}
		}

		public void ResetToStart()
		{
			_currentSegment = 0;
			_currentPoint = 0;
			_onSplineEndCalled = false;
		}

		private void ResetToEnd()
		{
			_currentSegment = SplineToMoveAlong.CurveSegments.Length - 1;
			// Set just under 1 so the first backward step stays inside the last segment.
			_currentPoint = 0.999f;
			_onSplineEndCalled = false;
		}
	}
}

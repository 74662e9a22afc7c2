/*
 * One cubic Bezier span from the start point to the end point, using the start's ForwardPoint and
 * the end's BackwardPoint as its inner controls. Recalculate must run before interpolating. It
 * samples the curve into a cumulative arc-length table and sets Length, and ConstantT uses both to
 * remap t so that equal steps of t cover equal distance. The cubic evaluations in the
 * interpolation methods set y to 0.
 */
using UnityEngine;

public class BezierCurveSegment
{
	public float Length;
	private readonly BezierTriple _start;
	private readonly BezierTriple _end;
	private readonly int _lengthPrecision;
	private LengthSegment[] _lengthSegments;
	bool _ctor = false;

	public BezierCurveSegment(BezierTriple start, BezierTriple end, int precision)
	{
		_ctor = true;
		_start = start;
		_end = end;
		_lengthPrecision = precision;
	}

	public Vector3 GetInterpolatedPoint(float t)
	{
		if(_start == null)
		{
			Debug.Log(GetHashCode() + " - " +  Time.frameCount + " X-X "+ (( _start != null)) + " - " + _ctor);
			Debug.Break();
		}
		Vector3 v0 = _start.Pos;
		Vector3 v1 = _start.ForwardPoint;
		Vector3 v2 = _end.BackwardPoint;
		Vector3 v3 = _end.Pos;

		v0.y = v1.y = v2.y = v3.y = 0.0f;

		// With precision 1 the span is a straight line between the two unflattened positions, and
		// the table is not used.
		if (_lengthPrecision == 1)
			return Vector3.Lerp(_start.Pos, _end.Pos, t);

		t = ConstantT(t);
		
		float u = 1.0f - t;
		float uu = u * u;
		float tt = t * t;

		return u * uu * v0 + 3.0f * (t * uu * v1 + tt * u * v2) + tt * t * v3;
	}

	public void GetInterpolatedValues(float t, out Vector3 pos, out Vector3 vel)
	{
		Vector3 v0 = _start.Pos;
		Vector3 v1 = _start.ForwardPoint;
		Vector3 v2 = _end.BackwardPoint;
		Vector3 v3 = _end.Pos;
		
		v0.y = v1.y = v2.y = v3.y = 0.0f;
		
		t = ConstantT(t);
		
		float u = 1.0f - t;
		float uu = u * u;
		float tt = t * t;
		float u_aux = -u;
		
		pos = u* uu * v0 + 3.0f * (t * uu * v1 + tt * u * v2) + tt * t * v3;
		
		// This is the derivative of the cubic at the remapped t, not a rate per unit of distance.
		vel = 3.0f * ( (v3 - v2) * tt + (v1 - v0) * uu + (v1 - v2) * 2.0f * t * u_aux );
	}

	public void Recalculate()
	{
		float currentLength = 0.0f;
		// Samples t at i/(precision-1), so precision 5 gives 0, 0.25, 0.5, 0.75 and 1, and stores
		// the running sum of chord lengths with each t; GetPoint keeps y.
		_lengthSegments = new LengthSegment[_lengthPrecision];

		int iterCount = _lengthPrecision - 1;
		
		_lengthSegments[0].Length = 0.0f;
		_lengthSegments[0].T = 0.0f;

		for (int i = 1; i < _lengthPrecision; i++)
		{
			float prevT = (float)((i - 1)) / iterCount;
			float nextT = (float)(i) / iterCount;

			Vector3 prevPos = GetPoint(prevT);
			Vector3 nextPos = GetPoint(nextT);
			
			float dt = (nextPos - prevPos).magnitude;

			currentLength += dt;

			_lengthSegments[i].Length = currentLength;
			_lengthSegments[i].T = nextT;
		}

		if (_lengthPrecision == 1)
			Length = Vector3.Distance(_start.Pos, _end.Pos);
		else
			Length = currentLength;
	}

	public void DrawSegmentGizmo(int subdivs)
	{
		for (int i = 0; i < subdivs; i++)
		{
			Gizmos.DrawLine(GetPoint((float)(i) / subdivs), GetPoint((i + 1.0f) / subdivs));
		}
	}
	
	public void DrawSegmentGizmoEditor(int subdivs)
	{
		Debug.Log("Draw");
		for (int i = 0; i < subdivs; i++)
		{
			Debug.DrawLine(GetPoint((float)(i) / subdivs), GetPoint((i + 1.0f) / subdivs));
		}
	}

	/// <summary>
	/// One table row: the curve length travelled up to parameter T.
	/// </summary>
	struct LengthSegment
	{
		public float Length;
		public float T;
	}

	private Vector3 GetPoint(float t)
	{
		return ((1 - t) * (1 - t) * (1 - t) * _start.Pos
		        + 3 * (t * (1 - t) * (1 - t) * _start.ForwardPoint
		    + t * t * (1 - t) * _end.BackwardPoint)
		        + t * t * t * _end.Pos);
	}

	/// <summary>
	/// Turns a length fraction into a curve parameter by binary-searching the table for the rows
	/// around t*Length and interpolating their T. With lengths 0, 1, 3, 4 at T 0, 1/3, 2/3, 1 and t
	/// 0.25, the target 1 lands on row 1, which gives T 1/3.
	/// </summary>
	private float ConstantT(float t)
	{
		float uT = t * Length;

		int iB = 0;
		int iE = _lengthSegments.Length - 1;

		if (uT > _lengthSegments[iE].Length) return t;
		if (uT < 0.0f) return 0.0f;

		while (iB != iE)
		{
			//find in the middle
			int mid = (iB + iE) / 2;
			//some magic to prevent endless loop
			if (mid == iB)
				break;

			if (mid == iE)
			{
				iB = iE;
				break;
			}


			if (uT > _lengthSegments[mid].Length)
				iB = mid;
			else
				iE = mid;
		}

		float segLength = uT - _lengthSegments[iB].Length;
		float totalLength = _lengthSegments[iE].Length - _lengthSegments[iB].Length;
		float tSeg = segLength / totalLength;

		return (1 - tSeg) * _lengthSegments[iB].T + tSeg * _lengthSegments[iE].T;
	}
}

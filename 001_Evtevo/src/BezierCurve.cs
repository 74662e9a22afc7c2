/*
 * Builds a spline from the BezierTriple components under this object. Awake gathers them and sorts
 * them by GameObject name, and BuildCurveSegments auto-smooths their handles and links each
 * neighbouring pair into a BezierCurveSegment, closing the loop when Closed is set. Segment
 * lengths are summed into _length, which wraps distances, and into _totalLength, which the
 * inspector shows. Reverse and CalculateSpline reuse the built segments, so they depend on Awake
 * having found more than two points.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class BezierCurve : MonoBehaviour 
{
	/// <summary>
	/// Names are compared ordinally, so "P10" sorts before "P2"; numbered points need names of
	/// equal width to keep their order.
	/// </summary>
	private class BezierPointComparer : IComparer<BezierTriple>
	{
		public int Compare(BezierTriple x, BezierTriple y)
		{
			return string.Compare(x.gameObject.name, y.gameObject.name, System.StringComparison.Ordinal);
		}
	}	

	[SerializeField] public bool Closed;

	[SerializeField, InspectorReadOnly] private AnimationCurve _splineAsCurve;
	[SerializeField] private bool _autoSmooth = true;
	
	private List<BezierTriple> _points;
	public BezierCurveSegment[] CurveSegments;
	private int _curves;

	/// <summary>
	/// Passed to each segment as the sample count for its arc-length table; a value of 1 makes
	/// every segment a straight line.
	/// </summary>
	public int SegmentSubdivions = 5;
	
	[SerializeField, InspectorReadOnly] private float _totalLength;
	[SerializeField] private bool _debug;
	
	private readonly Color _curveColor = Color.white;
	private float _length = 1.0f;
	
	public List<BezierTriple> Points
	{
		get { return _points; }
	}
	
	public float TotalLength
	{
		get{ return _totalLength; }
	}

	private void Awake()
	{
		_points = GetComponentsInChildren<BezierTriple>(true).ToList();

		if(Points.Count > 2)
		{
			Points.Sort(new BezierPointComparer());
			BuildCurveSegments();

			if (_debug)
			{
				Debug.Log("LENGTH: " + _totalLength);
			}
		}
		else
			Debug.LogError("Not enough points in bezier curve!", gameObject);
			
		CalculateTotalLength();
	}

	public void OnDrawGizmos()
	{
	}

	public void Reverse()
	{
		Points.Reverse();
		BuildCurveSegments();
	}

	private void RecalculateGizmos()
	{
		_points = GetComponentsInChildren<BezierTriple>(true).ToList();

		if(Points.Count > 2)
		{
			Points.Sort(new BezierPointComparer());
			BuildCurveSegments();
		}
	}

	private void BuildCurveSegments()
	{
		if (_autoSmooth)
			Smooth(Points);

		// Closed adds a segment from the last point back to the first: four points give three
		// segments when open and four when closed.
		CurveSegments = new BezierCurveSegment[Closed ? Points.Count : Points.Count - 1];
		_curves = CurveSegments.Length;

		_length = 0.0f;

		for (int i = 0; i < Points.Count - 1; i++)
		{
			CurveSegments[i] = new BezierCurveSegment(Points[i], Points[i + 1], SegmentSubdivions);
			CurveSegments[i].Recalculate();
			_length += CurveSegments[i].Length;
		}
		
		if (Closed)
		{
			int lastElement = Points.Count - 1;
			
			CurveSegments[lastElement] = new BezierCurveSegment(Points[lastElement], Points[0], SegmentSubdivions);
			CurveSegments[lastElement].Recalculate();
			_length += CurveSegments[lastElement].Length;
		}
	}
	
	/// <summary>
	/// Wraps dist into [0, _length) and then walks the segments, adding up their lengths; for
	/// example, lengths 2 and 3 with dist 6.5 wrap to 1.5, which is t 0.75 of the first segment.
	/// </summary>
	private void GetInterpolatedValues(float dist, out Vector3 pos, out Vector3 vel)
	{
		float curveDist = 0.0f;
		
		// Wrap dist into the range of the curve length
		while(dist >= _length)
			dist -= _length;
		
		while(dist < 0.0f)
			dist += _length;

		foreach (BezierCurveSegment element in CurveSegments)
		{
			float prevCurveDist = curveDist;
			curveDist += element.Length;

			if (dist <= curveDist)
			{
				float t = (dist - prevCurveDist) / element.Length;
				element.GetInterpolatedValues(t, out pos, out vel);
				return;
			}
		}

		// Fallback for a dist beyond the summed lengths: it uses the end of the last segment.
		CurveSegments[CurveSegments.Length - 1].GetInterpolatedValues(1, out pos, out vel);
	}

	/// <summary>
	/// At the ends of an open curve the point itself stands in for the missing neighbour, which
	/// pulls that side's handle onto the point; a closed curve wraps to the far end instead.
	/// </summary>
	private void Smooth(IList<BezierTriple> points)
	{
		for (int i = 0; i < points.Count; i++)
		{
			BezierTriple triple = points[i];
			
			BezierTriple prevPoint;
			BezierTriple nextPoint;

			if (i > 0)
			{
				prevPoint = points[i - 1];

				if (i < points.Count - 1)
					nextPoint = points[i + 1];
				else
					nextPoint = Closed ? points[0] : points[i];
			}
			else if (i < points.Count - 1)
			{
				nextPoint = points[i + 1];

				if (i > 0)
					prevPoint = points[i - 1];
				else
					prevPoint = Closed ? points[points.Count - 1] : points[i];
			}
			else
			{
				prevPoint = points[i - 1];
				nextPoint = points[i + 1];
			}

			Vector3 prevThird = Vector3.Lerp(triple.Pos, prevPoint.Pos, 0.33333334f);
			Vector3 nextThird = Vector3.Lerp(triple.Pos, nextPoint.Pos, 0.33333334f);

			// A smooth point lays both handles on the line through its two third-points, so the
			// tangent is continuous, and each handle keeps its distance to its own third-point.
			// Otherwise each handle sits a third of the way toward its neighbour.
			if (triple.Smooth)
			{
				Vector3 chord = nextThird - prevThird;

				Vector3 fromPrevThird = triple.Pos - prevThird;
				Vector3 fromNextThird = triple.Pos - nextThird;
				triple.ForwardPoint = triple.Pos  + chord.normalized * fromNextThird.magnitude;
				triple.BackwardPoint = triple.Pos  - chord.normalized * fromPrevThird.magnitude;
			}
			else
			{
				triple.BackwardPoint = Vector3.Lerp(triple.Pos, prevPoint.Pos, 0.33333334f);
				triple.ForwardPoint = Vector3.Lerp(triple.Pos, nextPoint.Pos, 0.33333334f);
			}
		}
	}

	/// <summary>
	/// Adds keys at 0 and at each segment end's fraction of the total length, all with value 1;
	/// lengths 2 and 3 give keys at 0, 0.4 and 1.
	/// </summary>
	public void CalculateSpline()
	{
		_splineAsCurve = new AnimationCurve();
		
		float totalLength = CalculateTotalLength();
		float pos = 0.0f;
		
		_splineAsCurve.AddKey(0.0f, 1.0f);
		
		foreach(BezierCurveSegment element in CurveSegments)
		{
			pos += element.Length;
			_splineAsCurve.AddKey(pos / totalLength, 1.0f);
		}
	}
	
	private float CalculateTotalLength()
	{
		float length = 0;
		
		foreach (BezierCurveSegment element in CurveSegments)
			length += element.Length;
		
		_totalLength = length;
		
		return length;
	}
}

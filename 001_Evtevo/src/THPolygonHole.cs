/*
 * Holds a polygon outline reduced in two stages and serves it at an adjustable level of detail.
 * The constructor first drops collinear points (Combine), then ranks points that may be dropped
 * (ComputePolygon), and both results are serialized. EdgePoints removes a Precision-dependent
 * prefix of that ranking from the combined outline. Points, LinkedPointsReverse and
 * LinkedEdgesReverse are built lazily from EdgePoints, and SetDirty discards all of them so the
 * next getter rebuilds them.
 */
using System; 
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class THPolygonHole
{
	public const int MaxPrecision = 100;
	
#region Fields
	[SerializeField, HideInInspector]
	private Vector2[] combined;
	[HideInInspector, SerializeField]
	private Vector2[] removablePoints;
	[SerializeField, HideInInspector] bool isOpaqueAvailable;
	
	public THRect _aabb;
	
	private List<Vector2> points, edgePoints;
	
	private THList<THPoint> linkedPointsReverse;
	private THList<THEdge> linkedEdgesReverse;
#endregion

#region Properties
	[HideInInspector, SerializeField]
	private float precision = 100;
	
	public THRect AABB 
	{
		get
		{
			if (_aabb == null)
				SetAABB();
			return _aabb;
		}
	}
	
	/// <summary>
	/// Bounds are taken at MaxPrecision, that is over the most reduced outline. The caller's
	/// precision is then restored and the caches are dropped, so later reads use that precision
	/// again. If EdgePoints is empty the bounds stay at the infinities, with x1 above x2.
	/// </summary>
	public void SetAABB()
	{
		float currentPrecision = Precision;
		Precision = MaxPrecision;
	
		float x1 = float.PositiveInfinity;
		float x2 = float.NegativeInfinity;
		float y1 = float.PositiveInfinity;
		float y2 = float.NegativeInfinity;
		foreach (Vector2 vertex in EdgePoints)
		{
			x1 = Mathf.Min(x1, vertex.x);
			x2 = Mathf.Max(x2, vertex.x);
			y1 = Mathf.Min(y1, vertex.y);
			y2 = Mathf.Max(y2, vertex.y);
		}
		
		Precision = currentPrecision;
		SetDirty();
		_aabb = new THRect(x1, x2, y1, y2);
	}
	
	public bool IsValid
	{
		get { return combined != null && combined.Length >= 3; }
	}
	
	public float Precision
	{
		get { return precision; }
		set 
		{
			// The value is clamped to 0..MaxPrecision, and caches are invalidated only when the
			// clamped value actually changes.
			float oldPrecision = precision;
		
			precision = value;
			if (precision > MaxPrecision) precision = MaxPrecision;
			if (precision < 0) precision = 0;
			
			if (!Mathf.Approximately(oldPrecision, precision)) SetDirty();
		}
	}
	
	public Vector2[] EdgePoints
	{
		get 
		{
			if (edgePoints == null)
			{
				edgePoints = new List<Vector2>(combined);
				// Removes the first ceil(count × Precision / MaxPrecision) removable points; e.g.
				// 10 removable at Precision 25 gives ceil(2.5) = 3. List.Remove drops only the
				// first equal position.
				if (removablePoints != null && removablePoints.Length > 0)
				{
					int removableAmount;
					if (Precision == MaxPrecision) 
					{
						removableAmount = removablePoints.Length;
					}
					else if (Precision == 0)
					{
						removableAmount = 0;
					}
					else
					{
						removableAmount = Mathf.CeilToInt((float)removablePoints.Length * (Precision / MaxPrecision));
					}
					
					for (int i = 0; i < removableAmount; ++i)
					{
						edgePoints.Remove(removablePoints[i]);
					}
				}
			}
			// Fewer than four remaining points yields an empty array, and each call returns a new
			// array.
			return edgePoints.Count > 3 ? edgePoints.ToArray() : new Vector2[0]; 
		}
	}
	
	public THList<THPoint> LinkedPointsReverse
	{
		get
		{
			if (linkedPointsReverse == null)
			{
				linkedPointsReverse = new THList<THPoint>();
				// Walks EdgePoints backwards, so the list runs in reverse while each THPoint keeps
				// its forward index.
				for (int i = EdgePoints.Length - 1; i >= 0; --i)
				{
					linkedPointsReverse.Add(new THPoint(EdgePoints[i], i), true);
				}
			}
			return linkedPointsReverse;
		}
	}
	
	public THList<THEdge> LinkedEdgesReverse
	{
		get
		{
			if (linkedEdgesReverse == null)
			{
				linkedEdgesReverse = new THList<THEdge>();
				for (int i = 0; i < LinkedPointsReverse.Size; ++i)
				{
					// One edge per point, from that point to its Next in the reversed list.
					linkedEdgesReverse.Add(new THEdge(LinkedPointsReverse.Get(i), LinkedPointsReverse.Get(i).Next, -1), true);
				}
			}
			return linkedEdgesReverse;
		}
	}
	
	public Vector2[] Points
	{
		get 
		{
			if (points == null)
			{
				points = new List<Vector2>(EdgePoints); 
			}
			return points.ToArray();
		}
	}
	
	public float Area
	{
		get
		{
			float area = 0;
			// Fan from vertex 0: sums half of THMath.Area2 for each triangle (0, i, i+1). With no
			// edge points the result is 0.
			for (int i = 1; i < EdgePoints.Length - 1; ++i)
			{ 
				area += THMath.Area2(EdgePoints[0], EdgePoints[i], EdgePoints[i + 1]) / 2;
			}
			return area;
		}
	}
	
	public bool IsOpaqueAvailable
	{
		get { return isOpaqueAvailable; }
	}
#endregion

	public void SetDirty()
	{
		// Only derived caches are cleared; combined, removablePoints and _aabb stay as they are.
		edgePoints = null;
		linkedPointsReverse = null;
		linkedEdgesReverse = null;
		points = null;
	}
	
#region Constructors
	public THPolygonHole(Vector2[] edgePoints, List<Vector2[]> innerEdgePoints, bool isOpaqueAvailable)
	{		
		this.isOpaqueAvailable = isOpaqueAvailable;
		
		this.combined = Combine(edgePoints);
		
		this.removablePoints = ComputePolygon(combined);
		
		SetAABB();
	}
	
	public THPolygonHole(Vector2[] combined, Vector2[] removablePoints = null, List<THPolygon> holes = null, bool isOpaqueAvailable = false)
	{
		this.combined = combined;
		this.removablePoints = removablePoints;
		this.isOpaqueAvailable = false;
	}
#endregion

	private Vector2[] Combine(Vector2[] points)
	{
		List<Vector2> hullPoints = new List<Vector2>();
	
		THList<THPoint> linkedPoints = new THList<THPoint>(THPoint.List(points));
		linkedPoints.ResetIndex();
		linkedPoints.MoveNext();
		
		// Starts from the point returned by the second MoveNext. The loop ends only once the point
		// before it has been accepted as a hull point.
		THPoint currentPoint = linkedPoints.MoveNext(), lastPoint = linkedPoints.Current.Prev,
		nextPoint = linkedPoints.Current.Next;
		hullPoints.Add(currentPoint.Position);
		
		do
		{
			// nextPoint is kept only if currentPoint, nextPoint and the point after it are not
			// collinear; e.g. (1,0) between (0,0) and (2,0) is dropped.
			if (!THMath.IsCollinear(currentPoint.Position, nextPoint.Position, nextPoint.Next.Position))
			{
				currentPoint = nextPoint;
				hullPoints.Add(currentPoint.Position);
			}
			nextPoint = nextPoint.Next;
		}
		while (currentPoint != lastPoint);
		
		return hullPoints.ToArray();
	}
	
	private Vector2[] ComputePolygon(Vector2[] points)
	{
		THList<THWeightPoint> linkedPoints = new THList<THWeightPoint>();
		List<THWeightPoint> polygonPoints = new List<THWeightPoint>();
		
		for (int i = 0; i < points.Length; ++i)
		{
			linkedPoints.Add(new THWeightPoint(points[i], i), true);
		}
		
		linkedPoints.ResetIndex();
		linkedPoints.MoveNext();
		
		linkedPoints.Sort(THWeightPoint.WeightPriority);
		
		// Takes the first element in WeightPriority order and stops at positive infinity or when
		// one point remains. It re-sorts after every removal, so each pick is made among the
		// remaining points.
		while (linkedPoints.Size > 1)
		{
			THWeightPoint lowestPoint = linkedPoints.Get(0);
			if (lowestPoint.Weight == float.PositiveInfinity) break;
			
			polygonPoints.Add(lowestPoint);
			linkedPoints.Remove(lowestPoint, true);
			linkedPoints.ResetIndex();
			linkedPoints.MoveNext();
			linkedPoints.Sort(THWeightPoint.WeightPriority);
		}
		
		Vector2[] listPoints = new Vector2[polygonPoints.Count];
		
		for (int i = 0; i < listPoints.Length; ++i)
		{
			listPoints[i] = polygonPoints[i].Position;
		}
		
		return listPoints;
	}
}

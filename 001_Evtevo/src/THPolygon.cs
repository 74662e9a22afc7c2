/*
 * Keeps a closed outline with its holes and serves its points at an adjustable simplification
 * level. Construction drops collinear points into combined and ranks the rest into removablePoints
 * in the order they may be dropped. EdgePoints omits a share of that ranking set by Precision,
 * from none at 0 to all at 100. EdgePoints, Points and the reversed linked lists are built lazily;
 * SetDirty, called when Precision changes, clears them and passes the precision to each hole.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Stores polygon points made of islands (connected points, wich automatically create holes)
/// Polygon are used to generate a 2D mesh
/// </summary>
[System.Serializable]
public class THPolygon {

	//max precision is 100, it is only possible to decrease it
	public const int MaxPrecision = 100;
	
	[SerializeField, HideInInspector]
	Vector2[] combined;
	
	/// <summary>
	/// Ordered by removal; EdgePoints drops entries from the front.
	/// </summary>
	[SerializeField, HideInInspector]
	Vector2[] removablePoints;
	
	[SerializeField, HideInInspector]
	List<THPolygonHole> holes;
	
	[SerializeField, HideInInspector]
	bool isOpaqueAvailable;

	public THRect _aabb;

	List<Vector2> points;
	List<Vector2> edgePoints;
	
	THList<THPoint> linkedPointsReverse;
	THList<THEdge> linkedEdgesReverse;
	
	/// <summary>
	/// Starts at MaxPrecision, so a new polygon's EdgePoints omit every removable point.
	/// </summary>
	[HideInInspector, SerializeField]
	float precision = THPolygon.MaxPrecision;
	
	public THPolygon(Vector2[] edgePoints, List<Vector2[]> innerEdgePoints, bool isOpaqueAvailable) {
		this.isOpaqueAvailable = isOpaqueAvailable;
		this.combined = Combine(edgePoints);
		this.removablePoints = ComputePolygon(combined);
		if (innerEdgePoints != null && innerEdgePoints.Count > 0) {
			holes = new List<THPolygonHole>(innerEdgePoints.Count);
			foreach (Vector2[] innerEdgePoint in innerEdgePoints) {
				holes.Add(new THPolygonHole(innerEdgePoint, null, false));
			}
		}
		SetAABB();
	}
	
	/// <summary>
	/// Stores the points, ranking and holes as given; the bounding box is computed on the first
	/// AABB read.
	/// </summary>
	public THPolygon(Vector2[] combined, Vector2[] removablePoints = null, List<THPolygonHole> holes = null, bool isOpaqueAvailable = false) {
		this.combined = combined;
		this.removablePoints = removablePoints;
		this.holes = holes;
		this.isOpaqueAvailable = false;
	}

	public THRect AABB {
		get {
			if (_aabb == null) {
				SetAABB();
			}
			return _aabb;
		}
	}

	/// <summary>
	/// Measures over the fully simplified outline whatever the current precision, then restores
	/// that precision; with no edge points the bounds stay infinite, x1 at positive and x2 at
	/// negative infinity.
	/// </summary>
	public void SetAABB() {
		float currentPrecision = this.Precision;
		this.Precision = THPolygon.MaxPrecision;
		float x1 = float.PositiveInfinity;
		float x2 = float.NegativeInfinity;
		float y1 = float.PositiveInfinity;
		float y2 = float.NegativeInfinity;
		foreach (Vector2 point in this.EdgePoints) {
			x1 = Mathf.Min(x1, point.x);
			x2 = Mathf.Max(x2, point.x);
			y1 = Mathf.Min(y1, point.y);
			y2 = Mathf.Max(y2, point.y);
		}
		this.Precision = currentPrecision;
		this.SetDirty();
		this._aabb = new THRect(x1, x2, y1, y2);
	}
	
	public bool IsValid {
		get {
			return (combined != null && combined.Length >= 3);
		}
	}
	
	public float Precision {
		get {
			return precision;
		}
		set {
			float oldPrecision = precision;
			precision = value;
			// Clamped to 0..100; for example 120 becomes 100, and the caches clear only if that
			// differs from the old value.
			if (precision > THPolygon.MaxPrecision) {
				precision = THPolygon.MaxPrecision;
			}
			if (precision < 0f) {
				precision = 0f;
			}
			if (!Mathf.Approximately(oldPrecision, precision)) {
				SetDirty();
			}
		}
	}
	
	/// <summary>
	/// Returns only crusted points with Precision
	/// </summary>
	public Vector2[] EdgePoints {
		get {
			if (edgePoints == null) {
				edgePoints = new List<Vector2>(combined);
				if (removablePoints != null && removablePoints.Length > 0) {
					int toRemove;
					if (Precision == MaxPrecision) {
						toRemove = removablePoints.Length;
					} else if (Precision == 0) {
						toRemove = 0;
					} else {
						// 10 removable points at precision 25 drop ceil(2.5) = 3, the first three
						// in the ranking.
						toRemove = Mathf.CeilToInt(removablePoints.Length * (Precision / MaxPrecision));
					}
					for (int i = 0; i < toRemove; i++) {
						edgePoints.Remove(removablePoints[i]);
					}
				}
			}
			// Three or fewer remaining points yield an empty array; otherwise each call returns a
			// new copy.
			return edgePoints.Count > 3 ? edgePoints.ToArray() : new Vector2[0];
		}
	}
	
	/// <summary>
	/// linked list of edge points
	/// </summary>
	public THList<THPoint> LinkedPointsReverse {
		get {
			if (linkedPointsReverse == null) {
				linkedPointsReverse = new THList<THPoint>();
				// Built backwards, with each THPoint keeping its index in EdgePoints.
				for (int i = EdgePoints.Length - 1; i >= 0; i--) {
					linkedPointsReverse.Add(new THPoint(EdgePoints[i], i), true);
				}
			}
			return linkedPointsReverse;
		}
	}
	
	public THList<THEdge> LinkedEdgesReverse {
		get {
			if (linkedEdgesReverse == null) {
				linkedEdgesReverse = new THList<THEdge>();
				THPoint point;
				for (int i = 0; i < LinkedPointsReverse.Size; i++) {
					point = LinkedPointsReverse.Get(i);
					linkedEdgesReverse.Add(new THEdge(point, point.Next, -1), true);
				}
			}
			return linkedEdgesReverse;
		}
	}
	
	/// <summary>
	/// Returns all polygon points, included holes
	/// </summary>
	public Vector2[] Points {
		// Hole points follow the outline, so the first hole point has index EdgePoints.Length, as
		// CreateComplexMesh assumes when it maps hole triangles.
		get {
			if (points == null) {
				points = new List<Vector2>(EdgePoints);
				if (Holes != null) {
					foreach (THPolygonHole hole in Holes) {
						points.AddRange(hole.EdgePoints);
					}
				}
			}
			return points.ToArray();
		}
	}
	
	/// <summary>
	/// Compute the area of the sprite from connected points
	/// </summary>
	public float Area {
		get {
			float area = 0.0f;
			// Halves each THMath.Area2 value over a fan from point 0; three or fewer edge points
			// give 0.
			for (int i = 1; i < EdgePoints.Length - 1; i++)  {
				area += THMath.Area2(EdgePoints[0], EdgePoints[i], EdgePoints[i + 1]) * 0.5f;
			}
			return area;
		}
	}
	
	/// <summary>
	/// Return list of inner polygons
	/// </summary>
	public List<THPolygonHole> Holes {
		get {
			if (holes == null) {
				// A new empty list when there are no holes, so adding to it stores nothing.
				return new List<THPolygonHole>(0);
			}
			return holes;
		}
	}
	
	/// <summary>
	/// true is an opaque data is available (for opaque texture only)
	/// </summary>
	public bool IsOpaqueAvailable {
		get {
			return isOpaqueAvailable;
		}
	}
	
	public void SetDirty() {
		this.edgePoints = null;
		this.linkedPointsReverse = null;
		this.linkedEdgesReverse = null;
		this.points = null;
		foreach (THPolygonHole hole in this.Holes) {
			hole.Precision = this.Precision;
			hole.SetDirty();
		}
	}

	/// <summary>
	/// Removes all collinear points in the supplied list.
	/// </summary>
	private Vector2[] Combine(Vector2[] points) {
		List<Vector2> combined = new List<Vector2>();
		THList<THPoint> pointsList = new THList<THPoint>(THPoint.List(points));
		pointsList.ResetIndex();
		pointsList.MoveNext();
		THPoint start = pointsList.MoveNext();
		// tempPoint is the node before the current one and next the node after it; the loop ends
		// when start matches tempPoint's position under THPoint ==.
		THPoint tempPoint = pointsList.Current.Prev;
		THPoint next = pointsList.Current.Next;
		combined.Add(start.Position);
		do {
			// The point after start is kept only when it lies off the line from start to the point
			// beyond it; otherwise it is skipped.
			if (!THMath.IsCollinear(start.Position, next.Position, next.Next.Position)) {
				start = next;
				combined.Add(start.Position);
			}
			next = next.Next;
		} while(start != tempPoint);
		return combined.ToArray();
	}
	
	/// <summary>
	/// Computes the removable points of the supplied list, ordered by weight
	/// </summary>
	private Vector2[] ComputePolygon(Vector2[] points) {
		THList<THWeightPoint> linkedPoints = new THList<THWeightPoint>();
		List<THWeightPoint> returnPoints = new List<THWeightPoint>();
		
		for (int i = 0; i < points.Length; i++) {
			linkedPoints.Add(new THWeightPoint(points[i], i), true);
		}
		
		linkedPoints.ResetIndex();
		linkedPoints.MoveNext();
		linkedPoints.Sort(THWeightPoint.WeightPriority);
		
		// Takes whichever point WeightPriority sorts first, stopping at an infinite weight or a
		// single remaining point, and resorts after each removal.
		while (linkedPoints.Size > 1) {
			THWeightPoint currentPoint = linkedPoints.Get(0);
			if (currentPoint.Weight == float.PositiveInfinity) {
				break;
			}
			returnPoints.Add(currentPoint);
			linkedPoints.Remove(currentPoint, true);
			linkedPoints.ResetIndex();
			linkedPoints.MoveNext();
			linkedPoints.Sort(THWeightPoint.WeightPriority);
		}

		//convert point list to array
		Vector2[] removablePoints = new Vector2[returnPoints.Count];
		for (int i = 0 ; i < removablePoints.Length; i++) {
			removablePoints[i] = returnPoints[i].Position;
		}

		return removablePoints;
	}
}

/*
 * Wraps a 2D position as a node for THList, with Next and Prev links, an index into a source array
 * and a left flag. Its comparison operators give the sweep order: higher y first, then lower x
 * when y is equal. == and != match positions within Mathf.Approximately tolerance, while Equals
 * and GetHashCode stay by reference, so collections that use them treat two points at the same
 * spot as distinct.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class THPoint : ITHList<THPoint> {
	
	/// <summary>
	/// Point position.
	/// </summary>
	Vector2 position;
	
	/// <summary>
	/// Point type.
	/// </summary>
	bool isLeft;
	
	/// <summary>
	/// The next point on the sweep line.
	/// </summary>
	THPoint next;
	
	/// <summary>
	/// The previous point on the sweep line.
	/// </summary>
	THPoint prev;

	/// <summary>
	/// Point index
	/// </summary>
	int index;
	
	public THPoint(Vector2 position, int index = -1) {
		this.position = new Vector2(position.x, position.y);
		this.index = index;
	}
	
	public Vector2 Position {
		get { 
			return position;
		} 
		set { 
			position = value; 
		}
	}
	
	public bool IsLeft {
		get { 
			return isLeft;
		} 
		set { 
			isLeft = value; 
		}
	}
	
	public THPoint Next {
		get { 
			return next;
		}
		set { 
			next = value; 
		}
	}
	
	public THPoint Prev {
		get { 
			return prev;
		}
		set { 
			prev = value; 
		}
	}

	public int Index {
		get { 
			return index;
		} 
		set { 
			index = value; 
		}
	}
	
	public override int GetHashCode() {
		return base.GetHashCode();
	}
	
	public override bool Equals(object obj) {
		return base.Equals(obj);
	}
	
	/// <summary>
	/// Each point gets index -1 and no links.
	/// </summary>
	public static List<THPoint> List(Vector2[] points) {
		List<THPoint> list = new List<THPoint>(points.Length);
		foreach (Vector2 p in points) {
			list.Add(new THPoint(p, -1));
		}
		return list;
	}
	
	/// <summary>
	/// Point list sweep comparison.
	/// </summary>
	public static int PlaneSweepPriority(THPoint p1, THPoint p2) {
		// Never returns 0, because equal points compare as 1; for example (0,5) against (0,3)
		// gives -1 since it lies higher.
		return p1 > p2 ? -1 : 1;
	}

	/// <summary>
	/// Sweep comparison.
	/// </summary>
	public static Boolean operator >(THPoint a, THPoint b) {
		return a.Position.y > b.Position.y || (a.Position.y == b.Position.y && a.Position.x < b.Position.x);
	}

	public static Boolean operator <(THPoint a, THPoint b) {
		return a.Position.y < b.Position.y || (a.Position.y == b.Position.y && a.Position.x > b.Position.x);
	}

	/// <summary>
	/// Both operands are dereferenced, so neither may be null.
	/// </summary>
	public static Boolean operator ==(THPoint a, THPoint b) {
		return Mathf.Approximately(a.Position.x, b.Position.x) && Mathf.Approximately(a.Position.y, b.Position.y);
	}

	public static Boolean operator !=(THPoint a, THPoint b) {
		return !(a == b);
	}
}

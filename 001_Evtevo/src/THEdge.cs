/*
 * Polygon edge between two THPoints that also serves as a doubly linked list element and a tree
 * key. Value(p) gives the edge's x at height p, so edges can be kept ordered left to right in a
 * THBinaryTree along a horizontal sweep, and Compare orders those x values. Helper, IsDiagonal and
 * Index are plain stored fields.
 */
using System;
using System.Collections;
using UnityEngine;

public class THEdge : IComparer, ITHList<THEdge>, ITHKey
{
	private THPoint startPos;
	private THPoint endPos;
	private THPoint helper;
	private bool isDiagonal;
	private THEdge next;
	private THEdge prev;
	private int index;

	public THEdge(THPoint startPos, THPoint endPos, int index = -1)
	{
		this.startPos = startPos;
		this.endPos = endPos;
		helper = null;
		isDiagonal = false;
		next = null;
		prev = null;
		this.index = index;
	}

    public THPoint StartPos
    {
        get { return startPos; }
        set { startPos = value;  }
    }

    public THPoint EndPos
    {
        get { return endPos; }
        set { endPos = value; }
    }

    public THPoint Helper
    {
        get { return helper; }
        set { helper = value; }
    }

    public bool IsDiagonal
    {
        get { return isDiagonal; }
        set { isDiagonal = value; }
    }

    public THEdge Next
    {
        get { return next; }
        set { next = value; }
    }

    public THEdge Prev
    {
        get { return prev; }
        set { prev = value; }
    }

    public int Index
    {
        get { return index; }
		set { index = value; }
    }

	public object Value(object p)
	{
		// A horizontal edge has no single x at a height, so its smaller x is used and p is
		// ignored.
		if (Mathf.Approximately(startPos.Position.y, endPos.Position.y))
		{
			return startPos.Position.x < endPos.Position.x ? startPos.Position.x : endPos.Position.x;
		}

		float newY = (float)p;
		float xt = startPos.Position.x;
		float yt = startPos.Position.y;
		float xb = endPos.Position.x;
		float yb = endPos.Position.y;
		// Linear interpolation along the edge. For example, start (0,0) and end (4,8) at p = 2
		// give (2-0)*(4-0)/(8-0)+0 = 1.
		return ((((newY - yt) * (xb - xt)) / (yb - yt)) + xt);

	}

	public int Compare(object a, object b)
	{
		float valueA = (float)a;
		float valueB = (float)b;
		if (valueA < valueB)
		{
			return -1;
		}
		else if (valueA > valueB)
		{
			return 1;
		}
		else if (Mathf.Approximately(valueA, valueB))
		{
			return 0;
		}
		return -1;
	}
}

using System;
using UnityEngine;

/// <summary>
/// Rectangle class.
/// </summary>
[Serializable]
public class THRect
{
	public Vector2 center;
	public float height;
	public float width;
#region Public Fields
	public float x1;
	public float x2;
	public float y1;
	public float y2;
#endregion

	/// <summary>
	/// Creates a new instance of the <see cref="THRect"/> class.
	/// </summary>
	public THRect(float x1, float x2, float y1, float y2)
	{
		this.x1 = x1;
		this.x2 = x2;
		this.y1 = y1;
		this.y2 = y2;

		UpdateValues();	
	}

	/// <summary>
	/// Converts this rectangle to a Rect with the y axis flipped by the given height.
	/// </summary>
	/// <param name="editorHeight">Height used to flip the y axis.</param>
	/// <returns>Editor rect.</returns>
	public UnityEngine.Rect ToEditorRect(float editorHeight)
	{
		// Flips from y-up to y-down space: the top edge y2 becomes the rect's y.
		return new UnityEngine.Rect(x1, editorHeight - y2, width, height);
	}

	/// <summary>
	/// ToEditorRect
	/// </summary>
	/// <returns>Editor rect.</returns>
	public UnityEngine.Rect ToEditorRect()
	{
		return new UnityEngine.Rect(x1, y1, width, height);
	}
		
	/// <summary>
	/// Determines if the specified point is within or on edge of square.
	/// </summary>
	/// <returns><c>true</c> if the point is within or on the edge; otherwise <c>false</c>.</returns>
	/// <param name="point">Point to compare.</param>
	public bool IsPointWithinOrOnRect(Vector2 point, float offset = 0)
	{
		return point.x >= x1 + offset && point.x <= x2 - offset
			&& point.y >= y1 + offset && point.y <= y2 - offset;
	}
	
	/// <summary>
	/// Checks only the four corners of rect.
	/// </summary>
	public bool IsRectCompletelyWithin(THRect rect)
	{
		return IsPointWithinOrOnRect(new Vector2(rect.x1, rect.y1))
		&& IsPointWithinOrOnRect(new Vector2(rect.x1, rect.y2))
		&& IsPointWithinOrOnRect(new Vector2(rect.x2, rect.y1))
		&& IsPointWithinOrOnRect(new Vector2(rect.x2, rect.y2));
	}
	
	public bool IsRectCompletelyOutside(THRect rect)
	{
		return
		rect.x2 < x1
		|| rect.x1 > x2
		|| rect.y2 < y1
		|| rect.y1 > y2;
	}
	
	public void Translate(Vector2 deltaPosition, THRect restrictArea = null)
	{
		x1 += deltaPosition.x;
		x2 += deltaPosition.x;
		y1 += deltaPosition.y;
		y2 += deltaPosition.y;
		if (restrictArea != null)
		{
			if (!restrictArea.IsPointWithinOrOnRect(new Vector2(x1, y1)))
			{
				if (x1 < restrictArea.x1)
				{
					x1 = restrictArea.x1;
					x2 = x1 + width;
				}
				if (y1 < restrictArea.y1)
				{
					y1 = restrictArea.y1;
					y2 = y1 + height;
				}
			}
			if (!restrictArea.IsPointWithinOrOnRect(new Vector2(x2, y1)))
			{
				if (x2 > restrictArea.x2)
				{
					x2 = restrictArea.x2;
					x1 = x2 - width;
				}
				if (y1 < restrictArea.y1)
				{
					y1 = restrictArea.y1;
					y2 = y1 + height;
				}
			}
			if (!restrictArea.IsPointWithinOrOnRect(new Vector2(x1, y2)))
			{
				if (x1 < restrictArea.x1)
				{
					x1 = restrictArea.x1;
					x2 = x1 + width;
				}
				if (y2 > restrictArea.y2)
				{
					y2 = restrictArea.y2;
					y1 = y2 - height;
				}
			}
			if (!restrictArea.IsPointWithinOrOnRect(new Vector2(x2, y2)))
			{
				if (x2 > restrictArea.x2)
				{
					x2 = restrictArea.x2;
					x1 = x2 - width;
				}
				if (y2 > restrictArea.y2)
				{
					y2 = restrictArea.y2;
					y1 = y2 - height;
				}
			}
		}
		UpdateValues();
	}
	
	#region Private Functions

	/// <summary>
	/// Updates the values.
	/// </summary>
	private void UpdateValues()
	{
		width = x2 - x1;
		height = y2 - y1;
		// center holds the half size measured from x1, y1, not a position in the rect's own space.
		center = new Vector2(width / 2, height / 2);
	}
	#endregion
}

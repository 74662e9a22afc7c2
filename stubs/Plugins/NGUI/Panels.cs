// Stand-in for NGUI (third-party Unity asset): panels, the root, anchors, tables and draggable panels (layout computed, nothing drawn).
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UIPanel : MonoBehaviour
{
	[SerializeField] float _alpha = 1f;
	[SerializeField] Vector4 _clipRange;
	Transform _trans;

	public float alpha
	{
		get { return _alpha; }
		set { _alpha = Mathf.Clamp01(value); }
	}

	/// <summary>Clipping rectangle: x, y centre and z, w size, in the panel's space (zero size: no clipping).</summary>
	public Vector4 clipRange
	{
		get { return _clipRange; }
		set { _clipRange = value; }
	}

	public Transform cachedTransform
	{
		get { return _trans != null ? _trans : (_trans = transform); }
	}
}

public class UIRoot : MonoBehaviour
{
	static readonly List<UIRoot> Roots = new List<UIRoot>();

	void Awake()
	{
		Roots.Add(this);
	}

	void OnDestroy()
	{
		Roots.Remove(this);
	}

	/// <summary>Sends the message to every object under every root.</summary>
	public static void Broadcast(string funcName)
	{
		Broadcast(funcName, null);
	}

	public static void Broadcast(string funcName, object param)
	{
		foreach (UIRoot root in Roots.ToArray())
		{
			if (root != null)
			{
				root.BroadcastMessage(funcName, param, SendMessageOptions.DontRequireReceiver);
			}
		}
	}
}

/// <summary>Keeps its object on a side of a widget, a clipped panel or the camera's screen.</summary>
public class UIAnchor : MonoBehaviour
{
	public enum Side
	{
		BottomLeft,
		Left,
		TopLeft,
		Top,
		TopRight,
		Right,
		BottomRight,
		Bottom,
		Center
	}

	public Camera uiCamera;
	public UIWidget widgetContainer;
	public UIPanel panelContainer;
	public Side side = Side.Center;
	public Vector2 relativeOffset = Vector2.zero;

	void Update()
	{
		Rect rect;
		Transform space = null;
		bool useCamera = false;
		if (panelContainer != null && panelContainer.clipRange.z > 0f)
		{
			Vector4 cr = panelContainer.clipRange;
			rect = new Rect(cr.x - cr.z * 0.5f, cr.y - cr.w * 0.5f, cr.z, cr.w);
			space = panelContainer.cachedTransform;
		}
		else if (widgetContainer != null)
		{
			Transform t = widgetContainer.cachedTransform;
			Rect r = widgetContainer.LocalRect;
			Vector3 ls = t.localScale, lp = t.localPosition;
			rect = new Rect(lp.x + r.x * ls.x, lp.y + r.y * ls.y, r.width * ls.x, r.height * ls.y);
			space = t.parent;
		}
		else if (uiCamera != null)
		{
			rect = uiCamera.pixelRect;
			useCamera = true;
		}
		else
		{
			return;
		}
		Vector3 v = new Vector3(rect.center.x, rect.center.y, 0f);
		if (side == Side.BottomLeft || side == Side.Left || side == Side.TopLeft)
		{
			v.x = rect.xMin;
		}
		else if (side == Side.TopRight || side == Side.Right || side == Side.BottomRight)
		{
			v.x = rect.xMax;
		}
		if (side == Side.TopLeft || side == Side.Top || side == Side.TopRight)
		{
			v.y = rect.yMax;
		}
		else if (side == Side.BottomLeft || side == Side.Bottom || side == Side.BottomRight)
		{
			v.y = rect.yMin;
		}
		v.x += relativeOffset.x * rect.width;
		v.y += relativeOffset.y * rect.height;
		if (useCamera)
		{
			v.z = uiCamera.WorldToScreenPoint(transform.position).z;
			v = uiCamera.ScreenToWorldPoint(v);
		}
		else
		{
			v.x = Mathf.Round(v.x);
			v.y = Mathf.Round(v.y);
			if (space != null)
			{
				v = space.TransformPoint(v);
			}
			v.z = transform.position.z;
		}
		if (transform.position != v)
		{
			transform.position = v;
		}
	}
}

/// <summary>Lays its children out in rows and columns by the size of their widgets.</summary>
public class UITable : MonoBehaviour
{
	public enum Direction
	{
		Down,
		Up
	}

	public int columns;
	public Direction direction = Direction.Down;
	public Vector2 padding = Vector2.zero;
	public bool sorted;
	public bool hideInactive = true;
	public bool repositionNow;
	bool _started;

	void Start()
	{
		_started = true;
		Reposition();
	}

	void LateUpdate()
	{
		if (repositionNow)
		{
			repositionNow = false;
			Reposition();
		}
	}

	public void Reposition()
	{
		if (!_started)
		{
			repositionNow = true;
			return;
		}
		List<Transform> children = transform.Cast<Transform>().Where(t => !hideInactive || t.gameObject.activeInHierarchy).ToList();
		if (sorted)
		{
			children.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
		}
		int rows = columns > 0 ? children.Count / columns + 1 : 1;
		int cols = columns > 0 ? columns : children.Count;
		Bounds[,] bounds = new Bounds[rows, cols];
		Bounds[] boundsCols = new Bounds[cols];
		Bounds[] boundsRows = new Bounds[rows];
		int x = 0, y = 0;
		foreach (Transform t in children)
		{
			Bounds b = NGUITools.RelativeWidgetBounds(t);
			b.SetMinMax(Vector3.Scale(b.min, t.localScale), Vector3.Scale(b.max, t.localScale));
			bounds[y, x] = b;
			boundsCols[x].Encapsulate(b);
			boundsRows[y].Encapsulate(b);
			if (++x >= columns && columns > 0)
			{
				x = 0;
				++y;
			}
		}
		x = y = 0;
		float xOffset = 0f, yOffset = 0f;
		foreach (Transform t in children)
		{
			Bounds b = bounds[y, x], bc = boundsCols[x], br = boundsRows[y];
			Vector3 pos = t.localPosition;
			pos.x = xOffset + b.extents.x - b.center.x + b.min.x - bc.min.x + padding.x;
			float rowFit = (b.max.y - b.min.y - br.max.y + br.min.y) * 0.5f - padding.y;
			pos.y = direction == Direction.Down ? -yOffset - b.extents.y - b.center.y + rowFit : yOffset + b.extents.y - b.center.y + rowFit;
			xOffset += bc.max.x - bc.min.x + padding.x * 2f;
			t.localPosition = pos;
			if (++x >= columns && columns > 0)
			{
				x = 0;
				++y;
				xOffset = 0f;
				yOffset += br.size.y + padding.y * 2f;
			}
		}
	}
}

/// <summary>A clipped panel that the player can drag; here it keeps its drag state for the centring helpers.</summary>
[RequireComponent(typeof(UIPanel))]
public class UIDraggablePanel : MonoBehaviour
{
	/// <summary>Axes the panel moves on (0: locked).</summary>
	public Vector3 scale = new Vector3(1f, 0f, 0f);
	public Vector3 currentMomentum = Vector3.zero;
	UIPanel _panel;

	public UIPanel panel
	{
		get { return _panel != null ? _panel : (_panel = GetComponent<UIPanel>()); }
	}
}

/// <summary>Centres the draggable panel on a child; the game only names the type (RecenterOnKeyboardSelectedChanged does its own centring).</summary>
public class UICenterOnChild : MonoBehaviour
{
}

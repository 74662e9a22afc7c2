// Stand-in for NGUI (third-party Unity asset): widgets, labels, fonts, sprites and textures (state kept, nothing drawn).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;

public abstract class UIWidget : MonoBehaviour
{
	public enum Pivot
	{
		TopLeft,
		Top,
		TopRight,
		Left,
		Center,
		Right,
		BottomLeft,
		Bottom,
		BottomRight
	}

	[SerializeField] Color _color = Color.white;
	[SerializeField] Pivot _pivot = Pivot.Center;
	Transform _trans;

	public Color color
	{
		get { return _color; }
		set { _color = value; }
	}

	public float alpha
	{
		get { return _color.a; }
		set { _color.a = value; }
	}

	public Pivot pivot
	{
		get { return _pivot; }
		set { _pivot = value; }
	}

	public Transform cachedTransform
	{
		get { return _trans != null ? _trans : (_trans = transform); }
	}

	/// <summary>Size in the widget's own units, scaled to pixels by its transform.</summary>
	public virtual Vector2 relativeSize
	{
		get { return Vector2.one; }
	}

	/// <summary>The widget's rectangle in its transform's local space (before its scale), placed by the pivot.</summary>
	internal Rect LocalRect
	{
		get
		{
			Vector2 size = relativeSize;
			int p = (int)_pivot;
			return new Rect(-(p % 3) * 0.5f * size.x, (p / 3) * 0.5f * size.y - size.y, size.x, size.y);
		}
	}
}

namespace Ngui
{
	public class UILabel : UIWidget
	{
		[SerializeField] UIFont _font;
		[SerializeField] string _text = string.Empty;
		[SerializeField] int _lineWidth;
		[SerializeField] int _maxLineCount;

		/// <summary>Raised when the text changes.</summary>
		public event Action TextChanged;

		public string text
		{
			get { return _text; }
			set
			{
				if (value != null && _text != value)
				{
					_text = value;
					TextChanged?.Invoke();
				}
			}
		}

		public UIFont font
		{
			get { return _font; }
			set { _font = value; }
		}

		public int lineWidth
		{
			get { return _lineWidth; }
			set { _lineWidth = value; }
		}

		public int maxLineCount
		{
			get { return _maxLineCount; }
			set { _maxLineCount = value; }
		}

		/// <summary>The text as shown: wrapped to lineWidth (pixels) and cut to maxLineCount lines.</summary>
		public string processedText
		{
			get
			{
				float scale = cachedTransform.localScale.x;
				return UIFont.Wrap(_text, scale != 0f ? _lineWidth / scale : 0f, _maxLineCount, true);
			}
		}

		/// <summary>Printed size in units of the font size (one line is 1 high).</summary>
		public override Vector2 relativeSize
		{
			get
			{
				string shown = processedText;
				if (string.IsNullOrEmpty(shown))
				{
					return Vector2.one;
				}
				Vector2 size = UIFont.PrintedSize(shown, true);
				return new Vector2(Mathf.Max(size.x, 1f), Mathf.Max(size.y, 1f));
			}
		}
	}
}

/// <summary>A bitmap font; nothing is drawn, text is measured with an even advance of half the font size per character.</summary>
public class UIFont : MonoBehaviour
{
	const float Advance = 0.5f;
	static readonly Regex Tags = new Regex(@"\[([0-9a-fA-F]{6}|-)\]");

	[SerializeField] UIFont _replacement;

	public UIFont replacement
	{
		get { return _replacement; }
		set { _replacement = value != this ? value : null; }
	}

	/// <summary>Word wrap to maxWidth (in font-size units), at most maxLineCount lines; with encoding, [RRGGBB] and [-] tags take no width.</summary>
	public string WrapText(string text, float maxWidth, int maxLineCount, bool encoding)
	{
		return Wrap(text, maxWidth, maxLineCount, encoding);
	}

	static float Width(string line, bool encoding)
	{
		return (encoding ? Tags.Replace(line, string.Empty) : line).Length * Advance;
	}

	internal static Vector2 PrintedSize(string text, bool encoding)
	{
		string[] lines = (text ?? string.Empty).Split('\n');
		return new Vector2(lines.Max(l => Width(l, encoding)), lines.Length);
	}

	/// <summary>Word wrap at spaces to maxWidth (font-size units, 0: no wrapping), at most maxLineCount lines (0: any).</summary>
	internal static string Wrap(string text, float maxWidth, int maxLineCount, bool encoding)
	{
		if (string.IsNullOrEmpty(text))
		{
			return text;
		}
		List<string> lines = new List<string>();
		foreach (string paragraph in text.Split('\n'))
		{
			if (maxWidth <= 0f)
			{
				lines.Add(paragraph);
				continue;
			}
			StringBuilder line = new StringBuilder();
			foreach (string word in paragraph.Split(' '))
			{
				if (line.Length > 0 && Width(line + " " + word, encoding) > maxWidth)
				{
					lines.Add(line.ToString());
					line.Clear();
				}
				else if (line.Length > 0)
				{
					line.Append(' ');
				}
				line.Append(word);
			}
			lines.Add(line.ToString());
		}
		if (maxLineCount > 0 && lines.Count > maxLineCount)
		{
			lines.RemoveRange(maxLineCount, lines.Count - maxLineCount);
		}
		return string.Join("\n", lines);
	}
}

/// <summary>A sprite atlas; the game only names the type (nothing is drawn).</summary>
public class UIAtlas : MonoBehaviour
{
}

public class UISprite : UIWidget
{
	[SerializeField] string _spriteName;

	public string spriteName
	{
		get { return _spriteName; }
		set { _spriteName = value; }
	}
}

public class UIFilledSprite : UISprite
{
	[SerializeField] float _fillAmount = 1f;

	public float fillAmount
	{
		get { return _fillAmount; }
		set { _fillAmount = Mathf.Clamp01(value); }
	}
}

public class UITexture : UIWidget
{
	public Texture mainTexture { get; set; }
}

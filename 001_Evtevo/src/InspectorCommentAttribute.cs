/*
 * Property attribute that carries a note, a tint and a hide-field flag for a field's inspector
 * display, as placed on HideCrabManagers' hide-beats field.
 */
using UnityEngine;

public class InspectorCommentAttribute : PropertyAttribute
{
    private string _comment;
    private Color _color;
    private bool _hideField;
    public InspectorCommentAttribute(string comment, float r = 0.8f, float g = 0.8f, float b = 0.8f, bool hideField = false)
    {
        _hideField = hideField;
        _comment = comment;
        // Each colour channel defaults to 0.8, a light grey.
        _color = new Color(r, g, b);
    }
    
    public string Comment { get { return _comment; } }
    public Color Color { get { return _color; } }
    public bool HideField { get { return _hideField; } }

}

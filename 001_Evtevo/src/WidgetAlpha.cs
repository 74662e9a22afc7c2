using UnityEngine;

// This script makes alpha animateable by simply driving widget's alpha value.

[ExecuteInEditMode]
public class WidgetAlpha : MonoBehaviour
{
    public UIWidget widget;
    public float alpha = 1f;

    // Update alpha on every update
    void Update()
    {
        // Runs in edit mode too, so animated alpha shows in the editor; widget must be assigned.
        widget.alpha = alpha;
    }
}

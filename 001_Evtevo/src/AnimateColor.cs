/*
 * Pushes _color to the renderer's material every frame, in edit mode too.
 */
using UnityEngine;

[ExecuteInEditMode]
public class AnimateColor : MonoBehaviour {

    [SerializeField]
    private Color _color;

    private void Update()
    {
        renderer.material.color = _color;
    }
}

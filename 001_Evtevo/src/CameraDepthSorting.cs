using UnityEngine;

/// <summary>
/// Sets the sort mode for the camera it's on.
/// </summary>
[ExecuteInEditMode]
public class CameraDepthSorting : MonoBehaviour
{
    [SerializeField]
    private TransparencySortMode _sortMode = TransparencySortMode.Orthographic;

    /// <summary>
    /// Applied once on enable; changing _sortMode at runtime has no effect until the component is
    /// re-enabled.
    /// </summary>
    public void OnEnable()
    {
        if (camera == null)
            return;

        camera.transparencySortMode = _sortMode;
    }
}

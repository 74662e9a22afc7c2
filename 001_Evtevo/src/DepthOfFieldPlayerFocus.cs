/*
 * Points the camera's depth-of-field effect at the object tagged Player. It uses whichever of the
 * two effect components is on the camera, or both. Because of the attribute, this also runs when
 * enabled in the editor.
 */
using UnityEngine;

/// <summary>
/// Sets the camera focus object on the depth of field at runtime
/// </summary>
[ExecuteInEditMode]
public class DepthOfFieldPlayerFocus : MonoBehaviour 
{
    private GameObject _playerObject;
    private DepthOfFieldScatter _dofs;
    private DepthOfField34 _dof34;

    public Transform FocusObject
    {
        get
        {
            // Searches the scene by tag on every read and returns null when nothing is tagged.
            var beatbuddy = GameObject.FindGameObjectWithTag("Beatbuddy");
            if (beatbuddy == null)
                return null;

            return beatbuddy.transform;
        }
    }

    private void OnEnable()
    {
        if (camera == null)
            return;

        _playerObject = GameObject.FindGameObjectWithTag("Player");
        _dofs = camera.GetComponent<DepthOfFieldScatter>();
        _dof34 = camera.GetComponent<DepthOfField34>();

        // Stops when the camera has neither effect or no Player-tagged object exists. The focus is
        // then left unchanged.
        if ((_dofs == null && _dof34 == null) || _playerObject == null)
            return;

        SetCurPlayerAsDepthOfFieldFocus();
    }

    private void SetCurPlayerAsDepthOfFieldFocus()
    {
        if (_dofs != null)
        {
            _dofs.focalTransform = _playerObject.transform;
        }

        if (_dof34 != null)
        {
            _dof34.objectFocus = _playerObject.transform;
        }
    }
}

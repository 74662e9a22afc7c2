/*
 * Every LateUpdate, in edit mode as well, places _target at the middle of one edge of the camera's
 * ground footprint, at a chosen height plus an offset. It then rotates that point around the
 * camera by the camera's yaw. The footprint assumes a camera looking straight down from a height
 * of camPos.y. When this object is not under the main camera, it is also rotated by that yaw, on
 * top of the rotation recorded in Awake.
 */
using Evtevo.Extensions;
using UnityEngine;

[ExecuteInEditMode]
public class SetPositionToCameraEdge : MonoBehaviour
{
    [SerializeField]
    private Camera _camera;

    [SerializeField]
    private Edge _edge;

    [SerializeField]
    private float _yPosition;

    [SerializeField]
    private Vector3 _offset;

    [SerializeField]
    private Transform _target;

    public enum Edge
    {
        Left,
        Top,
        Right,
        Bottom
    }

    private bool _inCamera;

    private Quaternion _myRotation;
    
    private void Awake()
    {
        // Records whether the nearest parent camera is the main camera. It also keeps the starting
        // rotation as the base for the yaw applied later.
        _inCamera = gameObject.FindInParents<Camera>() == Camera.main;

        
        _myRotation = transform.rotation;
    }
    
    private void LateUpdate()
    {

        if ( _camera == null )
        {

            // When no camera is assigned, Camera.main is adopted and the parent check is redone.
            _camera = Camera.main;

            _inCamera = gameObject.FindInParents<Camera>() == Camera.main;

        }


        Vector3 camPos = _camera.transform.position;

        // Example: camera at y 20 with a 60 degree field of view gives tan(30°) ≈ 0.577 and height
        // ≈ 23.1. At aspect 16/9, width ≈ 41.1, so Left lies about 20.5 units left of the camera.
        float height = 2f * camPos.y * Mathf.Tan(_camera.fieldOfView * 0.5f * Mathf.Deg2Rad);
        float width = height * _camera.aspect;

        Vector3 worldPos = new Vector3();

        switch (_edge)
        {
            case Edge.Left:
                worldPos = new Vector3(camPos.x - width / 2f, _yPosition, camPos.z);
                break;
            case Edge.Top:
                worldPos = new Vector3(camPos.x, _yPosition, camPos.z + height / 2f);
                break;
            case Edge.Right:
                worldPos = new Vector3(camPos.x + width / 2f, _yPosition, camPos.z);
                break;
            case Edge.Bottom:
                worldPos = new Vector3(camPos.x, _yPosition, camPos.z - height / 2f);
                break;
        }

        worldPos += _offset;

        // Only the camera's yaw is used; its pitch and roll do not affect placement.
        Quaternion rot = Quaternion.Euler(0f, _camera.transform.eulerAngles.y, 0f);

        worldPos = RotateAroundPoint(worldPos, camPos, rot);

        if ( !_inCamera && (rot != transform.rotation))
        {
            transform.rotation = _myRotation * rot;
        }

        // Position is assigned only when the computed point differs from the current one.
        if ( worldPos != _target.transform.position )
        {
            _target.transform.position = worldPos;
        }
    }

    /// <summary>
    /// Moves the point into pivot-relative space, rotates it, then shifts it back.
    /// </summary>
    private Vector3 RotateAroundPoint(Vector3 point, Vector3 pivot, Quaternion angle)
    {
        return angle * (point - pivot) + pivot;
    }
}

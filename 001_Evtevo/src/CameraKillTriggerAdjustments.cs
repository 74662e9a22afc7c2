/*
 * Places this object on its local z axis and tilts four trigger objects so they line up with the
 * edges of the main camera's view. Top and bottom are tilted by half the vertical field of view,
 * and left and right are turned by half the horizontal one. EnableTrigger switches each side on or
 * off.
 */
using UnityEngine;

public class CameraKillTriggerAdjustments : Singleton<CameraKillTriggerAdjustments>
{

    [SerializeField]
    private GameObject _topTrigger;

    [SerializeField]
    private GameObject _bottomTrigger;

    [SerializeField]
    private GameObject _leftTrigger;

    [SerializeField]
    private GameObject _rightTrigger;

    [SerializeField]
    private float _offset;

    // Use this for initialization
    void Start()
    {
        transform.localPosition = new Vector3(0f, 0f, -_offset);

        float h = Camera.main.fieldOfView;
        // Horizontal FOV is 2·atan(tan(vFOV/2)·aspect): with 60° and 16:9, tan 30° ≈ 0.577, times
        // 1.778 ≈ 1.026, atan ≈ 45.7°, so w ≈ 91.5°.
        float w = 2f * Mathf.Rad2Deg * Mathf.Atan(Mathf.Tan(Mathf.Deg2Rad * h / 2) * Camera.main.aspect);




        _topTrigger.transform.localRotation = Quaternion.Euler(-h / 2f, 0f, 90f);
        _bottomTrigger.transform.localRotation = Quaternion.Euler(h / 2f, 0f, 90f);
        _leftTrigger.transform.localRotation = Quaternion.Euler(0f, -w / 2f, 0f);
        _rightTrigger.transform.localRotation = Quaternion.Euler(0f, w / 2f, 0f);
    }

    public void SetOffset(float newOffset)
    {
        // SetOffset(5) puts the object at z = -5, the same result Start gives for an _offset of 5.
        _offset = -newOffset;

        transform.localPosition = new Vector3(0f, 0f, _offset);
    }

    public void EnableTrigger(bool top, bool bottom, bool left, bool right)
    {
        _topTrigger.SetActive(top);
        _bottomTrigger.SetActive(bottom);
        _leftTrigger.SetActive(left);
        _rightTrigger.SetActive(right);
    }
}

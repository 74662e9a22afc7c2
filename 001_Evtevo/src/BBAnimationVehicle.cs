/*
 * Moves, rotates and mirrors the player's visual model, a sprite camera and an animation plane so
 * they follow the player. Start detaches all three from their parents and offsets the model so the
 * pivot body part lines up with this transform. MoveToPosition then moves them together each time
 * it is called. Orientation values are read from and written to the PlayerPollingStation
 * singleton, where AlignRight and AlignLeft record which side the model faces. The group is shown
 * only while the player state is Beatbuddy.
 */
using System;
using UnityEngine;
using Debug = System.Diagnostics.Debug;

public class BBAnimationVehicle : Singleton<BBAnimationVehicle>
{
    [SerializeField] private Transform _model;
    [SerializeField] private Transform _pivotBodyPart;
    [SerializeField] private Transform _animationPlane;
    [SerializeField] private Camera _spriteCam;

    private Vector3 _deltaAnimationPivot;
    private bool _adjustAlignmentEnabled;
    private float _horizontalAlignment;
    private bool _hide;

    public bool AdjustAlignmentEnabled
    {
        get { return _adjustAlignmentEnabled; }
        set { _adjustAlignmentEnabled = value; }
    }

    public bool Hide
    {
        get { return _hide; }
        set { _hide = value; }
    }

    public Transform AnimationPlane
    {
        get { return _animationPlane; }
    }

    private void Start()
    {
        transform.parent = null;
        // Shifts the model by the offset between this transform and the pivot part, so the pivot
        // part ends up at this transform's position.
        _model.localPosition = _model.InverseTransformPoint(_model.position + (transform.position - _pivotBodyPart.position));
        PlayerInteractions.Instance.PlayerSwitched += InstanceOnPlayerSwitched;
        _spriteCam.transform.position = new Vector3(_pivotBodyPart.position.x, _spriteCam.transform.position.y, _pivotBodyPart.position.z);
        _spriteCam.transform.parent = null;
        _spriteCam.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        AnimationPlane.parent = null;
        // Clears any mirroring on the plane by keeping only the magnitude of its x scale.
        AnimationPlane.transform.localScale = new Vector3(Math.Abs(AnimationPlane.transform.localScale.x), AnimationPlane.transform.localScale.y, AnimationPlane.transform.localScale.z);
        // Update does its work only while this flag is false. Starting it as true makes Update
        // return at once until something clears the flag.
        _adjustAlignmentEnabled = true;
        _horizontalAlignment = 90;
    }

    private void Update()
    {
        if (_adjustAlignmentEnabled)
            return;
        var direction = Singleton<PlayerPollingStation>.Instance.Input.Get(BBInputPollingTypeVector3.DirectionVector, this);
        var alignTypeRight = Singleton<PlayerPollingStation>.Instance.PlayerValues.Get(PlayerValuesPollingTypeBool.AnimationAlignmentRight, this);
        // When aligned right, input with negative x enables the adjustment. For example, (-1,0,0)
        // gives Atan2 of -90. When aligned left, any positive angle enables it, including 180 for
        // straight -z. A zero direction gives 0 and changes nothing.
        if (alignTypeRight)
        {
            if (Mathf.Atan2(direction.x, direction.z) * Mathf.Rad2Deg < 0)
                _adjustAlignmentEnabled = true;
        }
        else if (Mathf.Atan2(direction.x, direction.z) * Mathf.Rad2Deg > 0)
            _adjustAlignmentEnabled = true;
        AdjustAligmentImproved();
    }

    private void InstanceOnPlayerSwitched()
    {
        var active = PlayerInteractions.Instance.State == PlayerState.Beatbuddy;
        gameObject.SetActive(active);
        _spriteCam.gameObject.SetActive(active);
        AnimationPlane.gameObject.SetActive(active);
    }

    public void RotateImproved(float newRotation)
    {
        // C# remainder keeps the sign, so -450 becomes -90, which Quaternion.Euler accepts.
        newRotation %= 360;

        // The model lies tilted by _horizontalAlignment about x. This is 90 from Start unless
        // AlignHorizontal changed it, and the yaw goes on y.
        var newRotationTilted = Quaternion.Euler(_horizontalAlignment, newRotation, 0);
        var pivot = (_pivotBodyPart.position - transform.position);
        transform.position += pivot;

        transform.rotation = newRotationTilted;
        transform.position -= pivot;
    }

    public void RotateImproved(Vector3 direction)
    {
        if (direction == Vector3.zero) return;
        // Atan2(z, x) measures from +x toward +z and is negated for the yaw. For example, (0,0,1)
        // gives 90, so the yaw is -90. A zero direction returns early and keeps the last rotation.
        float atan2 = Mathf.Atan2(direction.z, direction.x) * Mathf.Rad2Deg;

        var newRotationTilted = Quaternion.Euler(new Vector3(_horizontalAlignment, -atan2, 0));
        var pivot = (_pivotBodyPart.position - transform.position);
        transform.position += pivot;

        transform.rotation = newRotationTilted;
        transform.position -= pivot;
    }

    public void MoveToPosition(Vector3 newPosition)
    {
        // While hidden, the group is sent to y 1000 and x and z still follow.
        if (_hide)
            newPosition.y = 1000f;

        AnimationPlane.position = newPosition;
        transform.position = newPosition;
        // The sprite camera keeps its own height and follows only in x and z.
        _spriteCam.transform.position = new Vector3(newPosition.x, _spriteCam.transform.position.y, newPosition.z);
        // Casting to MonoBehaviour makes the comparison use Unity's null check, so a destroyed
        // pickup is skipped. The pickup is updated after the group has moved.
        if (Singleton<PlayerPollingStation>.Instance.PlayerValues.Get(PlayerValuesPollingTypeBool.CarryingPickup, this)
            && Singleton<PlayerPollingStation>.Instance.CarriedPickup as MonoBehaviour != null)
            Singleton<PlayerPollingStation>.Instance.CarriedPickup.MoveUpdate();
    }

    public void AdjustAligmentImproved(float addingAngle = 90)
    {
        var curAngle = Singleton<PlayerPollingStation>.Instance.PlayerValues.Get(PlayerValuesPollingTypeFloat.PhysicsOrientationAngle, this);
        // For example, an orientation of 100 becomes 190, which lies between 180.5 and 360 and
        // flips a right-aligned model to the left. Results from 0 to 0.5 and from 180 to 180.5
        // cause no flip.
        curAngle += 90;
        curAngle %= 360;
        var alignTypeRight = Singleton<PlayerPollingStation>.Instance.PlayerValues.Get(PlayerValuesPollingTypeBool.AnimationAlignmentRight, this);
        if (alignTypeRight)
        {
            if (_adjustAlignmentEnabled && curAngle > 180.5 && curAngle < 360) 
                AlignLeft();
        }
        else if (_adjustAlignmentEnabled && curAngle > 0.5 && curAngle < 180) 
            AlignRight();
    }

    public void AlignRight()
    {
        transform.localRotation = Quaternion.Euler(90, 0, 0);
        // Negative x scale mirrors the model. The side is stored in the polling station, where
        // Update and AdjustAligmentImproved read it.
        transform.localScale = new Vector3(-1, 1, 1);
        Singleton<PlayerPollingStation>.Instance.PlayerValues.Set(PlayerValuesPollingTypeBool.AnimationAlignmentRight, true, this);
    }

    public void AlignLeft()
    {
        transform.localRotation = Quaternion.Euler(90, 0, 0);
        transform.localScale = new Vector3(1, 1, 1);
        Singleton<PlayerPollingStation>.Instance.PlayerValues.Set(PlayerValuesPollingTypeBool.AnimationAlignmentRight, false, this);
    }

    public void AlignHorizontal(float angle)
    {
        // The tilt is kept for later RotateImproved calls, while the yaw is reset to 0 here.
        _horizontalAlignment = angle;
        transform.localRotation = Quaternion.Euler(_horizontalAlignment, 0, 0);
    }
}

/*
 * Drives the camera while the player is attached to this wall's DragRotatable. On every attached
 * frame it switches the camera polling station to fixed-position mode, with a square framing rect
 * centred between the wall and its target. When the player detaches, it restores the camera speeds
 * and the earlier target-height override. Start takes the target from a child
 * PlayerPushTowardsTarget, measures the wall-to-target distance and hands it to a child
 * ToggleTargetHighlight. That component's found and lost events move the target onto the
 * highlighted object and briefly freeze player input when a new object is found. The events and
 * Update share state through _highlightTarget, _highlightTargetFound and _highlightTargetFoundNew.
 */
using Evtevo.Extensions;
using UnityEngine;

public class RotatableWall : MonoBehaviour
{
    private Transform _target;
    private bool _active;

    /// <summary>
    /// World distance from this wall to Target, measured once in Start, and 0 if there is no
    /// target. It sets both the highlight reach and the size of the camera rect.
    /// </summary>
    private float _highlightDistance;

    private DragRotatable _rotatable;

    public Transform Target
    {
        get { return _target; }
    }

    [SerializeField]
    private float
        _overrideMaxSpeedPosition = 40f;
    [SerializeField]
    private float _additionalViewDistance = 5f;

    [SerializeField]
    private float
        _goBackMaxSpeedPosition = 30f;

    [SerializeField]
    private float
        _goBackMaxSpeedHeight = 20f;

    [SerializeField]
    private float _freezeTimeOnHighlight = 0.3f;

    /// <summary>
    /// Local position of Target at Start. The lost handler restores it after the target has been
    /// following a highlighted object.
    /// </summary>
    private Vector3 _originalTargetPosition;

    private ToggleTargetHighlight _highlightComponent;
    private Transform _highlightTarget;
    private bool _highlightTargetFound;
    /// <summary>
    /// Raised by the found handler only when the highlighted object changes. Update consumes it
    /// once the wall is active.
    /// </summary>
    private bool _highlightTargetFoundNew;

    /// <summary>
    /// The CameraMovement target-height override in force before activation. It is restored through
    /// a deferred call after deactivation.
    /// </summary>
    private float _oldOverrideTargetHeightValue;

    private void Start()
    {
		// If no such child exists, Target stays null. Update and the lost handler read Target
		// without a check, so walls that can be attached are expected to have this child and its
		// Target.
		if (GetComponentInChildren<PlayerPushTowardsTarget>() != null)
		{
			_target = GetComponentInChildren<PlayerPushTowardsTarget>().Target;

			if ( Target != null )
			{
				_originalTargetPosition = Target.localPosition;
				_highlightDistance = Vector3.Distance(transform.position, Target.position);
			}
		}

 		if ( GetComponentInChildren<ToggleTargetHighlight>() != null )
 		{
 			_highlightComponent = GetComponentInChildren<ToggleTargetHighlight>();
 			// The highlight component gets the same reach as the wall-to-target distance. This
 			// distance is 0 when no target was found.
 			_highlightComponent.HighlightDistance = _highlightDistance;

 			_highlightComponent.HighlightTargetFound += HighlightComponentOnHighlightTargetFound;
 			_highlightComponent.HighlightTargetLost += HighlightComponentOnHighlightTargetLost;

 		}
        
        if ( GetComponentInChildren<DragRotatable>() != null )
        {
            _rotatable = GetComponentInChildren<DragRotatable>();
        }
    }

    private void Update()
    {
        // While an object is highlighted, Target is moved every frame to one unit in front of it,
        // unless the Target object carries its own RotatableWall.
        if ( _highlightTargetFound && Target.GetComponent<RotatableWall>() == null )
        {
            Target.transform.position = _highlightTarget.position + _highlightTarget.transform.forward;
        }

        // This check runs before activation within the same Update. A new target found on the
        // first attached frame therefore freezes input on the next frame, and one found while
        // detached stays flagged until then.
        if ( _highlightTargetFoundNew && _active )
        {
            _highlightTargetFoundNew = false;

            PlayerInteractions.Instance.StopPlayer();
            PlayerInteractions.Instance.RespondToInputForces(false, _freezeTimeOnHighlight);

        }

        // Counts as attached only when the player polling station reports an attachment and the
        // player's current Rotatable is this wall's own DragRotatable. Attachment to another wall
        // falls through to deactivation.
        if ( Singleton<PlayerPollingStation>.Instance.PlayerValues.Get(PlayerValuesPollingTypeBool.AttachedToRotatableObject,this) && _rotatable == Singleton<PlayerPollingStation>.Instance.Rotatable )
        {
            // If the camera is already in fixed-position mode and this wall has not claimed it,
            // the whole frame is skipped: no activation and no rect update.
            if ( _active == false && Singleton<CameraPollingStation>.Instance.Values.Get(CameraValuesBool.IsFixedPosition, this))
            {
                return;
            }  

            if ( _active == false )
            {
                // Activation happens once per attachment. The fixed-position speed is set, fixed
                // mode is switched on, attraction is cleared, and the old height override is saved
                // before a new one is set.
                Singleton<CameraPollingStation>.Instance.Values.Set(CameraValuesFloat.OverrideFixedPositionMaxSpeedPosition, _overrideMaxSpeedPosition, this);
                Singleton<CameraPollingStation>.Instance.Values.Set(CameraValuesBool.IsFixedPosition, true, this);

                Singleton<CameraMovement>.Instance.FixedPositionBeatbuddyAttraction = 0f;

                _oldOverrideTargetHeightValue = Singleton<CameraMovement>.Instance.OverrideTargetHeightValue;
                Singleton<CameraMovement>.Instance.OverrideTargetHeight(-1f);

                _active = true;
            }

            Vector2 pos1 = PlaneExtension.THToVector2(transform.position);
            Vector2 pos2 = PlaneExtension.THToVector2(Target.position);

            // Midpoint of wall and target on the plane given by PlaneExtension.THToVector2.
            Vector2 middle = pos1 + (pos2 - pos1)/2;

            // Example: distance 10 plus additional 5 gives width 15, and height 7.5 is half of it.
            // The rect starts 7.5 before the midpoint on both axes and spans 15, so it is a square
            // centred on the midpoint.
            float width = _highlightDistance + _additionalViewDistance;
            float height = width/2;

            Rect positionRect = new Rect(middle.x - height, middle.y - height, width, width);
            Singleton<CameraPollingStation>.Instance.FixedPositionRect = positionRect;

            // Editor-only outline of the rect at world y 0, with rect x mapped to world x and rect
            // y to world z.
            Debug.DrawLine(new Vector3(positionRect.x, 0, positionRect.y),
                new Vector3(positionRect.xMax, 0, positionRect.y));

            Debug.DrawLine(new Vector3(positionRect.xMax, 0, positionRect.y),
                new Vector3(positionRect.xMax, 0, positionRect.yMax));

            Debug.DrawLine(new Vector3(positionRect.xMax, 0, positionRect.yMax),
                new Vector3(positionRect.x, 0, positionRect.yMax));

            Debug.DrawLine(new Vector3(positionRect.x, 0, positionRect.yMax),
                new Vector3(positionRect.x, 0, positionRect.y));


        }
        else if (_active)
        {
            // Runs once on the first frame after detaching. It applies the go-back speeds, sets
            // the fixed-position speed override to -1, copies SpeedPosition into MaxSpeed and
            // leaves fixed mode.
            _active = false;
            Singleton<CameraPollingStation>.Instance.Values.Set(CameraValuesFloat.OverrideMaxSpeedPosition, _goBackMaxSpeedPosition, this);
            Singleton<CameraPollingStation>.Instance.Values.Set(CameraValuesFloat.OverrideMaxSpeedHeight, _goBackMaxSpeedHeight, this);
            Singleton<CameraPollingStation>.Instance.Values.Set(CameraValuesFloat.OverrideFixedPositionMaxSpeedPosition, -1f, this);
            Singleton<CameraMovement>.Instance.MaxSpeed = Singleton<CameraMovement>.Instance.SpeedPosition;
            Singleton<CameraPollingStation>.Instance.Values.Set(CameraValuesBool.IsFixedPosition, false, this);

            // The saved height override is reapplied through DelayExec with a zero delay, not
            // inline.
            this.DelayExec(0, () =>
            {
                Singleton<CameraMovement>.Instance.OverrideTargetHeight(_oldOverrideTargetHeightValue);
            });
        }
    }

    private void HighlightComponentOnHighlightTargetLost()
    {
        // Stops the per-frame following in Update and puts Target back at its original local
        // position.
        _highlightTarget = null;
        _highlightTargetFound = false;
        Target.transform.localPosition = _originalTargetPosition;
    }

    private void HighlightComponentOnHighlightTargetFound(GameObject gameObject)
    {
        // Repeated found events for the same object do not raise the new flag, so input is frozen
        // only once per distinct object.
        if ( _highlightTarget != gameObject.transform )
        {
            _highlightTargetFoundNew = true;
        }

        _highlightTarget = gameObject.transform;
        _highlightTargetFound = true;
    }
}

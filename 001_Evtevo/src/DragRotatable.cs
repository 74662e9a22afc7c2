/*
 * An action for an object the player grabs and turns. Triggering asks PlayerInteractions to attach
 * the player. SetRotation turns the rigidbody to face away from a given direction and records the
 * sign of that turn. Its yaw goes through the save system, and Start picks a random yaw unless
 * _noRandomRotation is set.
 */
using UnityEngine;

public class DragRotatable : Evtevo.TriggerSystem.Action, ISaveLoad
{
    [SerializeField]
    private Vector2 _beatBuddyGrabPosition;
    [SerializeField]
    private float _forceStrength = 100;
    [SerializeField]
    private bool _noRandomRotation;
	
	private float _xRot;
	private float _zRot;
	private float _lastYRot;
	private int _directionRotation;
	private Quaternion _newRotation;

    public float ForceStrength { get { return _forceStrength; } }

    #region Serialization
    [SerializeField]
    [InspectorReadOnlyAttribute]
    private int _saveLoadId;

    [SerializeField]
    [InspectorCommentAttribute("A higher number means this will be loaded later.")]
    private int _loadPriority;

    public int SaveLoadID { get { return _saveLoadId; } set { _saveLoadId = value; } }
    public int LoadPriority { get { return _loadPriority; } }

    public SaveDataHolder Save()
    {
        SaveDataHolder d = new SaveDataHolder();

        // Only the world yaw is saved; Load restores it with zero pitch and roll.
        d.Add("rot", transform.eulerAngles.y);

        return d;
    }

    public void Load(SaveDataHolder savedData, bool fromCheckpoint)
    {
        if (savedData != null && savedData.ContainsKey("rot"))
        {
            _newRotation = Quaternion.Euler(0, savedData.GetFloat("rot"), 0);
            rigidbody.MoveRotation(_newRotation);
        }
    }
    #endregion

    void Start()
    {
        SaveManager.Register(this);
		_xRot = transform.localEulerAngles.x;
		_zRot = transform.localEulerAngles.z;

        if (!_noRandomRotation)
        {
			// Random.Range with int arguments gives a whole degree from 0 to 359, and this
			// rotation also zeroes X and Z.
			_newRotation = Quaternion.Euler(0, Random.Range(0, 360), 0);
			rigidbody.MoveRotation(_newRotation);
        }
        else
		{
			_newRotation = rigidbody.rotation;
		}
    }

    void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.yellow;
        Gizmos.DrawSphere(transform.position + transform.TransformDirection(_beatBuddyGrabPosition.x, 0, _beatBuddyGrabPosition.y), 0.2f);
    }
	
	public override void Trigger()
	{
        // Attaching is skipped while the player is already in the rotate state or is carrying a
        // pickup.
        if (Singleton<PlayerPollingStation>.Instance.CurrentState != HSMBBStateRotate.Instance &&
            !Singleton<PlayerPollingStation>.Instance.PlayerValues.Get(PlayerValuesPollingTypeBool.CarryingPickup, this))
        {
            PlayerInteractions.Instance.AttachToRotateableObject(this);
        }
	}

    public Vector3 GetGrabPosition()
    {
		// Using _newRotation instead of the transform gives the grab point for the latest target
		// rotation before physics applies MoveRotation.
		return transform.position + (_newRotation * new Vector3(_beatBuddyGrabPosition.x, 0, _beatBuddyGrabPosition.y));
    }

    public void SetRotation(Vector3 directionTowardsBB)
    {
		_lastYRot = rigidbody.rotation.eulerAngles.y;

        // Adding 180 makes the object face away from the given direction; for direction (1,0,0),
        // Atan2 gives 90 and rotY becomes 270.
        float rotY = Mathf.Atan2(directionTowardsBB.x, directionTowardsBB.z) * Mathf.Rad2Deg + 180f;

        float deltaRotY = Mathf.DeltaAngle(_lastYRot, rotY);

        // DeltaAngle takes the shortest signed path, so going from 350 to 10 gives +20 and a
        // direction of 1; no change gives 0.
        _directionRotation = (System.Math.Abs(deltaRotY) < float.Epsilon) ? 0 : System.Math.Sign(deltaRotY);

        _newRotation = Quaternion.Euler(_xRot, rotY, _zRot);
        
		rigidbody.MoveRotation(_newRotation);
    }

    public float GetRotation()
    {
        return transform.eulerAngles.y;
    }

	public int DirectionOfRotation()
	{
		return _directionRotation;
	}
}

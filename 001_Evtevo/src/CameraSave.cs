/*
 * Places the camera over the player with a saved height and rotation, but only once both the save
 * data and the level are ready. Awake records the scene's starting height and rotation as
 * defaults. Load overwrites them and sets the data flag, and LoadingManager's LoadingFinished
 * event sets the level flag. CheckLoading runs DoLoad 0.1 seconds after both flags are set. DoLoad
 * is public, and CheckpointManager also calls it directly on the main camera.
 */
using UnityEngine;

public class CameraSave : MonoBehaviour, ISaveLoad
{
    [SerializeField]
    [InspectorReadOnly]
    private int _saveLoadId;

    [InspectorComment("A higher number means this will be loaded later.", 0.8f, 0.8f, 0.8f, false)]
    [SerializeField]
    private int _loadPriority;

    private Quaternion _rotation;

    private float _height;

    private bool _dataLoaded;

    /// <summary>
    /// Stays true once set, so after the first finished load each later Load applies at once. If no
    /// LoadingManager existed in Start, this flag is never set and Load alone never reaches DoLoad.
    /// </summary>
    private bool _levelLoaded;

    private void Awake()
    {
        _rotation = base.transform.rotation;
        _height = base.transform.position.y;
    }

    private void Start()
    {
        SaveManager.Register(this);
        if (LoadingManager.Instance != null)
        {
            LoadingManager.Instance.LoadingFinished += InstanceOnLoadingFinished;
        }
    }

    private void OnDestroy()
    {
        if (LoadingManager.Instance != null)
        {
            LoadingManager.Instance.LoadingFinished -= InstanceOnLoadingFinished;
        }
    }

    private void InstanceOnLoadingFinished()
    {
        // Unsubscribes itself, so the handler only reacts to the first finished load.
        LoadingManager.Instance.LoadingFinished -= InstanceOnLoadingFinished;
        _levelLoaded = true;
        CheckLoading();
    }

    private void CheckLoading()
    {
        if (_dataLoaded && _levelLoaded)
        {
            // The data flag is cleared before the delay is queued, so a repeated check cannot
            // schedule DoLoad twice for the same data.
            _dataLoaded = false;
            this.DelayExec(0.1f, delegate
            {
                DoLoad();
            });
        }
    }

    public void DoLoad()
    {
        Vector3 position = PlayerInteractions.Instance.Player.transform.position;
        // Uses the player's x and z with the saved height, so the camera is centred over the
        // player rather than at its own old position.
        base.transform.position = new Vector3(position.x, _height, position.z);
        base.transform.rotation = _rotation;
        // Input directions are refreshed only after the rotation is set. CameraMovement is then
        // moved to the new position and any running shake is stopped.
        InputDeviceManager.UpdateInputDirections();
        Singleton<CameraMovement>.Instance.SetPosition(base.transform.position);
        Singleton<CameraMovement>.Instance.StopShake();
    }

    public int LoadPriority
    {
        get
        {
            return _loadPriority;
        }
        set
        {
            _loadPriority = value;
        }
    }
    public int SaveLoadID
    {
        get
        {
            return _saveLoadId;
        }
        set
        {
            _saveLoadId = value;
        }
    }

    public SaveDataHolder Save()
    {
        SaveDataHolder saveDataHolder = new SaveDataHolder();
        saveDataHolder.Add("height", base.transform.position.y);
        // Stored as Euler angles, which SaveDataHolder splits into three float entries; Load
        // rebuilds the rotation with Quaternion.Euler.
        saveDataHolder.Add("rotation", base.transform.rotation.eulerAngles);
        return saveDataHolder;
    }

    public void Load(SaveDataHolder savedData, bool fromCheckpoint)
    {
        _height = savedData.GetFloat("height");
        _rotation = Quaternion.Euler(savedData.GetVector3("rotation"));
        _dataLoaded = true;
        CheckLoading();
    }
}

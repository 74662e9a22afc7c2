/*
 * Restores the player at the checkpoint respawn point when loaded, and counts saves so that every
 * tenth save fires a tagged scene object. The component registers with SaveManager in Start.
 * SaveManager then calls Save to collect a holder and Load to apply one. The respawn position it
 * uses comes from CheckpointManager.
 */
using UnityEngine;

public class BBSave : MonoBehaviour, ISaveLoad
{
    [InspectorReadOnly]
    [SerializeField]
    private int _saveLoadId;

    [InspectorComment("A higher number means this will be loaded later.", 0.8f, 0.8f, 0.8f, false)]
    [SerializeField]
    private int _loadPriority;

    private int _saves;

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

    private void Start()
    {
        SaveManager.Register(this);
    }

    /// <summary>
    /// Returns null and stores nothing whenever CheckAddLevelInit.Check() reports true.
    /// </summary>
    public SaveDataHolder Save()
    {
        bool addLevelActive = CheckAddLevelInit.Check();
        if (!addLevelActive)
        {
            SaveDataHolder saveDataHolder = new SaveDataHolder();
            // The pre-reset count is the value that gets saved: with _saves at 9, saves becomes
            // 10, the live counter drops back to 0 and the tagged object fires, yet the holder
            // records 10.
            int saves = ++_saves;
            if (_saves >= 10)
            {
                _saves = 0;
                // The object is looked up by tag on each tenth save rather than cached.
                GameObject friendsMessage = GameObject.FindGameObjectWithTag("FirendsMessage");
                TriggerUtility.Trigger(friendsMessage, this);
            }
            saveDataHolder.Add("saves", saves);
            return saveDataHolder;
        }
        return null;
    }

    /// <summary>
    /// Repositioning and the health reset run on every Load, even when savedData is null.
    /// </summary>
    public void Load(SaveDataHolder savedData, bool fromCheckpoint)
    {
        PlayerInteractions.Instance.TeleportPlayerInstantly(CheckpointManager.Instance.RespawnPoint);
        // The camera goes over the respawn point at a fixed height of 18, keeping the respawn x
        // and z.
        CameraMovement.Instance.SetPosition(new Vector3(CheckpointManager.Instance.RespawnPoint.x, 18f, CheckpointManager.Instance.RespawnPoint.z));
        // Health is set to StartHealthPoints in the Beatbuddy state and to MaxHealthPoints in any
        // other state.
        if (PlayerInteractions.Instance.State == PlayerState.Beatbuddy)
        {
            PlayerPollingStation.Instance.PlayerValues.Set(PlayerValuesPollingTypeFloat.Health, PlayerInteractions.Instance.StartHealthPoints, this);
        }
        else
        {
            PlayerPollingStation.Instance.PlayerValues.Set(PlayerValuesPollingTypeFloat.Health, PlayerInteractions.Instance.MaxHealthPoints, this);
        }
        // A null holder, or one without the key, leaves the running counter unchanged.
        if (savedData != null && savedData.ContainsKey("saves"))
        {
            _saves = savedData.GetInt("saves");
        }
    }
}

/*
 * Abstract base for saveable components. It holds the save ID and load priority used by
 * SaveManager, registers in Start, and leaves Save and Load to subclasses.
 */
using UnityEngine;

public abstract class SaveLoadBase : MonoBehaviour, ISaveLoad
{
    [InspectorReadOnly]
    [SerializeField]
    protected int _saveLoadId;

    [InspectorComment("A higher number means this will be loaded later.", 0.8f, 0.8f, 0.8f, false)]
    [SerializeField]
    private int _loadPriority;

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

    /// <summary>
    /// Subclasses that override Start must call base.Start, as MonsterSaveLoad does, or they never
    /// register.
    /// </summary>
    protected virtual void Start()
    {
        SaveManager.Register(this);
    }

    public abstract SaveDataHolder Save();

    public abstract void Load(SaveDataHolder savedData, bool fromCheckpoint);
}

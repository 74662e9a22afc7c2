/*
 * Saves whether its object has been destroyed and, on load, destroys the object again when the
 * save says so. Registration with SaveManager happens in Awake. Destruction, through OnDestroy or
 * ForceDestroy, sets the flag and asks SaveManager to save this ID and mark it inactive. Save and
 * Load are virtual so that subclasses such as SoldierSave can extend the load.
 */
using System;
using UnityEngine;

public class DestroyableSave : MonoBehaviour, ISaveLoad
{
    [InspectorReadOnly]
    [SerializeField]
    private int _saveLoadId;

    [InspectorComment("A higher number means this will be loaded later.", 0.8f, 0.8f, 0.8f, false)]
    [SerializeField]
    private int _loadPriority;

    private bool _destroyed;

    private bool _forceDestroyed;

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

    private void Awake()
    {
        SaveManager.Register(this);
    }

    private void OnDestroy()
    {
        // After ForceDestroy this is skipped, so the forced save and inactive mark are not issued
        // a second time.
        if (!_forceDestroyed)
        {
            _destroyed = true;
            SaveManager.ForceSaveAndMarkInactive(_saveLoadId);
        }
    }

    /// <summary>
    /// Records destruction and saves it, but leaves removing the GameObject to the caller.
    /// </summary>
    public void ForceDestroy()
    {
        _forceDestroyed = true;
        _destroyed = true;
        SaveManager.ForceSaveAndMarkInactive(_saveLoadId);
    }

    public virtual SaveDataHolder Save()
    {
        SaveDataHolder saveDataHolder = new SaveDataHolder();
        saveDataHolder.Add("destroyed", _destroyed);
        return saveDataHolder;
    }

    public virtual void Load(SaveDataHolder savedData, bool fromCheckpoint)
    {
        _destroyed = savedData.GetBool("destroyed");
        if (_destroyed)
        {
            // Loading from a checkpoint destroys the object after 0.05 seconds; any other load
            // destroys it with no delay.
            UnityEngine.Object.Destroy(base.gameObject, (!fromCheckpoint) ? 0f : 0.05f);
        }
    }
}

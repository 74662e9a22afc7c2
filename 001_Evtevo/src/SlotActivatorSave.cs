/*
 * Persists the CurrentIndex of each listed SlotActivator through SaveManager, so each cycle
 * resumes at the same slot after loading.
 */
using UnityEngine;

public class SlotActivatorSave : MonoBehaviour, ISaveLoad
{
    [SerializeField]
    private SlotActivator[] _slotActivatorsToSave;

    [SerializeField, InspectorReadOnly]
    private int _saveLoadId;

    [SerializeField, InspectorComment("A higher number means this will be loaded later.")]
    private int _loadPriority;

    private void Start()
    {
        SaveManager.Register(this);
    }

    public int LoadPriority
    {
        get { return _loadPriority; }
        set { _loadPriority = value; }
    }

    public int SaveLoadID
    {
        get { return _saveLoadId; }
        set { _saveLoadId = value; }
    }

    public SaveDataHolder Save()
    {
        var holder = new SaveDataHolder();
        // Keys are positional, "index0", "index1" and so on, so reordering or inserting entries in
        // _slotActivatorsToSave makes earlier saves restore indices onto different activators.
        for (var i = 0; i < _slotActivatorsToSave.Length; i++)
        {
            var activator = _slotActivatorsToSave[i];
            holder.Add("index" + i, activator.CurrentIndex);
        }
        return holder;
    }

    public void Load(SaveDataHolder savedData, bool fromCheckpoint)
    {
        // Walks the array in the same order as Save, pairing each activator with the key written
        // for its position.
        for (var i = 0; i < _slotActivatorsToSave.Length; i++)
        {
            var activator = _slotActivatorsToSave[i];
            activator.CurrentIndex = savedData.GetInt("index" + i);
        }
    }
}

/*
 * Tracks which entry of an inspector list of stages is current and persists it through
 * SaveManager, which Start registers this with. SetIndex and Load both set the index and copy that
 * entry's name into _currentStage. Save stores only the index under "index", and Load restores it
 * and triggers the stage's object.
 */
using Evtevo.TriggerSystem;
using UnityEngine;
using System.Collections.Generic;

public class StageSaver : MonoBehaviour, ISaveLoad
{
    [InspectorReadOnly]
    [SerializeField]
    private int _saveLoadId;
    [InspectorComment("A higher number means this will be loaded later.")]
    [SerializeField]
    private int _loadPriority;

    [ReferenceCheckable]
    [System.Serializable]
    public class StageHolder
    {
        public string StageName;
        public GameObject ObjectToTrigger;
    }

    [SerializeField]
    private List<StageHolder> _stages = new List<StageHolder>();

    public List<StageHolder> Stages { get { return _stages; } }

    [SerializeField, InspectorReadOnly]
    private int _currentIndex = -1;

    [SerializeField, InspectorReadOnly]
    private string _currentStage = string.Empty;

    private void Start()
    {
        SaveManager.Register(this);
    }

    public void SetIndex(int index)
    {
        _currentIndex = index;
        _currentStage = _stages[_currentIndex].StageName;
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

    public string CurrentStage { get { return _currentStage; } }

    public SaveDataHolder Save()
    {
        var result = new SaveDataHolder();

        result.Add("index", _currentIndex);

        return result;
    }

    public void Load(SaveDataHolder savedData, bool fromCheckpoint)
    {
        _currentIndex = savedData.GetInt("index");

        // -1, the initial value, means no stage reached, so nothing is looked up or triggered.
        if (_currentIndex >= 0)
        {
            _currentStage = _stages[_currentIndex].StageName;

            // Triggers the restored stage's object with this saver passed as the source.
            Stages[_currentIndex].ObjectToTrigger.Trigger(this);
        }
    }
}

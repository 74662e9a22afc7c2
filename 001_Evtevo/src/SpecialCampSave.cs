/*
 * Keeps a stage number for the special camp, saves it through SaveManager and, on load, activates
 * the dialog trigger, sound-filter events, dummy buildings and push stream that match it.
 * SpecialCampSaveSetStage actions set the stage at run time; SetStage only stores the number, so
 * the scene objects change only when Load runs.
 */
using Evtevo.TriggerSystem;
using UnityEngine;

public class SpecialCampSave : Singleton<SpecialCampSave>, ISaveLoad
{
    [SerializeField]
    private GameObject _soundfilterDialogTrigger;
    [SerializeField]
    private GameObject _soundfilterEvent1;
    [SerializeField]
    private GameObject _soundfilterEvent2;
    [SerializeField]
    private GameObject _soundfilterEvent3;
    [SerializeField]
    private GameObject _dummyBuilding1;
    [SerializeField]
    private GameObject _dummyBuilding2;
    [SerializeField]
    private GameObject _dummyBuilding3;
    [SerializeField]
    private GameObject _pushstream;

    [InspectorReadOnly, SerializeField]
    private int _saveLoadId;
    [InspectorComment("A higher number means this will be loaded later."), SerializeField]
    private int _loadPriority;

    /// <summary>
    /// Starts at 1, so saving before any SetStage call records stage 1.
    /// </summary>
    private int _stage = 1;

    void Start()
    {
        SaveManager.Register(this);
    }

    public void SetStage(int stage)
    {
        _stage = stage;
        Debug.Log("special camp stage set to " + _stage);
    }

    #region ISaveLoad Members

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
        // Stored under the single key "stage", which Load reads back.
        holder.Add("stage", _stage);
        Debug.Log("Saving special camp stage " + _stage);
        return holder;
    }

    /// <summary>
    /// fromCheckpoint is not read, so every load applies the same layout.
    /// </summary>
    public void Load(SaveDataHolder savedData, bool fromCheckpoint)
    {
        _stage = savedData.GetInt("stage");
        Debug.Log("Loading special camp stage " + _stage);
        // Dummy buildings numbered below the stage are shown, so stage 3 shows buildings 1 and 2;
        // the push stream stays on until stage 4; the dialog trigger is on only at stage 1;
        // _soundfilterEvent1 is off in every case. A value outside 1 to 4 is kept but leaves all
        // objects as they were.
        switch (_stage)
        {
            case 1:
                _soundfilterDialogTrigger.SetActive(true);
                _soundfilterEvent1.SetActive(false);
                _soundfilterEvent2.SetActive(false);
                _soundfilterEvent3.SetActive(false);
                _dummyBuilding1.SetActive(false);
                _dummyBuilding2.SetActive(false);
                _dummyBuilding3.SetActive(false);
                _pushstream.SetActive(true);
                break;
            case 2:
                _soundfilterDialogTrigger.SetActive(false);
                _soundfilterEvent1.SetActive(false);
                _soundfilterEvent2.SetActive(true);
                _soundfilterEvent3.SetActive(false);
                _dummyBuilding1.SetActive(true);
                _dummyBuilding2.SetActive(false);
                _dummyBuilding3.SetActive(false);
                _pushstream.SetActive(true);
                break;
            case 3:
                _soundfilterDialogTrigger.SetActive(false);
                _soundfilterEvent1.SetActive(false);
                _soundfilterEvent2.SetActive(false);
                _soundfilterEvent3.SetActive(true);
                _dummyBuilding1.SetActive(true);
                _dummyBuilding2.SetActive(true);
                _dummyBuilding3.SetActive(false);
                _pushstream.SetActive(true);
                break;
            case 4:
                _soundfilterDialogTrigger.SetActive(false);
                _soundfilterEvent1.SetActive(false);
                _soundfilterEvent2.SetActive(false);
                _soundfilterEvent3.SetActive(false);
                _dummyBuilding1.SetActive(true);
                _dummyBuilding2.SetActive(true);
                _dummyBuilding3.SetActive(true);
                _pushstream.SetActive(false);
                break;
        }
    }

    #endregion
}

/// <summary>
/// An Action that, when triggered, passes its serialized _stage to the SpecialCampSave singleton.
/// </summary>
public class SpecialCampSaveSetStage : Action
{
    [SerializeField]
    private int _stage;

    public override void Trigger()
    {
        // When Instance returns null the call is skipped and nothing is stored.
        if(Singleton<SpecialCampSave>.Instance != null)
            Singleton<SpecialCampSave>.Instance.SetStage(_stage);
    }
}

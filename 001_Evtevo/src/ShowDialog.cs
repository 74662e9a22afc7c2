/*
 * Runs a DialogEntry through DialogManager when triggered, after any loading finishes. Start pairs
 * the hidden trigger names with trigger objects. DialogManager calls back with a name, and the
 * matching object is fired. Static dialogs keep one holder that later triggers advance slide by
 * slide. Other types start a fresh dialog per trigger.
 */
using System.Collections;
using System.Collections.Generic;
using Evtevo.TriggerSystem;
using UnityEngine;

public class ShowDialog : Action
{
    [SerializeField]
    protected DialogEntry _dialogEntry;

    [SerializeField]
    [HideInInspector]
    private string[] _triggerStrings;

    [SerializeField]
    [HideInInspector]
    private GameObject[] _triggers;

    [SerializeField]
    [HideInInspector]
    private Transform[] _dialogDisplayPositions;

    [SerializeField]
    private bool _allowOnlyOnce;

    [SerializeField]
    private bool _loadingDialog;

    [SerializeField]
    private bool _dontAdvanceStaticOnTrigger;
    
    [SerializeField]
    private bool _useNavAgent;

    [SerializeField]
    private BeatbuddyPossessedAlignment _possessedAlignment;

    [SerializeField]
    private GameObject _onDialogStart;

    [SerializeField]
    private GameObject _onDialogEnd;

    [SerializeField]
    private bool _loop;

    public Transform _forcePlayerPosition;

    public DialogPlayerBehavior _playerBehavior = DialogPlayerBehavior.StopMovement;

    private DialogManager.DialogHolder _currentStaticDialog;
    
    private Dictionary<string, GameObject> _triggerDict;
    
    public DialogManager.DialogHolder CurrentStaticDialog
    {
        get { return _currentStaticDialog; }
    }

    public Transform[] DialogDisplayPositions
    {
        get { return _dialogDisplayPositions; }
        set { _dialogDisplayPositions = value; }
    }

    public DialogEntry DialogEntry
    {
        get { return _dialogEntry; }
    }

    public string[] TriggerStrings
    {
        get { return _triggerStrings; }
        set { _triggerStrings = value; }
    }

    public GameObject[] Triggers
    {
        get { return _triggers; }
        set { _triggers = value; }
    }

    private void Start ()
    {
        // _triggerStrings and _triggers are parallel: name i fires object i. A duplicate name
        // throws from Add, and fewer objects than names throws on indexing.
        _triggerDict = new Dictionary<string, GameObject>();

        for (int i = 0; i < _triggerStrings.Length; i++)
        {
            string s = _triggerStrings[i];
            GameObject t = _triggers[i];

            _triggerDict.Add(s, t);
        }
    }

    public override void Trigger()
    {
        StartCoroutine(ShowDialogWaitForLoading());
    }

    private IEnumerator ShowDialogWaitForLoading()
    {
        if (_dialogEntry == null)
        {
            yield break;
        }

        // Waits for loading only when a LoadingManager exists and _loadingDialog is off.
        bool canLoad = LoadingManager.Instance != null && !_loadingDialog;
        while (canLoad && LoadingManager.Instance.IsLoading)
        {
            yield return null;
        }

        if (_dialogEntry.Type == DialogEntry.DialogType.Static)
        {
            // A new Static dialog starts only when none is running or the last one is done. Later
            // triggers advance it unless _dontAdvanceStaticOnTrigger is set.
            if (CurrentStaticDialog == null || CurrentStaticDialog.Done)
            {
                _currentStaticDialog = Singleton<DialogManager>.Instance.StartDialog(_dialogEntry,
                    _dialogDisplayPositions, _playerBehavior, _forcePlayerPosition, _possessedAlignment,
                    _onDialogStart, _onDialogEnd, _loop, Trigger, _useNavAgent, false, null);
            }
            else
            {
                if (!_dontAdvanceStaticOnTrigger)
                {
                    if (!Singleton<DialogManager>.Instance.StaticDialogNextSlide(CurrentStaticDialog))
                    {
                        // A false result drops the holder, so the next trigger starts the dialog
                        // anew.
                        _currentStaticDialog = null;
                    }
                }
            }
        }
        else
        {
            // Only non-static dialogs pass _allowOnlyOnce and this component. Static starts always
            // pass false and null.
            Singleton<DialogManager>.Instance.StartDialog(_dialogEntry, _dialogDisplayPositions,
                _playerBehavior, _forcePlayerPosition, _possessedAlignment,
                _onDialogStart, _onDialogEnd, _loop, Trigger, _useNavAgent, _allowOnlyOnce, this);
        }
    }

    /// <summary>
    /// Callback given to DialogManager. Names without a matching trigger object are ignored.
    /// </summary>
    private void Trigger(string trigger)
    {
        if (_triggerDict.ContainsKey(trigger))
        {
            TriggerUtility.Trigger(_triggerDict[trigger], this);
        }
    }
}

/*
 * Runs any number of dialogs at once, each tracked by a DialogHolder that knows which string entry
 * it is showing, and advances them every frame, either by elapsed display time or by a button
 * press. StartDialog registers a holder, starts each needed beatbox track under a per-track
 * reference count, and puts the player into dialog or possessed state. Update then calls
 * NextDialogEntry, which closes or keeps the previous bubble through HideLastDialogObject and
 * shows the next one through ShowNextDialog and the InstantiateAndShowDialog coroutine. When a
 * holder becomes Done, Update removes it and, after the entry's fade-out time, restores player
 * state, releases its beatbox counts and fires the end trigger. ForceCleanUp tears everything down
 * when the component is disabled or destroyed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

public class DialogManager : Singleton<DialogManager>
{
    /// <summary>
    /// Raised from Update as soon as the last running holder is removed, before that holder's
    /// delayed fade-out cleanup has run.
    /// </summary>
    public event Action AllDialogsFinished;

    /// <summary>
    /// Inspector entry for one beatbox voice. Its position in the list is the BeatboxIndex that
    /// string entries refer to, and DialogPortraitIndex is passed on to the bubble's ShowText.
    /// </summary>
    [Serializable]
    public class BeatboxHolder
    {
        public string DialogTextPrefix;
        public int DialogPortraitIndex = -1;
        public string Name;
        public AudioTrack Track;
    }

    /// <summary>
    /// Runtime state of one running dialog. The Last* fields remember the previous bubble's display
    /// position, beatbox index and prefab, so that a following string with the same three values
    /// reuses the bubble instead of creating a new one.
    /// </summary>
    public class DialogHolder
    {
        public DialogDisplay CurrentDialogObject;
        /// <summary>
        /// Seconds left before a press may advance an input-based dialog. Update keeps subtracting
        /// past zero, and InstanceOnTouchRegistered reads how far below zero it has fallen.
        /// </summary>
        public float DelayNext;
        public DialogEntry DialogEntry;

        public DialogDisplay LastDialogPrefab;

        public Transform LastDisplayPosition;
        public Transform[] DisplayPositions;
        public bool Done;
        /// <summary>
        /// Set while the current string id is "Empty". Such entries show no bubble and advance on
        /// their DisplayTime even in input-based dialogs.
        /// </summary>
        public bool Empty;
        public bool Loop;
        public GameObject OnDialogEnd;
        public bool OpenParticlesShown;
        public DialogPlayerBehavior PlayerBehavior;
        public float RemainingDialogTime;
        public Action<string> TriggerFunc;

        public int LastBeatboxIndex;

        /// <summary>
        /// Starts at -1, so the first Update call advances the holder to entry 0.
        /// </summary>
        public int CurrentIndex = -1;

        public DialogHolder(DialogEntry dialogEntry, Transform[] displayPositions, DialogPlayerBehavior playerBehavior,
            GameObject onDialogEnd, bool loop, Action<string> triggerFunc)
        {
            OnDialogEnd = onDialogEnd;
            Loop = loop;
            TriggerFunc = triggerFunc;
            PlayerBehavior = playerBehavior;
            DialogEntry = dialogEntry;
            DisplayPositions = displayPositions;
        }
    }

    private enum DialogButton
    {
        Attack,
        Interact,
        Stroke,
    }

    /// <summary>
    /// Mapped in Start to the polling type that Update reads when the player is not possessed.
    /// </summary>
    [SerializeField]
    private DialogButton _dialogButton = DialogButton.Stroke;

    [SerializeField]
    private GameObject _onDialogButtonUsed;

    /// <summary>
    /// Default wait for input-based strings; a string's positive ForceDelay replaces it.
    /// </summary>
    [SerializeField]
    private float _inputBasedDialogNextDelay = 1f;

    /// <summary>
    /// Wait before a new bubble is created when the holder had shown one before.
    /// </summary>
    [SerializeField]
    private float _nextDialogShowDelay;

    [SerializeField]
    private List<BeatboxHolder> _beatboxConfig = new List<BeatboxHolder>();

    /// <summary>
    /// Mirrors the entries of _runningDialogs for viewing; StartDialog, Update and ForceCleanUp
    /// keep both lists in step.
    /// </summary>
    [SerializeField]
    [InspectorReadOnly]
    private List<DialogEntry> _activeDialogs = new List<DialogEntry>();

    private List<DialogHolder> _runningDialogs = new List<DialogHolder>();
    private bool _debugNextSlide;

    private BBInputPollingTypeBool _bbInputPollingTypeBool;

    private int _guiLayer = -1;

    /// <summary>
    /// Holds the source of every dialog started, null included; with allowOnlyOnce, StartDialog
    /// returns null for a source already in it.
    /// </summary>
    private List<MonoBehaviour> _onlyOnceDialogs = new List<MonoBehaviour>();

    /// <summary>
    /// True when no PauseManager existed at Start; button and touch advancing and the open, close
    /// and resize sounds are then skipped.
    /// </summary>
    private bool _standAlone;

    /// <summary>
    /// Beatbox index to the number of string entries of running dialogs that use it. A dialog with
    /// three entries on index 2 adds 3; the track plays when the count leaves 0 and stops when it
    /// returns to 0.
    /// </summary>
    private Dictionary<int, int> _requiredBeatboxIndices = new Dictionary<int, int>();

    public List<BeatboxHolder> BeatboxConfig
    {
        get { return _beatboxConfig; }
    }

    public bool InputDialogActive
    {
        get { return _runningDialogs.Count(o => o.DialogEntry.Type == DialogEntry.DialogType.InputBased) > 0; }
    }

    public void Start()
    {
        _guiLayer = LayerMask.NameToLayer("GUI");

        switch (_dialogButton)
        {
            case DialogButton.Attack:
                _bbInputPollingTypeBool = BBInputPollingTypeBool.IsAttackButtonUpAndUsable;
                break;
            case DialogButton.Interact:
                _bbInputPollingTypeBool = BBInputPollingTypeBool.IsUseButtonUpAndUsable;
                break;
            case DialogButton.Stroke:
                _bbInputPollingTypeBool = BBInputPollingTypeBool.IsActionButtonUpAndUsable;
                break;
        }

        // Seeds a zero count for every configured beatbox, so every BeatboxIndex in a string entry
        // must be below the config count for the dictionary lookups to succeed.
        for (var i = 0; i < _beatboxConfig.Count; i++)
        {
            _requiredBeatboxIndices.Add(i, 0);
        }

        _standAlone = Singleton<PauseManager>.Instance == null;

        if (Singleton<TouchRaycastManager>.Instance != null)
            Singleton<TouchRaycastManager>.Instance.TouchRegistered += InstanceOnTouchRegistered;
    }

    /// <summary>
    /// When a touch lands while an input-based dialog has waited at least five seconds past its
    /// delay, presses the fake attack input for 0.1 seconds, once, however many dialogs qualify.
    /// </summary>
    private void InstanceOnTouchRegistered()
    {
        for (var i = 0; i < _runningDialogs.Count; i++)
        {
            var dialog = _runningDialogs[i];
            if (!_standAlone && Application.isPlaying && dialog.DialogEntry.Type == DialogEntry.DialogType.InputBased &&
                dialog.DelayNext <= -5f)
            {
                TouchInput.FakeAttack(true);
                this.DelayExec(0.1f, () => { TouchInput.FakeAttack(false); });
                break;
            }
        }
    }

    public void Update()
    {
        // While a system overlay is open, no timer counts down and no input advances.
        if (SystemOverlay.SystemOverlayActive)
            return;

        var deltaTime = Time.deltaTime;

        for (var i = 0; i < _runningDialogs.Count; i++)
        {
            var runningDialog = _runningDialogs[i];
            // A fresh holder shows its first entry on the next frame whatever its type.
            if (runningDialog.CurrentIndex == -1)
            {
                NextDialogEntry(runningDialog);
            }
            else if (runningDialog.DialogEntry.Type == DialogEntry.DialogType.TimeBased || runningDialog.Empty)
            {
                // RemainingDialogTime was loaded from the entry's DisplayTime in NextDialogEntry.
                runningDialog.RemainingDialogTime -= deltaTime;
                if (runningDialog.RemainingDialogTime <= 0f)
                    NextDialogEntry(runningDialog);
            }
            else if (!_standAlone && Application.isPlaying &&
                     runningDialog.DialogEntry.Type == DialogEntry.DialogType.InputBased)
            {
                // Keeps decreasing below zero; the negative value is what the touch handler
                // measures.
                runningDialog.DelayNext -= Time.deltaTime;
                // Advancing also waits while the game is paused or loading.
                if (runningDialog.DelayNext <= 0f && !Singleton<PauseManager>.Instance.Pause &&
                    !LoadingManager.Instance.IsLoading)
                {
                    // A possessed player's input device was switched in StartDialog, so the press
                    // is read from the last input device's attack button rather than the polling
                    // station.
                    if (runningDialog.PlayerBehavior == DialogPlayerBehavior.Possessed)
                    {
                        if (Singleton<InputDeviceManager>.Instance.LastInputDevice != null &&
                            Singleton<InputDeviceManager>.Instance.LastInputDevice.IsAttackButtonUp())
                        {
                            NextDialogEntry(runningDialog);
                            TriggerUtility.Trigger(_onDialogButtonUsed, this);
                        }
                    }
                    else if (Singleton<PlayerPollingStation>.Instance.Input.Get(_bbInputPollingTypeBool, this))
                    {
                        NextDialogEntry(runningDialog);
                        TriggerUtility.Trigger(_onDialogButtonUsed, this);
                    }
                }
            }

            // Done may have been set earlier this frame by NextDialogEntry or before it by
            // ForceCloseDialog.
            if (runningDialog.Done)
            {
                // Waits FadeOutTime, the same delay Destroy uses for the closing bubble, before
                // giving control back and releasing tracks.
                this.DelayExec(runningDialog.DialogEntry.FadeOutTime, () =>
                {
                    if (runningDialog.PlayerBehavior == DialogPlayerBehavior.StopMovement ||
                        runningDialog.PlayerBehavior == DialogPlayerBehavior.Possessed)
                    {
                        if (InputDeviceManager.IsTouch)
                            Singleton<TouchInputManager>.Instance.CancelTapMovement();
                        Singleton<PlayerPollingStation>.Instance.PlayerValues.Set(PlayerValuesPollingTypeBool.IsInDialog,
                            false, this);
                    }
                    if (runningDialog.PlayerBehavior == DialogPlayerBehavior.Possessed)
                    {
                        Singleton<PlayerPollingStation>.Instance.PlayerValues.Set(PlayerValuesPollingTypeBool.Possessed,
                            false, this);
                        PlayerInteractions.Instance.RevertInputDevice();
                        PlayerInteractions.Instance.ResetPossessed();
                    }

                    // Collects one index per string entry, matching the increments made in
                    // StartDialog, so each entry releases exactly what it took.
                    var dialogIndices = new List<int>();
                    foreach (var dialogStringEntry in runningDialog.DialogEntry.DialogStringEntries)
                    {
                        if (dialogStringEntry.BeatboxIndex >= 0)
                            dialogIndices.Add(dialogStringEntry.BeatboxIndex);
                    }

                    foreach (var index in dialogIndices)
                    {
                        if (_requiredBeatboxIndices[index] > 0)
                        {
                            // A track stops only when no running dialog still needs it; a count
                            // already at 0 is left alone.
                            if (--_requiredBeatboxIndices[index] == 0)
                            {
                                AudioSequencer.Instance.Stop(_beatboxConfig[index].Track, this);
                            }
                        }
                    }

                    // The end trigger fires one further DelayExec after the player state is
                    // restored.
                    this.DelayExec(0f, () =>
                    {
                        TriggerUtility.Trigger(runningDialog.OnDialogEnd, this);
                    });
                });
                // The holder leaves the list at once, so starting the same entry during the
                // fade-out creates a new holder.
                _runningDialogs.Remove(runningDialog);
                _activeDialogs.Remove(runningDialog.DialogEntry);
                if (_runningDialogs.Count == 0 && AllDialogsFinished != null)
                {
                    AllDialogsFinished();
                }
                // Steps back so the loop does not skip the element that moved into this slot.
                i--;
            }
        }
    }

    private void OnDisable()
    {
        ForceCleanUp();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        ForceCleanUp();
    }

    /// <summary>
    /// Starts a dialog unless the same DialogEntry is already running, in which case the existing
    /// holder is returned and no start side effects repeat. With allowOnlyOnce, a source that
    /// started any dialog before gets null.
    /// </summary>
    public DialogHolder StartDialog(DialogEntry dialog, Transform[] displayPositions, DialogPlayerBehavior playerBehavior,
        Transform forcePlayerPosition, BeatbuddyPossessedAlignment possessedAlignment,
        GameObject onDialogStart, GameObject onDialogEnd, bool loop, Action<string> triggerFunc, bool useNavAgent = false,
        bool allowOnlyOnce = false, MonoBehaviour source = null)
    {
        if (allowOnlyOnce && _onlyOnceDialogs.Contains(source))
            return null;

        if (_runningDialogs.All(d => d.DialogEntry != dialog))
        {
            _activeDialogs.Add(dialog);
            _runningDialogs.Add(new DialogHolder(dialog, displayPositions, playerBehavior, onDialogEnd, loop, triggerFunc));
            var dialogIndices = new List<int>();
            foreach (var dialogStringEntry in dialog.DialogStringEntries)
            {
                if (dialogStringEntry.BeatboxIndex >= 0)
                    dialogIndices.Add(dialogStringEntry.BeatboxIndex);
            }

            // Example: entries with BeatboxIndex 1, 1 and -1 raise index 1 from 0 to 1, which
            // starts its track, then to 2; -1 entries are skipped above.
            foreach (var index in dialogIndices)
            {
                _requiredBeatboxIndices[index]++;
                if (_requiredBeatboxIndices[index] == 1)
                {
                    // The track keeps playing while the dialog runs; HideLastDialogObject mutes it
                    // and InstantiateAndShowDialog unmutes it per string entry.
                    AudioSequencer.Instance.Play(_beatboxConfig[index].Track, this, 1f, true);
                }
            }

            // Possessed movement only happens with a forced position; without one, a possessed
            // dialog still marks the player as in dialog below.
            if (playerBehavior == DialogPlayerBehavior.Possessed && forcePlayerPosition != null)
            {
                Singleton<PlayerPollingStation>.Instance.PlayerValues.Set(PlayerValuesPollingTypeBool.Possessed, true,
                    this);
                PlayerInteractions.Instance.SetPossessedDestination(forcePlayerPosition.position, possessedAlignment,
                    useNavAgent);
                PlayerInteractions.Instance.ChangeToInputDevicePossessed();
            }

            if (playerBehavior == DialogPlayerBehavior.StopMovement || playerBehavior == DialogPlayerBehavior.Possessed)
            {
                Singleton<PlayerPollingStation>.Instance.PlayerValues.Set(PlayerValuesPollingTypeBool.IsInDialog, true,
                    this);
                if (forcePlayerPosition != null)
                    Singleton<PlayerPollingStation>.Instance.PlayerValues.Set(
                        PlayerValuesPollingTypeVector3.DialogPlayerPosition, forcePlayerPosition.position, this);
            }

            // Without a forced position the stored dialog position is reset to Vector3.zero.
            if (forcePlayerPosition == null && Singleton<PlayerPollingStation>.Instance != null)
                Singleton<PlayerPollingStation>.Instance.PlayerValues.Set(
                    PlayerValuesPollingTypeVector3.DialogPlayerPosition, Vector3.zero, this);

            _onlyOnceDialogs.Add(source);

            TriggerUtility.Trigger(onDialogStart, this);
        }
        // Returns the newly added holder or the one already running for this entry.
        return _runningDialogs.First(d => d.DialogEntry == dialog);
    }

    /// <summary>
    /// Advances a dialog by hand and returns false once a non-looping dialog has passed its last
    /// entry.
    /// </summary>
    public bool StaticDialogNextSlide(DialogHolder dialog)
    {
        NextDialogEntry(dialog);
        return !dialog.Done;
    }

    /// <summary>
    /// Destroys current bubbles immediately, mutes every configured track, empties both lists and
    /// clears the player's dialog and possessed state.
    /// </summary>
    public void ForceCleanUp()
    {
        foreach (var runningDialog in _runningDialogs)
        {
            if (runningDialog.CurrentDialogObject != null)
                DestroyImmediate(runningDialog.CurrentDialogObject.gameObject, false);
        }

        foreach (var beatboxHolder in _beatboxConfig)
        {
            if (beatboxHolder.Track != null)
                beatboxHolder.Track.Mute(this);
        }

        _activeDialogs.Clear();
        _runningDialogs.Clear();
        if (Singleton<PlayerPollingStation>.Instance != null)
        {
            Singleton<PlayerPollingStation>.Instance.PlayerValues.Set(PlayerValuesPollingTypeBool.IsInDialog, false,
                this);
            Singleton<PlayerPollingStation>.Instance.PlayerValues.Set(PlayerValuesPollingTypeBool.Possessed, false,
                this);
            PlayerInteractions.Instance.RevertInputDevice();
            PlayerInteractions.Instance.ResetPossessed();
        }
    }

    /// <summary>
    /// Closes the bubble with cleanup forcing destruction and marks the holder Done, so Update runs
    /// the normal end sequence on its next pass.
    /// </summary>
    public void ForceCloseDialog(DialogEntry dialog)
    {
        var running = _runningDialogs.FirstOrDefault(d => d.DialogEntry == dialog);
        if (running != null)
        {
            HideLastDialogObject(running, true);
            running.Done = true;
        }
    }

    public void DebugNextSlide()
    {
        _debugNextSlide = true;
    }

    /// <summary>
    /// Either reuses the current bubble, when display position, beatbox index and prefab all match
    /// the previous string, swapping text instantly, or waits, instantiates a new bubble under the
    /// display position and fades its text in.
    /// </summary>
    private IEnumerator InstantiateAndShowDialog(DialogHolder runningDialog, DialogStringEntry dialogStringEntry, float inputDelay,
        float nextDialogShowDelay, bool lastEmpty)
    {
        var displayPositionParent = runningDialog.DisplayPositions[dialogStringEntry.DisplayPosition];
        if (runningDialog.LastDisplayPosition == displayPositionParent && runningDialog.LastBeatboxIndex == dialogStringEntry.BeatboxIndex && runningDialog.LastDialogPrefab == dialogStringEntry.DialogPrefab)
        {
            runningDialog.CurrentDialogObject.ShowTextInstant(dialogStringEntry.DialogStringId);
            if (!_standAlone)
                AudioSequencer.Instance.PlayEffect(runningDialog.CurrentDialogObject.OnResize, 1f, false);
            if (dialogStringEntry.BeatboxIndex >= 0)
                _beatboxConfig[dialogStringEntry.BeatboxIndex].Track.Unmute(this);
        }
        else
        {

            // Only waits when a bubble was shown before; Empty entries clear LastDialogPrefab, so
            // the string after one appears without this wait.
            if (nextDialogShowDelay > 0f && runningDialog.LastDialogPrefab != null)
            {
                yield return new WaitForSeconds(nextDialogShowDelay);
            }

            // The dialog may have advanced or ended during the wait; if this entry is no longer
            // current, no bubble is created.
            if (runningDialog.CurrentIndex >= runningDialog.DialogEntry.DialogStringEntries.Length ||
                dialogStringEntry != runningDialog.DialogEntry.DialogStringEntries[runningDialog.CurrentIndex])
                yield break;

            runningDialog.CurrentDialogObject =
                (DialogDisplay)
                    Object.Instantiate(dialogStringEntry.DialogPrefab, displayPositionParent.position,
                        displayPositionParent.rotation);
            // Instantiated at the parent's world pose, then reparented and given unit local scale.
            runningDialog.CurrentDialogObject.transform.parent = displayPositionParent;
            runningDialog.CurrentDialogObject.transform.localScale = new Vector3(1f, 1f, 1f);
            Debug.Log("Dialog Parent: " + displayPositionParent, displayPositionParent);

            // Includes inactive children, so every part of the bubble renders on the GUI layer.
            foreach (var trans in runningDialog.CurrentDialogObject.GetComponentsInChildren<Transform>(true))
            {
                trans.gameObject.layer = _guiLayer;
            }

            var portraitIndex = -1;
            if (dialogStringEntry.BeatboxIndex >= 0)
            {
                portraitIndex = _beatboxConfig[dialogStringEntry.BeatboxIndex].DialogPortraitIndex;
            }

            var fadeInTime = runningDialog.DialogEntry.FadeInTime;
            runningDialog.CurrentDialogObject.ShowText(dialogStringEntry.DialogStringId,
                runningDialog.DialogEntry.Type == DialogEntry.DialogType.InputBased, inputDelay, fadeInTime,
                portraitIndex);

            // The open particles and sound play for the holder's first bubble and again for the
            // first bubble after an Empty entry.
            if (!runningDialog.OpenParticlesShown || lastEmpty)
            {
                runningDialog.CurrentDialogObject.ShowParticleEffect(runningDialog.DialogEntry.FadeOutTime);
                if (!_standAlone)
                    AudioSequencer.Instance.PlayEffect(runningDialog.CurrentDialogObject.OnOpen, 1f, false);
                runningDialog.OpenParticlesShown = true;
            }


            if (dialogStringEntry.BeatboxIndex >= 0)
            {
                // Waits one and a half fade-ins before unmuting the voice; with FadeInTime 0.4
                // that is 0.6 seconds. The current entry is checked again afterwards.
                yield return new WaitForSeconds(fadeInTime + (fadeInTime/2f));
                if (runningDialog.CurrentIndex >= runningDialog.DialogEntry.DialogStringEntries.Length ||
                    dialogStringEntry != runningDialog.DialogEntry.DialogStringEntries[runningDialog.CurrentIndex])
                    yield break;

                _beatboxConfig[dialogStringEntry.BeatboxIndex].Track.Unmute(this);
            }      
        }

        // Recorded only after reuse or a completed show; the early exits leave the previous
        // values.
        runningDialog.LastBeatboxIndex = dialogStringEntry.BeatboxIndex;
        runningDialog.LastDisplayPosition = displayPositionParent;
        runningDialog.LastDialogPrefab = dialogStringEntry.DialogPrefab;
    }

    /// <summary>
    /// A null first display position ends the dialog at once without showing or hiding anything.
    /// </summary>
    private void NextDialogEntry(DialogHolder runningDialog)
    {
        if (runningDialog.DisplayPositions[0] == null)
        {
            runningDialog.Done = true;
            return;
        }

        HideLastDialogObject(runningDialog);
        ShowNextDialog(runningDialog);


        // After advancing, time-based dialogs and Empty entries load the new entry's DisplayTime;
        // a finished time-based dialog is skipped so the index is not read out of range.
        if ((runningDialog.DialogEntry.Type == DialogEntry.DialogType.TimeBased && !runningDialog.Done) ||
            (runningDialog.Empty && runningDialog.CurrentIndex < runningDialog.DialogEntry.DialogStringEntries.Length))
            runningDialog.RemainingDialogTime =
                runningDialog.DialogEntry.DialogStringEntries[runningDialog.CurrentIndex].DisplayTime;
    }

    private void ShowNextDialog(DialogHolder runningDialog)
    {
        // At the end a looping dialog wraps to entry 0 and never becomes Done.
        runningDialog.CurrentIndex++;
        if (runningDialog.CurrentIndex >= runningDialog.DialogEntry.DialogStringEntries.Length)
        {
            if (runningDialog.Loop)
                runningDialog.CurrentIndex = 0;
            else
            {
                runningDialog.Done = true;
                return;
            }
        }

        var dialogStringEntry = runningDialog.DialogEntry.DialogStringEntries[runningDialog.CurrentIndex];

        var delay = _inputBasedDialogNextDelay;

        // "Empty" is a reserved id meaning a silent pause instead of a bubble.
        if (dialogStringEntry.DialogStringId != "Empty")
        {
            // The coroutine returns at its first wait, so the bubble may appear frames later.
            StartCoroutine(InstantiateAndShowDialog(runningDialog, dialogStringEntry, delay, _nextDialogShowDelay, runningDialog.Empty));

            if (dialogStringEntry.ForceDelay > 0f)
            {
                delay = dialogStringEntry.ForceDelay;
            }

            runningDialog.Empty = false;
        }
        else
        {
            runningDialog.Empty = true;
            runningDialog.LastDialogPrefab = null;
        }

        // Input-based dialogs wait ForceDelay when positive, otherwise the default; Empty entries
        // always get the default.
        if (runningDialog.DialogEntry.Type == DialogEntry.DialogType.InputBased)
            runningDialog.DelayNext = delay;
    }

    /// <summary>
    /// Mutes the current entry's beatbox and passes its DialogTrigger to TriggerFunc, then closes
    /// the bubble unless the next entry shares its display position, beatbox index and prefab, in
    /// which case it stays for reuse.
    /// </summary>
    private void HideLastDialogObject(DialogHolder runningDialog, bool cleanup = false)
    {
        if (runningDialog.CurrentIndex >= 0 && runningDialog.CurrentIndex < runningDialog.DialogEntry.DialogStringEntries.Length)
        {
            var lastDisplayed = runningDialog.DialogEntry.DialogStringEntries[runningDialog.CurrentIndex];
            if (lastDisplayed.BeatboxIndex >= 0)
            {
                _beatboxConfig[lastDisplayed.BeatboxIndex].Track.Mute(this);
            }

            var dialogTrigger = lastDisplayed.DialogTrigger;
            if (!string.IsNullOrEmpty(dialogTrigger) && runningDialog.TriggerFunc != null)
                runningDialog.TriggerFunc(dialogTrigger);
        }
        

        // With no bubble, as after an Empty entry, only the mute and trigger above run.
        if (runningDialog.CurrentDialogObject == null)
            return;

        // The last entry always closes its bubble, so a looping dialog recreates one for entry 0.
        var shouldBeDestroyed = runningDialog.CurrentIndex == runningDialog.DialogEntry.DialogStringEntries.Length - 1;

        DialogStringEntry nextDialogString = null;
        Transform nextDisplay = null;
        if (!shouldBeDestroyed)
        {
            nextDialogString = runningDialog.DialogEntry.DialogStringEntries[runningDialog.CurrentIndex + 1];
            // An out-of-range position leaves nextDisplay null, which differs from the last
            // position whenever a bubble was placed.
            if (nextDialogString.DisplayPosition >= 0 &&
                nextDialogString.DisplayPosition < runningDialog.DisplayPositions.Length)
                nextDisplay = runningDialog.DisplayPositions[nextDialogString.DisplayPosition];
        }

        if (shouldBeDestroyed || runningDialog.LastDisplayPosition != nextDisplay || runningDialog.LastBeatboxIndex != nextDialogString.BeatboxIndex ||
            runningDialog.LastDialogPrefab != nextDialogString.DialogPrefab || cleanup ||
            runningDialog.CurrentIndex == runningDialog.DialogEntry.DialogStringEntries.Length - 1)
        {
            runningDialog.CurrentDialogObject.ShowParticleEffect(runningDialog.DialogEntry.FadeOutTime);
            if (!_standAlone)
                AudioSequencer.Instance.PlayEffect(runningDialog.CurrentDialogObject.OnClose, 1f, false);

            // Destruction is delayed by FadeOutTime so the close effect can play;
            // CurrentDialogObject still refers to it until replaced.
            Destroy(runningDialog.CurrentDialogObject.gameObject, runningDialog.DialogEntry.FadeOutTime);
            // Clearing this makes the next InstantiateAndShowDialog call take the new-bubble
            // branch.
            runningDialog.LastDisplayPosition = null;
        }
    }
}

/*
 * Saves and restores how far a monster has travelled along its spline, and, while it has not
 * finished, the state of the camera that follows a spline. The SplineMover is cached in Start
 * before the base class registers with SaveManager. Load stops the mover and applies the saved
 * values 0.1 seconds later. When camera data was saved, Load first triggers the camera spline move
 * and enters the follow-spline camera state directly, then sets the camera positions.
 */
using MiveRix;
using Evtevo.TriggerSystem;
using UnityEngine;

public class MonsterSaveLoad : SaveLoadBase, ICheckpointField
{
    [SerializeField]
    private HSMCameraMoveOnSpline _moveOnSplineTrigger;

    [SerializeField]
    private Checkpoint _checkpoint;

    private SplineMover _splineMover;

    [InspectorReadOnly]
    [SerializeField]
    private int _checkpointIndex = -1;

    public int CheckpointIndex
    {
        get
        {
            return _checkpointIndex;
        }
        set
        {
            _checkpointIndex = value;
        }
    }

    public Checkpoint Checkpoint
    {
        get
        {
            return _checkpoint;
        }
    }

    protected override void Start()
    {
        _splineMover = GetComponent<SplineMover>();
        base.Start();
    }

    public override SaveDataHolder Save()
    {
        SaveDataHolder saveDataHolder = new SaveDataHolder();
        float posNormalizedTotal = _splineMover.GetPosNormalizedTotal();
        // Logs the saved positions through Debug.LogError.
        Debug.LogError("SAVE: " + posNormalizedTotal + " - " + ((HSMCameraStateBase<HSMCameraStateFollowSpline>.Instance.SplineMover.SplineToMoveAlong != null) ? ("true - " + HSMCameraStateBase<HSMCameraStateFollowSpline>.Instance.SplineMover.GetPosNormalizedTotal()) : "false"));
        saveDataHolder.Add("monsterPos", posNormalizedTotal);
        // Camera data is only saved when the monster is short of the spline's end (below 1) and
        // the follow-spline camera has a spline.
        if (posNormalizedTotal < 1f && HSMCameraStateBase<HSMCameraStateFollowSpline>.Instance.SplineMover.SplineToMoveAlong != null)
        {
            saveDataHolder.Add("cameraPosOnSpline", HSMCameraStateBase<HSMCameraStateFollowSpline>.Instance.SplineMover.GetPosNormalizedTotal());
            saveDataHolder.Add("cameraPosReal", HSMCameraStateBase<HSMCameraStateZero>.Instance.transform.position);
        }
        return saveDataHolder;
    }

    public override void Load(SaveDataHolder savedData, bool fromCheckpoint)
    {
        // A null holder or an inactive object leaves the monster untouched.
        if (savedData == null || !base.gameObject.activeSelf)
        {
            return;
        }
        // The mover stays disabled during the 0.1-second delay. It is only re-enabled when the
        // saved position is below 1, so a monster saved at the end stays stopped.
        _splineMover.enabled = false;
        this.DelayExec(0.1f, delegate
        {
            float monsterPos = savedData.GetFloat("monsterPos");
            _splineMover.SetPosNormalizedTotal(monsterPos);
            if (monsterPos < 1f)
            {
                Debug.LogError("LOAD: " + monsterPos + " - " + (savedData.ContainsKey("cameraPosReal") ? ("true - " + savedData.GetFloat("cameraPosOnSpline")) : "false"));
                // cameraPosReal is the marker for camera data; its presence implies
                // cameraPosOnSpline was saved as well.
                if (savedData.ContainsKey("cameraPosReal"))
                {
                    _moveOnSplineTrigger.Trigger();
                    HSMCameraStateBase<HSMCameraStateFollowSpline>.Instance.SpecialDirectEnter();
                    // The camera position is written after SpecialDirectEnter, and the spline
                    // position last.
                    HSMCameraStateBase<HSMCameraStateZero>.Instance.transform.position = savedData.GetVector3("cameraPosReal");
                    HSMCameraStateBase<HSMCameraStateFollowSpline>.Instance.SplineMover.SetPosNormalizedTotal(savedData.GetFloat("cameraPosOnSpline"));
                }
                _splineMover.enabled = true;
            }
        });
    }
}

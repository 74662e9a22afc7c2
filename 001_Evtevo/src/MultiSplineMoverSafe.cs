/*
 * Moves a SplineMover across a list of Bezier curves selected by index through Advance, and steps
 * it forward in beat-timed jumps. Advance points the mover at the chosen curve, resets it to the
 * start and enables it. After that, every beat from the registered AudioTrack eases the mover
 * forward by one of the curve's TotalJumps equal steps over one beat. Reaching the spline end
 * triggers that curve's OnEndReached object. Save and Load persist the current index and end flag
 * as they are, so a restore resumes on the same curve.
 */
using System.Collections;
using Evtevo.TriggerSystem;
using UnityEngine;
using MiveRix;

public class MultiSplineMoverSafe : Action, IAudioBeatObserver, ISaveLoad
{
    /// <summary>
    /// One stage of the path: the curve to follow, the object triggered at its end, and how many
    /// beat jumps divide its normalized length.
    /// </summary>
    [System.Serializable]
    [ReferenceCheckable]
    public class MultiSplineHolder
    {
        [SerializeField]
        public BezierCurve Curve;

        [SerializeField]
        public GameObject OnEndReached;

        [SerializeField]
        public int TotalJumps;
    }

    [SerializeField]
    private AnimationCurve _jumpAnim;

    [SerializeField]
    private SplineMover _splineMover;

    [SerializeField]
    private MultiSplineHolder[] _multiSplines;

    [SerializeField]
    private AudioTrack _track;

    [InspectorReadOnly]
    [SerializeField]
    private int _saveLoadId;

    [SerializeField, InspectorComment("A higher number means this will be loaded later.")]
    private int _loadPriority;

    /// <summary>
    /// Is -1 until Advance selects a curve; after that it indexes the holder in use.
    /// </summary>
    [InspectorReadOnly]
    [SerializeField]
    private int _currentIndex = -1;

    /// <summary>
    /// Index of the jump in progress; it is reset to -1 so that the first beat's increment makes it
    /// 0.
    /// </summary>
    [InspectorReadOnly]
    [SerializeField]
    private int _currentJump = -1;

    /// <summary>
    /// Duration of one jump in seconds, copied from the sequencer's beat time once at Start.
    /// </summary>
    private float _jumpTime = 0;
    private bool _splineEndReached;

    private void Start()
    {
        SaveManager.Register(this);
        this._jumpTime = AudioSequencer.Instance.BeatTime;
        this._splineMover.OnSplineEnd += this.SplineMoverOnOnSplineEnd;
    }

    public void OnEnable()
    {
        if(this._track != null)
            this._track.Register(this);
    }

    public void OnDisable()
    {
        if(this._track != null)
            this._track.Remove(this);
    }

    /// <summary>
    /// Moves straight to toIndex with no ordering rule, so an earlier index or the current one
    /// restarts that curve from its start.
    /// </summary>
    public void Advance(int toIndex, MonoBehaviour source)
    {
        this.MoveOn(toIndex);
    }

    /// <summary>
    /// Generic triggering only logs an error; movement has to come through Advance.
    /// </summary>
    public override void Trigger()
    {
        Debug.LogError("This script should not be triggered!", this.gameObject);
    }

    public void Jump()
    {
        this._currentJump++;
        this.StartCoroutine(this.UpdateJump());
    }

    /// <summary>
    /// Clears the end flag and jump index before switching curves, so beats and saves apply to the
    /// new curve.
    /// </summary>
    void MoveOn(int toIndex)
    {
        this._splineEndReached = false;
        this._currentJump = -1;
        this._currentIndex = toIndex;
        MultiSplineHolder multiSpline = this._multiSplines[this._currentIndex];
        this._splineMover.SplineToMoveAlong = multiSpline.Curve;
        this._splineMover.ResetToStart();
        this._splineMover.enabled = true;
    }

    /// <summary>
    /// Handler for the mover's OnSplineEnd event: it flags the curve as finished for Save and fires
    /// the current holder's OnEndReached target.
    /// </summary>
    void SplineMoverOnOnSplineEnd()
    {
        this._splineEndReached = true;
        MultiSplineHolder multiSpline = this._multiSplines[this._currentIndex];
        TriggerUtility.Trigger(multiSpline.OnEndReached, this);
    }

    /// <summary>
    /// Eases one jump over _jumpTime seconds, with TotalJumps held as a float so the divisions
    /// below are fractional.
    /// </summary>
    private IEnumerator UpdateJump()
    {
        float time = 0;
        float totalJumps = this._multiSplines[this._currentIndex].TotalJumps;
        while((time += Time.deltaTime) <= this._jumpTime)
        {
            float curValue = this._jumpAnim.Evaluate(time / this._jumpTime);
            // For example, with 5 jumps, _currentJump 2 and a curve value of 1, the position is
            // 0.4 + 0.2 = 0.6 of the whole spline.
            float normalizedPos = ((this._currentJump) / totalJumps) + (curValue / totalJumps);
            this._splineMover.SetPosNormalizedTotal(normalizedPos);
            yield return null;
        }
    }

    /// <summary>
    /// beat % 1 is 0 for every integer, so any beat starts a jump while the mover is enabled.
    /// </summary>
    public void OnAudioBeat(int beat)
    {
        if(beat % 1 == 0 && this._splineMover.enabled)
            this.Jump();
    }

    #region ISaveLoad Members

    public int LoadPriority { get { return this._loadPriority; } set { this._loadPriority = value; } }

    public int SaveLoadID { get { return this._saveLoadId; } set { this._saveLoadId = value; } }

    /// <summary>
    /// Stores the index as it is, including -1 when no curve has been chosen.
    /// </summary>
    public SaveDataHolder Save()
    {
        SaveDataHolder ret = new SaveDataHolder();
        ret.Add("index", this._currentIndex);
        ret.Add("endreached", this._splineEndReached);
        return ret;
    }

    public void Load(SaveDataHolder savedData, bool fromCheckpoint)
    {
        // A saved index of -1 means nothing had started, so the remaining state is left untouched.
        this._currentIndex = savedData.GetInt("index");
        if(this._currentIndex == -1)
            return;
        MultiSplineHolder multiSpline = this._multiSplines[this._currentIndex];
        this._splineMover.SplineToMoveAlong = multiSpline.Curve;
        this._splineEndReached = savedData.GetBool("endreached");
        if(this._splineEndReached)
        {
            // Places the mover just short of the end of the finished curve without enabling it
            // here.
            this._splineMover.SetPosNormalizedTotal(0.999f);
        }
        else
        {
            // An unfinished curve restarts from its beginning, with the jump index reset.
            this._currentJump = -1;
            this._splineMover.ResetToStart();
            this._splineMover.enabled = true;
        }
    }

    #endregion
}

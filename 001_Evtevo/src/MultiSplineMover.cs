/*
 * Moves a SplineMover along a series of Bezier curves, one curve per Trigger call, and advances it
 * in beat-timed jumps. Each trigger selects the next holder, points the mover at its curve, resets
 * the mover to the start and enables it. After that, every beat from the registered AudioTrack
 * starts a coroutine that eases the mover forward by one of the curve's TotalJumps equal steps
 * over one beat. When the mover reports the end of the spline, the holder's OnEndReached object is
 * triggered. SaveManager persists the curve index and an end-reached flag.
 */
using System.Collections;
using Evtevo.TriggerSystem;
using UnityEngine;
using MiveRix;

public class MultiSplineMover : Action, IAudioBeatObserver, ISaveLoad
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

    /// <summary>
    /// Easing for a single jump, sampled from 0 to 1 over one beat time. Its output is the fraction
    /// of one jump step covered, so an output of 1 lands on the next step boundary.
    /// </summary>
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
    /// When set, a curve whose end has not been reached is saved as the previous index with the end
    /// flag false, so loading restarts that earlier curve from its start.
    /// </summary>
    [SerializeField]
    private bool _onlySaveWhenEndReached;

    /// <summary>
    /// Is -1 until the first curve is selected; after that it indexes the holder in use.
    /// </summary>
    [InspectorReadOnly]
    [SerializeField]
    private int _currentIndex = -1;

    /// <summary>
    /// Index of the jump in progress on the current curve. It is reset to -1 so that the first
    /// beat's increment makes it 0, covering the span from 0 to 1/TotalJumps.
    /// </summary>
    [InspectorReadOnly]
    [SerializeField]
    private int _currentJump = -1;

    /// <summary>
    /// Duration of one jump in seconds, equal to the sequencer's beat time.
    /// </summary>
    private float _jumpTime = 0;
    private bool _splineEndReached;

    private void Start()
    {
        SaveManager.Register(this);
        // Read only once here, so a later change to BeatTime does not change the jump length.
        this._jumpTime = AudioSequencer.Instance.BeatTime;
        this._splineMover.OnSplineEnd += this.SplineMoverOnOnSplineEnd;
    }

    /// <summary>
    /// Beats are received only while enabled, and this registration is matched by the removal in
    /// OnDisable; with no track assigned, nothing is registered.
    /// </summary>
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

    public override void Trigger()
    {
        this.MoveOn();
    }

    public void Jump()
    {
        this._currentJump++;
        this.StartCoroutine(this.UpdateJump());
    }

    void MoveOn()
    {
        // Ignores triggers once the last holder is in use; with three holders, 2 + 1 == 3 returns.
        // An empty array also returns, since -1 + 1 == 0.
        if(this._currentIndex + 1 == this._multiSplines.Length)
            return;

        this._splineEndReached = false;
        this._currentJump = -1;
        // The pre-increment moves to the next holder before it is read, so the first trigger
        // selects index 0.
        MultiSplineHolder multiSpline = this._multiSplines[++this._currentIndex];
        this._splineMover.SplineToMoveAlong = multiSpline.Curve;
        this._splineMover.ResetToStart();
        this._splineMover.enabled = true;
    }

    /// <summary>
    /// Handler for the mover's OnSplineEnd event: it flags the curve as finished, which Save
    /// records, and fires the holder's OnEndReached target.
    /// </summary>
    void SplineMoverOnOnSplineEnd()
    {
        this._splineEndReached = true;
        MultiSplineHolder multiSpline = this._multiSplines[this._currentIndex];
        TriggerUtility.Trigger(multiSpline.OnEndReached, this);
    }

    private IEnumerator UpdateJump()
    {
        float time = 0;
        // Reading TotalJumps into a float keeps both divisions below fractional; with integer
        // division, 1/4 would be 0.
        float totalJumps = this._multiSplines[this._currentIndex].TotalJumps;
        while((time += Time.deltaTime) <= this._jumpTime)
        {
            float curValue = this._jumpAnim.Evaluate(time / this._jumpTime);
            // For example, with 4 jumps, _currentJump 1 and a curve value of 0.5, the position is
            // 0.25 + 0.125 = 0.375 of the whole spline.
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

    public SaveDataHolder Save()
    {
        SaveDataHolder ret = new SaveDataHolder();
        if(this._onlySaveWhenEndReached)
        {
            if(this._splineEndReached)
            {
                ret.Add("index", this._currentIndex);
                ret.Add("endreached", this._splineEndReached);
            }
            else
            {
                // Example: partway along curve 2, this saves index 1 with the end flag false. If
                // nothing has started yet, it saves -2.
                ret.Add("index", this._currentIndex - 1);
                ret.Add("endreached", this._splineEndReached);
            }
        }
        else
        {
            ret.Add("index", this._currentIndex);
            ret.Add("endreached", this._splineEndReached);
        }
        Debug.Log("MultiSplineMover Save: " + this._currentIndex + " - " + this._splineEndReached);
        return ret;
    }

    public void Load(SaveDataHolder savedData, bool fromCheckpoint)
    {
        Debug.Log("MultiSplineMover Load: " + savedData.GetInt("index") + " - " + savedData.GetBool("endreached"));
        // Raises any saved index below -1, such as the -2 written above, to -1, which means no
        // curve has started; in that case nothing else is restored.
        this._currentIndex = Mathf.Max(savedData.GetInt("index"), -1);
        if(this._currentIndex == -1)
            return;
        MultiSplineHolder multiSpline = this._multiSplines[this._currentIndex];
        this._splineMover.SplineToMoveAlong = multiSpline.Curve;
        if(savedData.GetBool("endreached"))
        {
            // Places the mover just short of the end of the restored curve without enabling it
            // here.
            this._splineMover.SetPosNormalizedTotal(0.999f);
            this._splineEndReached = true;
        }
        else
        {
            // An unfinished curve restarts from its beginning, with the jump index reset so the
            // next beat begins at step 0.
            this._currentJump = -1;
            this._splineMover.ResetToStart();
            this._splineMover.enabled = true;
        }
    }

    #endregion
}

/*
 * Switches the player between Beatbuddy and Beatmobile, timed to the music. A touch or Trigger
 * starts WaitForStart, which makes the player invulnerable, keeps only selected tracks in the
 * sequencer and shows a beat countdown through static events. When the sequencer calls back, the
 * screen fades out, StartTransfer swaps the form at full fade, and a fade-in is scheduled to end
 * with the transfer span. A second sequencer reset calls Finished, which restores colliders, input
 * and vulnerability two frames later. _transferState blocks a new transfer until the state returns
 * to Idle.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Evtevo.TriggerSystem;
using UnityEngine;

public class PlayerStateTransfer : Evtevo.TriggerSystem.Action
{
    [Serializable, ReferenceCheckable]
    public class AudioTrackHolder
    {
        public AudioTrack AudioTrack;
        public float Volume = 1.0f;
    }

    [SerializeField]
    private bool _debug;

    [SerializeField]
	private AudioTrack _audioTrackToPlayDuringTransfer;

    [SerializeField]
    private int _transferDurationInBeats = 4;

    /// <summary>
    /// Durations in the same time unit as Time.deltaTime. At 0.3, alpha changes by about 3.33 per
    /// unit.
    /// </summary>
    private float _fadeOutTime = 0.3f;
    private float _fadeInTime = 0.3f;

    [SerializeField]
    private List<AudioTrack> _audioTracksToNotStopOnTransfer = new List<AudioTrack>();

    [HideInInspector, SerializeField]
    private List<AudioTrack> _audioTracksToStartAfterTransfer = new List<AudioTrack>();

    [SerializeField, HideInInspector]
    private List<AudioTrackHolder> _audioTracksToStartAfterTransferWithVolume = new List<AudioTrackHolder>();

    [SerializeField]
    private List<AudioTrack> _audioTracksToUnmuteOnTransfer = new List<AudioTrack>();


    [SerializeField]
    private bool _resetBreak = true;
    [SerializeField]
    private Transform _position;

    private Texture2D _fadeTexture;
    private float _textureAlpha = 0;

    [SerializeField]
    private PlayerState _changeToPlayerState = PlayerState.Beatbuddy;

    [SerializeField]
    private GameObject _onTransferStart = null;

    [SerializeField]
    private GameObject _onTransfer = null;

    [SerializeField]
    private GameObject _onTransferFinished = null;

    [SerializeField]
    private GameObject _onPlayerTouch = null;

    /// <summary>
    /// Never reassigned in this class, so StartTransfer always teleports to _position.
    /// </summary>
    private bool _changePlayerPosition = true;

    public List<AudioTrack> AudioTracksToStartAfterTransfer { get { return _audioTracksToStartAfterTransfer; } set { _audioTracksToStartAfterTransfer = value; } }

    public List<AudioTrackHolder> AudioTracksToStartAfterTransferWithVolume { get { return _audioTracksToStartAfterTransferWithVolume; } set { _audioTracksToStartAfterTransferWithVolume = value; } }

    public static event Action<int> DisplayCountdown;
    private static void OnDisplayCountdown(int timeLeft)
    {
        var handler = DisplayCountdown;

        if (handler != null)
            handler(timeLeft);
    }

    public static event System.Action HideCountdown;
    private static void OnHideCountdown()
    {
        var handler = HideCountdown;

        if (handler != null)
            handler();
    }

    public static event Action<float> Fade;
    private static void OnFade(float alpha)
    {
        var handler = Fade;

        if (handler != null)
            handler(alpha);
    }

    public static event System.Action FadeAnimStart;
    private static void OnFadeAnimStart()
    {
        var handler = FadeAnimStart;

        if (handler != null)
            handler();
    }

	/// <summary>
	/// Marks the teleport target with a translucent sphere of radius 4.
	/// </summary>
	void OnDrawGizmos()
	{
        if (_position == null)
            return;

        Gizmos.color = new Color(1f, 0.9215686f, 0.01568628f, 0.2f);
        Gizmos.DrawSphere (_position.position, 4);

	}

    void OnTriggerEnter(Collider other)
    {
        // Starts only when the touching form is the opposite of the target form and no transfer is
        // running. This is the same check Trigger makes against PlayerInteractions.State.
        if (other.gameObject == PlayerInteractions.Instance.Beatbuddy && _changeToPlayerState == PlayerState.Beatmobile &&
           _transferState == TransferState.Idle)
        {
            TriggerUtility.Trigger(_onPlayerTouch, this);
            StartWaitForStart();
        }
        else if (other.gameObject == PlayerInteractions.Instance.Beatmobile && _changeToPlayerState == PlayerState.Beatbuddy &&
                _transferState == TransferState.Idle)
        {
            TriggerUtility.Trigger(_onPlayerTouch, this);
            StartWaitForStart();
        }
    }

    void Start()
    {
        // Both StartWaitForStart lists are built from this list, so null entries are stripped once
        // here.
        if(_audioTracksToNotStopOnTransfer.Contains(null))
        {
            Debug.LogError("Player State Transfer; Audio Track null, Removing it", gameObject);
            _audioTracksToNotStopOnTransfer.RemoveAll(o => o == null);
        }
    }

    void OnDestroy()
    {
        if (_fadeTexture != null)
            Destroy(_fadeTexture);
    }

    void OnEnable()
    {
        // The subscription is paired with OnDisable, so a disabled transfer gets no beat callbacks
        // for its countdown.
        AudioSequencer.AddBeatEvent(OnBeatCount);
    }

    void OnDisable()
    {
        AudioSequencer.RemoveBeatEvent(OnBeatCount);
    }

    enum TransferState
    {
        Idle,
        WaitForStart,
        FadeOut,
        Transfer,
        FadeIn
    }

    private TransferState _transferState = TransferState.Idle;
    private int _beatsleft = 0;

    public override void Trigger()
    {
        if (PlayerInteractions.Instance.State == PlayerState.Beatbuddy && _changeToPlayerState == PlayerState.Beatmobile &&
           _transferState == TransferState.Idle)
        {
            StartWaitForStart();
        }
        else if (PlayerInteractions.Instance.State == PlayerState.Beatmobile && _changeToPlayerState == PlayerState.Beatbuddy &&
                _transferState == TransferState.Idle)
        {
            StartWaitForStart();
        }
    }

    /// <summary>
    /// Hides the countdown and starts the fade-out right away. The fade-in starts later so that it
    /// ends as the transfer span ends. For example, BeatTime 0.5 and 4 beats give 0.5*4−0.3 = 1.7.
    /// </summary>
    private void OnTransferAudioStart(int beat)
    {
        UpdateBeatsLeftText(true);

        if (!_resetBreak)
            AudioSequencer.Instance.SetVolume(_audioTrackToPlayDuringTransfer, 1, 1000);

        this.DelayExec(AudioSequencer.Instance.BeatTime * _transferDurationInBeats - _fadeInTime, StartFadeIn);
        StartFadeOut();


		TriggerUtility.Trigger (_onTransferStart, this);
    }

    private IEnumerator DoFadeIn()
    {
        _textureAlpha = 1;
        float alphaPerSecond = 1.0f / _fadeInTime;

        // The last step can overshoot below zero, so alpha is clamped to 0 and published once more
        // after the loop.
        while (_textureAlpha > 0)
        {
            _textureAlpha -= Time.deltaTime * alphaPerSecond;
            OnFade(_textureAlpha);

            yield return null;
        }

        _textureAlpha = 0;
        OnFade(_textureAlpha);
    }

    private IEnumerator DoFadeOut()
    {
        _textureAlpha = 0;
        float alphaPerSecond = 1.0f / _fadeOutTime;

        while (_textureAlpha < 1)
        {
            _textureAlpha += Time.deltaTime * alphaPerSecond;
            OnFade(_textureAlpha);

            yield return null;
        }

        // The swap happens only once the screen is fully covered.
        _textureAlpha = 1;
        OnFade(_textureAlpha);

        StartTransfer();
        OnFadeAnimStart();
    }

    private void Finished()
    {
        // Idle is set at once so that another transfer can start. Colliders, input and
        // vulnerability return only after DelayedEnablenput's two frames.
        this.DelayExec(0, DelayedEnablenput);
        _transferState = TransferState.Idle;

        TriggerUtility.Trigger(_onTransferFinished, this);
    }

    private IEnumerator DelayedEnablenput()
    {
        yield return null;
        yield return null;

        PlayerInteractions.Instance.Beatmobile.collider.enabled = true;
        PlayerInteractions.Instance.Beatbuddy.collider.enabled = true;

        PlayerInteractions.Instance.RespondToInputForces(true);

        Singleton<PlayerPollingStation>.Instance.PlayerValues.Set(PlayerValuesPollingTypeBool.Invulnerable, false, this);
    }

    /// <summary>
    /// Input forces stay off while the camera is reset to look straight down and input directions
    /// are recomputed. DelayedEnablenput turns them back on.
    /// </summary>
    private void StartFadeIn()
    {
        Debug.Log("StartFadeIN");

        PlayerInteractions.Instance.RespondToInputForces(false);
        
        Camera.main.transform.rotation = Quaternion.Euler(90, 0, 0);
        InputDeviceManager.UpdateInputDirections();

        this.DelayExec(0, DoFadeIn);

        _transferState = TransferState.FadeIn;
    }

    private void StartFadeOut()
    {
        Debug.Log("StartFadeOUT");

        StartCoroutine(DoFadeOut());

        _transferState = TransferState.FadeOut;
    }

    private void StartTransfer()
    {
        // A dead player skips the swap. The scheduled fade-in and Finished still run.
        if (Singleton<PlayerPollingStation>.Instance.PlayerValues.Get(PlayerValuesPollingTypeBool.IsDead, this))
            return;

        // Runs while the screen is fully faded.
        System.GC.Collect();
        
        Debug.Log("StartTRANSFER");

        TriggerUtility.Trigger(_onTransfer, this);

        // Captured before switching so that the new form appears where the old one stood.
        Vector3 prevPos = PlayerInteractions.Instance.Player.transform.position;

        // if input is touch, then cancel all tap movement on touchinput to prevent fighting of input
        if (InputDeviceManager.IsTouch)
            Singleton<TouchInputManager>.Instance.CancelTapMovement();

        if (_changeToPlayerState == PlayerState.Beatbuddy)
        {
            PlayerInteractions.Instance.Beatbuddy.collider.enabled = false;
            PlayerInteractions.Instance.SwitchToBeatBuddy();

            PlayerInteractions.Instance.Beatbuddy.transform.position = prevPos;
        }
        else
        {
            PlayerInteractions.Instance.Beatmobile.collider.enabled = false;
            PlayerInteractions.Instance.SwitchToBeatMobile();

            PlayerInteractions.Instance.Beatmobile.transform.position = prevPos;
        }

        if (_changePlayerPosition)
        {
            prevPos = _position.position;
            PlayerInteractions.Instance.TeleportPlayer(_position.position);
        }

        foreach (var track in _audioTracksToUnmuteOnTransfer)
        {
            track.Unmute(this);
        }

        var cameraPos = Camera.main.transform.position;

        // The camera keeps its height but recentres on the teleport target over x and z.
        Camera.main.transform.position = new Vector3(prevPos.x, cameraPos.y, prevPos.z);

        // The new form starts at full health with both collision flags cleared.
        Singleton<PlayerPollingStation>.Instance.PlayerValues.Set(PlayerValuesPollingTypeFloat.Health, PlayerInteractions.Instance.MaxHealthPoints, this);
        Singleton<PlayerPollingStation>.Instance.PlayerValues.Set(PlayerValuesPollingTypeBool.IsCollisionDetected, false, this);
        Singleton<PlayerPollingStation>.Instance.PlayerValues.Set(PlayerValuesPollingTypeBool.IsCollisionDetectedExternalyTriggered, false, this);


        _transferState = TransferState.Transfer;
    }

    private void StartWaitForStart()
    {
        Singleton<PlayerPollingStation>.Instance.PlayerValues.Set(PlayerValuesPollingTypeBool.Invulnerable, true, this);
        _transferState = TransferState.WaitForStart;

        // Tracks left playing during the wait: those marked to keep plus the transfer track.
        List<AudioTrack> tracks = new List<AudioTrack>(_audioTracksToNotStopOnTransfer);
        tracks.Add(_audioTrackToPlayDuringTransfer);

        // Tracks resumed after the transfer: the volume-holder tracks plus the kept tracks. Their
        // volumes are applied after the second Reset.
        List<AudioTrack> audioTracksToStartAfterTransfer = new List<AudioTrack>(AudioTracksToStartAfterTransferWithVolume.Select(o => o.AudioTrack));
        audioTracksToStartAfterTransfer.AddRange(_audioTracksToNotStopOnTransfer);

        AudioSequencer.Instance.Reset(tracks, () =>
        {
            OnTransferAudioStart(0);

            AudioSequencer.Instance.Reset(audioTracksToStartAfterTransfer, Finished, (uint)_transferDurationInBeats);

            foreach (var audioHolder in _audioTracksToStartAfterTransferWithVolume)
            {
                float vol = audioHolder.Volume;
                audioHolder.AudioTrack.SetVolume(vol);
            }

        }, 4);

        UpdateBeatsLeftText();
    }

    private void OnBeatCount(int beat)
    {
        // Counts down within each group of 4 beats. Beat 5 gives 4−1 = 3, and beat 8 gives 4−0 =
        // 4, which is shown as 0.
        _beatsleft = 4 - (beat % 4);
        if (_beatsleft == 4)
            _beatsleft = 0;

        UpdateBeatsLeftText();
    }


    private void UpdateBeatsLeftText(bool reset = false)
    {
        if(reset)
        {
            OnHideCountdown();
            return;
        }

        if (_debug)
            Debug.Log(_transferState + " - " + _beatsleft);

        // The countdown is shown only while waiting to start. A reset hides it regardless of
        // state.
        if (_transferState != TransferState.WaitForStart)
            return;

        OnDisplayCountdown(_beatsleft);
    }
}

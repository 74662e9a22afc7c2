/*
 * Drives the end of a level in step with the music beat. Trigger is called directly or when the
 * player enters this collider while Idle. It stops the level timer, disables the pause manager,
 * registers with CompleteScreenGUI, unlocks chapter index ChapterCount - 1 of the active level and
 * moves to Triggered. OnAudioBeat then starts the transfer on the chosen beat of the bar and
 * counts down the transfer beats before raising LevelEnd and parking in Waiting. LoadNextLevel,
 * which is called separately, loads the outro scene, the menu or the next chapter.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

public class LevelComplete : Evtevo.TriggerSystem.Action {
    /// <summary>
    /// Within this class the states advance Idle, Triggered, WaitForComplete, Waiting. Only Idle
    /// lets the collider start the sequence.
    /// </summary>
    private enum LevelCompleteState {
        Idle,

        Triggered,

        WaitForComplete,

        Complete,

        /// <summary>
        /// Prevent a level-ending to be triggered twice by waiting and not ending while in this state
        /// using an extra state is more safe than looking up a bool, since this only works till the
        /// target-scene has replaced the current one and all dependencies/references will be lost then
        /// </summary>
        Waiting
    }

    [SerializeField]
    private AudioTrack _audioTrackToPlayDuringTransfer;

    [SerializeField]
    [InspectorComment( "Overrides Level you put into Level to Load", 0.8f, 0.8f, 0.8f )]
    private bool _showOutroVideo;

    /// <summary>
    /// Position within a four-beat bar, compared against beat % 4.
    /// </summary>
    [SerializeField]
    private int _startOnWhichBeat = 4;

    [SerializeField]
    private int _transferDurationInBeats = 4;

    [SerializeField]
    private List<AudioTrack> _audioTracksToNotStopOnTransfer = new List<AudioTrack>();

    [SerializeField]
    private List<AudioTrack> _audioTracksToStartAfterTransfer = new List<AudioTrack>();

    [SerializeField]
    private float _timeToChangeLevel = 1f;

    [SerializeField]
    private string _levelToLoad = string.Empty;

    [SerializeField]
    private AudioEffect _effect;

    [SerializeField]
    private GameObject _onTransferStart;

    [SerializeField]
    private GameObject _onTransferFinished;

    [SerializeField]
    private bool _backToMenu;

    [SerializeField]
    [InspectorReadOnly]
    private string _outroVideo = "Outro_Video";

    [SerializeField]
    [InspectorReadOnly]
    private string _outroVideoMobile = "Outro_Mobile";

    public event Action LevelEnd;

    public event Action FadeOut;

    private LevelCompleteState _state;

    private int _remainaingBeatsUntilFinished;

    private GameObject _playerObject;

    private DepthOfFieldScatter _depthOfField;

    public float TimeToChangeLevel {
        get {
            return _timeToChangeLevel;
        }
    }

    public bool ShowOutroVideo {
        get {
            return _showOutroVideo;
        }
    }

    private void OnTriggerEnter( Collider other ) {
        if( other.gameObject == PlayerInteractions.Instance.Player && _state == LevelCompleteState.Idle ) {
            Trigger();
        }
    }

    private void Start() {
        // beat % 4 never yields 4, so 4 is mapped to 0, which matches beats 0, 4, 8 and so on.
        if (_startOnWhichBeat == 4) {
            _startOnWhichBeat = 0;
        }
        // The countdown is set only here and is not reset anywhere else in this class.
        _remainaingBeatsUntilFinished = _transferDurationInBeats;
        _state = LevelCompleteState.Idle;
        _playerObject = PlayerInteractions.Instance.Player;
        _depthOfField = Camera.main.GetComponent<DepthOfFieldScatter>();
    }

    /// <summary>
    /// The beat listener exists only while the component is enabled, so a disabled component does
    /// not advance the sequence.
    /// </summary>
    private void OnEnable() {
        AudioSequencer.AddBeatEvent( OnAudioBeat );
    }

    private void OnDisable() {
        AudioSequencer.RemoveBeatEvent( OnAudioBeat );
    }

    public override void Trigger() {
        LevelTimeManager.Instance.Stop();
        PauseManager.Instance.enabled = false;
        CompleteScreenGUI.Instance.RegisterLevelComplete( this );
        ChangeState( LevelCompleteState.Triggered );
        _depthOfField.focalTransform = _playerObject.transform;
        GlobalProgressManager.Instance.SetLevelChapterUnlocked( (int)LevelProgressManager.Instance.ActiveLevel, ChapterManager.Instance.ChapterCount - 1 );
    }

    public void LoadNextLevel() {
        // A level name is required only on the chapter path.
        if( _levelToLoad == string.Empty && !ShowOutroVideo && !_backToMenu ) {
            Debug.LogError( "Level could not be loaded - String empty" );
            return;
        }

        if( PauseManager.Instance != null ) {
            SystemOverlay.SystemOverlayDeactivated -= PauseManager.Instance.PauseOff;
        }

        // Input, a time scale of 1 and the music volume setting are restored before any scene is
        // loaded.
        UICamera.AcceptInput = true;
        Time.timeScale = 1;
        AudioListener.volume = GameSettings.MusicVolume;

        if( ShowOutroVideo ) {
            Debug.Log( "Loading Outro Video" );
            Application.LoadLevel( _outroVideoMobile );
        }
        else if( _backToMenu ) {
            Application.LoadLevel( "Level_Menus" );
        }
        else {
            Debug.Log( "Change Level" );
            // The hidden loader object survives the scene change, so the coroutine running
            // LoadChapter is not stopped along with this scene.
            var loaderObject = new GameObject();
            loaderObject.hideFlags = HideFlags.HideAndDontSave;
            DontDestroyOnLoad( loaderObject );
            var coroutineHost = loaderObject.AddComponent<MonoBehaviour>();
            coroutineHost.StartCoroutine( LoadingManager.LoadChapter( _levelToLoad, -1, 0, coroutineHost.StartCoroutine ) );
        }
    }

    public void OnAudioBeat( int beat ) {
        // For example, with _startOnWhichBeat 0 and Trigger arriving during beat 6, the transfer
        // starts on beat 8.
        if( _state == LevelCompleteState.Triggered && ( beat % 4 ) == _startOnWhichBeat) {
            PlayerInteractions.Instance.FreezePlayer( gameObject, false );
            // The rigidbody is made kinematic before MovePosition lifts the player to height 1000,
            // with x and z unchanged.
            PlayerInteractions.Instance.Player.rigidbody.isKinematic = true;
            HSMBBAnimationStateZero.Instance.enabled = false;
            var temppos = PlayerInteractions.Instance.Player.rigidbody.position;
            PlayerInteractions.Instance.Player.rigidbody.MovePosition( new Vector3( temppos.x, 1000, temppos.z ) );
            OnFadeOut();
            TriggerUtility.Trigger( _onTransferStart, this );
            Singleton<PlayerPollingStation>.Instance.PlayerValues.Set( PlayerValuesPollingTypeBool.CanMove, false, this );
            Singleton<PlayerPollingStation>.Instance.Input.Set( BBInputPollingTypeBool.IsSoundInfoModeUsable, false, this );
            AudioSequencer.Instance.StopAllExcept( _audioTracksToNotStopOnTransfer.ToList(), this );
            AudioSequencer.Instance.Play( _audioTrackToPlayDuringTransfer, this, 1f );
            // The start beat does not decrement the countdown; counting begins with the next beat.
            ChangeState( LevelCompleteState.WaitForComplete );
        }
        else if( _state == LevelCompleteState.WaitForComplete) {
            // With _transferDurationInBeats 4 and a start on beat 8, beats 9 to 12 count down to
            // 3, 2, 1 and 0. The effect plays on beat 11 and the level ends on beat 12. A duration
            // of 1 reaches 0 at once, so the effect is skipped.
            _remainaingBeatsUntilFinished--;
            switch( _remainaingBeatsUntilFinished ) {
                case 1:
                    if (_effect != null)
                        AudioSequencer.Instance.PlayEffect( _effect, 1f, false );
                    break;
                case 0:
                    AudioSequencer.Instance.Reset( _audioTracksToStartAfterTransfer );
                    TriggerUtility.Trigger( _onTransferFinished, this );
                    
                    OnLevelEnd();
                    // In Waiting, neither OnAudioBeat branch matches and the collider check fails,
                    // so the sequence cannot start again.
                    ChangeState( LevelCompleteState.Waiting );
                    break;
            }
        }
    }

    private void ChangeState( LevelCompleteState newState ) {
        _state = newState;
    }
    

    protected virtual void OnFadeOut() {
        // Copying the event to a local before the null check avoids invoking a handler list that
        // changes in between.
        Action handler = FadeOut;
        if( handler != null )
            handler();
    }

    protected virtual void OnLevelEnd() {
        Action handler = LevelEnd;
        if( handler != null )
            handler();
    }
}

/*
 * Plays one looping music track on the beat clock of an AudioSequencer and tells observers about
 * its beats, starts and MIDI notes. Init turns the loop length into DSP seconds. Play maps an
 * incoming beat to a position in the loop and hands it to the AudioSection that covers that
 * position. The sequencer's beat and audio-time updates feed UpdateAudioBeatEvent and
 * UpdateAudioNoteEvents, which notify registered observers and raise the C# events. Volume, mute,
 * pan and fades are applied to the sections, and fades run as coroutines on the sequencer. For an
 * auto track, several public members forward to a replacement track obtained from
 * AudioTrackReplacementSettings.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class AudioTrack : ScriptableObject
{
    [SerializeField]
    AudioSection[] _audioSections;
    /// <summary>
    /// Loop length in beats. Together with _loopOffset it forms the cycle length used in every beat
    /// modulo, and a value of zero makes Validate reject the track.
    /// </summary>
    [SerializeField]
    int _loopDuration;  //BEAT
    /// <summary>
    /// Lead-in beats at the start of each cycle. Beats inside the lead-in map to negative
    /// positions, which Play rejects and the beat update ignores.
    /// </summary>
    [SerializeField]
    int _loopOffset;    //BEAT
    /// <summary>
    /// Upper bound for the track volume. SetVolume scales its 0..1 input by this value clamped to
    /// 0..1, and a value of zero or below makes GetVolume report zero.
    /// </summary>
    [SerializeField]
    float _maxVolume;
    [SerializeField]
    MidiSample _midiSample;
    [SerializeField]
    bool _dontSaveStatus;
    /// <summary>
    /// When set, the track resolves a replacement track and forwards mute, volume, observer and
    /// property calls to it.
    /// </summary>
    [SerializeField]
    bool _autoTrack;

    AudioSequencer _audioSequencer;
    /// <summary>
    /// Cycle length in DSP seconds, set by Init to seconds per beat times (loop duration + loop
    /// offset).
    /// </summary>
    double _audioTrackLoopTime;
    double _audioTrackStartTime;
    int _beat;
    List<IAudioBeatObserver> _beatObservers;
    /// <summary>
    /// Earliest global beat at which Play accepts a new schedule. Play sets it to the end of the
    /// section it just started, so that section is not rescheduled while it plays.
    /// </summary>
    int _nextPossibleScheduleBeat;
    /// <summary>
    /// Null means the mute state is unset. Init turns null into false, and Reset and Stop put it
    /// back to null.
    /// </summary>
    bool? _isMuted = false;
    bool _isLooping;
    bool _isPlaying;
    bool _isValid;
    bool _isFadingIn;
    bool _isFadingOut;
    /// <summary>
    /// DSP time at which the next cycle begins. UpdateAudioNoteEvents moves this and
    /// _audioTrackStartTime forward one whole loop at a time.
    /// </summary>
    double _nextAudioTrackStartTime;
    List<IAudioNoteObserver> _noteObservers;
    /// <summary>
    /// Offset observers keyed by their offset in seconds. _noteOffsets holds the same keys as a
    /// list so they can be walked by index, and the register and remove helpers keep the two in
    /// step.
    /// </summary>
    Dictionary<float, List<IAudioNoteOffsetObserver>> _noteOffsetObservers;
    List<float> _noteOffsets;
    List<IAudioStartObserver> _startObservers;
    float? _volume;
    float _pan;
    /// <summary>
    /// DSP time of the first beat scheduled by Play. Note events stay silent until the audio clock
    /// reaches it.
    /// </summary>
    double _firstStartTime;
    /// <summary>
    /// While active, SetVolume only stores the track volume, and sections receive
    /// _soundFilterModeVolume instead.
    /// </summary>
    bool _isSoundFilterModeActive;
    float _soundFilterModeVolume;
    bool _isFadingInSFM;
    bool _isFadingOutSFM;
    /// <summary>
    /// Seconds per beat, copied from the sequencer in Init.
    /// </summary>
    double _beatTimeDsp;
    float _dynamicMaxVolume;
    float _dynamicMinVolume;
    List<MonoBehaviour> _muters = new List<MonoBehaviour>();
    List<MonoBehaviour> _unmuters = new List<MonoBehaviour>();

    #region EVENTS

    event Action<int> AudioBeat;
    event Action<int> AudioStart;
    event Action<bool> AudioMute;

    #endregion
    #region PROPERTIES

    public AudioSequencer AudioSequencer { get { return _audioSequencer; } }
    /// <summary>
    /// These properties read through ReplacementRealTrack, so on an auto track they report the
    /// replacement's state rather than this asset's.
    /// </summary>
    public List<IAudioBeatObserver> BeatObservers { get { return ReplacementRealTrack._beatObservers; } }
    public bool DontSaveStatus { get { return ReplacementRealTrack._dontSaveStatus; } }
    public float DynamicMaxVolume { get { return ReplacementRealTrack._dynamicMaxVolume; } set { ReplacementRealTrack._dynamicMaxVolume = value; } }
    public float DynamicMinVolume { get { return ReplacementRealTrack._dynamicMinVolume; } set { ReplacementRealTrack._dynamicMinVolume = value; } }
    /// <summary>
    /// A track with no sections has nothing to schedule. Play only marks it as playing so that its
    /// beat and note timing can still drive observers.
    /// </summary>
    public bool IsMechanic { get { return ReplacementRealTrack._audioSections == null || ReplacementRealTrack._audioSections.Length == 0; } }
    public bool IsMuted { get { return ReplacementRealTrack._isMuted.GetValueOrDefault(); } }
    public bool IsPlaying { get { return ReplacementRealTrack._isPlaying; } }
    public int LoopDuration { get { return ReplacementRealTrack._loopDuration; } }
    public List<IAudioNoteObserver> NoteObservers { get { return ReplacementRealTrack._noteObservers; } }
    public Dictionary<float, List<IAudioNoteOffsetObserver>> NoteOffsetObservers { get { return ReplacementRealTrack._noteOffsetObservers; } }
    public MidiNote[] Notes { get { return ReplacementRealTrack._midiSample.MidiNotes; } }
    public List<IAudioStartObserver> StartObservers { get { return ReplacementRealTrack._startObservers; } }
    /// <summary>
    /// Resolves the replacement on first use and caches it. The replacement's _autoTrackOriginal
    /// points back here so that AutoTrackOriginal can lead back to this asset.
    /// </summary>
    public AudioTrack ReplacementRealTrack
    {
        get
        {
            if (!_autoTrack)
                return this;

            if (_replacement == null)
            {
                _replacement = AudioTrackReplacementSettings.Instance.GetReplacement(this);
                _replacement._autoTrackOriginal = this;
            }

            return _replacement;
        }
    }
    [NonSerialized]
    AudioTrack _replacement;

    /// <summary>
    /// Returns the asset this track replaces, or the track itself when it was never handed out as a
    /// replacement.
    /// </summary>
    public AudioTrack AutoTrackOriginal { get { return _autoTrackOriginal ?? this; } }
    [NonSerialized]
    AudioTrack _autoTrackOriginal;
    public bool isAutoTrack { get { return _autoTrack; } }

    #endregion

    /// <summary>
    /// Clears all runtime state, observer lists, event subscribers and the cached replacement link,
    /// then stops each section. Serialized settings are left as they are, so the asset returns to
    /// its state before Init.
    /// </summary>
    public void Reset()
    {
        _audioSequencer = null;
        _beat = 0;
        _volume = null;
        _isPlaying = false;
        _isLooping = false;
        _isMuted = null;
        _isValid = false;
        _isFadingIn = false;
        _isFadingOut = false;
        _isSoundFilterModeActive = false;
        _soundFilterModeVolume = 0;
        _isFadingInSFM = false;
        _isFadingOutSFM = false;
        _audioTrackStartTime = 0;
        _nextAudioTrackStartTime = 0;
        _audioTrackLoopTime = 0;
        _nextPossibleScheduleBeat = 0;
        _startObservers = null;
        _beatObservers = null;
        _noteObservers = null;
        _noteOffsetObservers = null;
        AudioBeat = null;
        AudioStart = null;
        AudioMute = null;
        _replacement = null;
        _autoTrackOriginal = null;

        if (_audioSections == null || _audioSections.Length == 0)
            return;

        foreach (var audioSection in _audioSections)
        {
            audioSection.Stop();
        }
    }
    /// <summary>
    /// Unsubscribing before subscribing keeps OnDestroy attached to DestroyEvent only once, even
    /// when OnEnable runs several times.
    /// </summary>
    void OnEnable()
    {
        Reset();

        AudioSequencer.DestroyEvent -= OnDestroy;
        AudioSequencer.DestroyEvent += OnDestroy;
    }
    void OnDestroy()
    {
        Reset();
    }
    void OnDisable()
    {
        Reset();
    }

    public void OnDrawGizmosSelected()
    {
    }

    //INIT
    public bool Init(AudioSequencer audioSequencer, float? volume = null, bool? mute = null)
    {
        // Init fails early for a track whose loop duration is zero. The sequencer reference and
        // the beat length are taken only after validation passes.
        _isValid = Validate();

        if (!_isValid)
            return false;

        _audioSequencer = audioSequencer;

        _beatTimeDsp = _audioSequencer.BeatTimeDsp;

        _isPlaying = false;
        _isLooping = false;

        _isSoundFilterModeActive = audioSequencer.SoundFilterModeActive;

        // A volume that is already stored, for example one set by SetPlaybackData, is kept.
        // Otherwise the track starts at its clamped maximum.
        if (_volume == null)
            _volume = Mathf.Clamp01(_maxVolume);

        if (volume.HasValue)
            SetVolume(volume.Value);

        if (_isSoundFilterModeActive)
            SetSoundFilterModeVolume(0);

        if (_isMuted == null)
            _isMuted = false;

        if (mute.HasValue)
            _isMuted = mute.Value;

        _audioTrackStartTime = 0;
        _nextAudioTrackStartTime = 0;
        // Example: with 0.5 s per beat, a 16-beat loop and a 4-beat offset, the cycle is 0.5 × 20
        // = 10 s.
        _audioTrackLoopTime = _beatTimeDsp * (_loopDuration + _loopOffset);

        if (_audioSections != null && _audioSections.Length > 0)
        {
            // Counts the sections still usable. A null entry is skipped without being subtracted,
            // so the track fails only when the count of null or successfully initialized sections
            // reaches zero.
            var livingSections = _audioSections.Length;

            foreach (var audioSection in _audioSections)
            {
                if (audioSection == null || audioSection.Init(this, _volume.Value, _isMuted.Value))
                    continue;

                --livingSections;
            }
            if (livingSections <= 0)
            {
                _isValid = false;
                return false;
            }
        }
        else
        {
            // A track without sections gets an empty array, so later loops over it have nothing to
            // walk instead of a null.
            _audioSections = new AudioSection[0];
        }
        return true;
    }
    /// <summary>
    /// Stores volume and mute as given, without clamping and without touching the sections. Init
    /// keeps this volume because it is not null. It keeps this mute state too, unless Init receives
    /// an explicit mute argument.
    /// </summary>
    public void SetPlaybackData(float volume, bool mute)
    {
        _volume = volume;
        _isMuted = mute;
    }

    public void UpdateAudioBeatEvent(int beat)
    {
        if (_isPlaying)
        {
            // Maps the global beat into the cycle. With a 16-beat loop and a 4-beat offset, beat
            // 22 gives 22 % 20 − 4 = −2 (lead-in, ignored), and beat 25 gives 5 − 4 = 1.
            _beat = (beat % (_loopDuration + _loopOffset)) - _loopOffset;

            if (_beat < 0)
                return;
            else if (!_isLooping)
            {
                //On audio start (first actual beat)
                if (this.StartObservers != null)
                {
                    for (int i = 0; i < StartObservers.Count; i++)
                    {
                        var startObserver = StartObservers[i];
                        startObserver.OnAudioStart();
                    }
                }

                // The first non-negative beat after Play fires the start observers and the start
                // event once. _isLooping then stays true until Stop, Reset or Reset1. The start
                // event gets the global beat plus one, while the beat consumers below get the
                // 1-based position in the loop.
                OnAudioStart(beat + 1);
            }

            _isLooping = true;

            if (_beatObservers != null)
            {
                for (int i = 0; i < _beatObservers.Count; i++)
                {
                    var beatObsever = _beatObservers[i];
                    beatObsever.OnAudioBeat(_beat + 1);
                }
            }

            OnAudioBeat(_beat + 1);
        }
    }
    /// <summary>
    /// Looks for notes whose time falls in (last, cur] within the current cycle. It passes at most
    /// one note to the note observers and one note to the observers of a single offset.
    /// </summary>
    public void UpdateAudioNoteEvents(double curAudioTime, double lastAudioTime)
    {
        //Check if playing
        if (!_isPlaying || _midiSample == null || Notes == null || curAudioTime < _firstStartTime)
            return;

        // Moves the cycle start past whole loops. Example: with a 10 s cycle starting at 100 and
        // cur = 123, the start becomes 110 and then 120, and the next start becomes 130.
        while (curAudioTime >= _nextAudioTrackStartTime)
        {
            _audioTrackStartTime = _nextAudioTrackStartTime;
            _nextAudioTrackStartTime = _audioTrackStartTime + _audioTrackLoopTime;
        }

        // Both times are taken relative to the cycle start. Just after a wrap, the last time is
        // negative (119.9 − 120 = −0.1), so a note at 0 in the new cycle still falls in the
        // window.
        var curLoopAudioTime = curAudioTime - _audioTrackStartTime;
        var lastLoopAudioTime = lastAudioTime - _audioTrackStartTime;
        MidiNote beatMidiNote = null;
        MidiNote offsetMidiNote = null;
        float noteOffset = 0;

        // When several notes fall in the window, only the last one in array order is kept for each
        // kind of observer.
        for (int i = 0; i < Notes.Length; i++)
        {
            var note = Notes[i];
            double noteTime;

            //Note offset observers
            if (_noteOffsetObservers != null && _noteOffsetObservers.Count > 0)
            {
                // Each offset shifts the note time, which is then wrapped once into the cycle.
                // Example: with no loop offset, a 10 s cycle and a note at 0.2 s, an offset of
                // −0.5 gives −0.3, which wraps to 9.7 s.
                for (int j = 0; j < _noteOffsets.Count; j++)
                {
                    var offset = _noteOffsets[j];

                    //Add offset time
                    noteTime = note.Start + (_loopOffset * _beatTimeDsp) + offset;

                    //Ensure positive note time
                    if (noteTime < 0)
                        noteTime += _audioTrackLoopTime;
                    else if (noteTime > _audioTrackLoopTime)
                        noteTime -= _audioTrackLoopTime;

                    //Check time in ooffset range
                    if (lastLoopAudioTime >= noteTime || noteTime > curLoopAudioTime)
                        continue;

                    //Set need vars
                    noteOffset = offset;
                    // The note and its offset are overwritten on every match, so the last matching
                    // pair wins.
                    offsetMidiNote = note;
                }
            }

            //Note observers
            noteTime = note.Start + (_loopOffset * _beatTimeDsp);

            //Check time in range
            if (_beat < 0 || lastLoopAudioTime >= noteTime || noteTime > curLoopAudioTime)
                continue;

            //Set need vars
            beatMidiNote = note;
        }

        //Offset note observers
        if (offsetMidiNote != null && _noteOffsetObservers != null && _noteOffsetObservers.ContainsKey(noteOffset))
        {
            // Only the observers of the offset kept above are notified. Other offsets that matched
            // in the same call get nothing.
            var noteOffsetObserver = _noteOffsetObservers[noteOffset];
            for (int i = 0; i < noteOffsetObserver.Count; i++)
            {
                IAudioNoteOffsetObserver observer = noteOffsetObserver[i];
                if (observer != null)
                    observer.OnAudioNoteOffset(offsetMidiNote);
            }
        }

        //Note observers
        if (beatMidiNote == null || _noteObservers == null)
            return;

        // Walks a copy of the list, so an observer can register or remove itself inside
        // OnAudioNote without breaking the loop.
        var activeNoteObservers = _noteObservers.ToArray();
        foreach (var observer in activeNoteObservers)
        {
            if (observer != null)
                observer.OnAudioNote(beatMidiNote);
        }
    }

    //START
    public bool Play(int beat, double nextBeatTime)
    {
        // Rejects invalid tracks and beats that fall before the current section has finished. The
        // return value tells whether a section actually scheduled audio.
        if (!_isValid || beat < _nextPossibleScheduleBeat)
            return false;

        var reBeat = (beat % (_loopDuration + _loopOffset)) - _loopOffset;

        if (reBeat < 0)
            return false;

        // originalReBeat keeps the lead-in, so the cycle start is counted back from the next beat.
        // Example: beat 25 in a 20-beat cycle is 5 beats in, so at 0.5 s per beat the cycle began
        // 2.5 s before nextBeatTime.
        var originalReBeat = beat % (_loopDuration + _loopOffset);
        if (!_isPlaying)
        {
            _audioTrackStartTime = nextBeatTime - (originalReBeat * _beatTimeDsp);
            _nextAudioTrackStartTime = _audioTrackStartTime + _audioTrackLoopTime;
            _firstStartTime = nextBeatTime;
        }

        // A track without sections only becomes playing, so that beat and note updates begin. It
        // returns false because nothing was scheduled.
        if (_audioSections == null || _audioSections.Length == 0)
        {
            _isPlaying = true;
            return false;
        }

        //Get section for beat
        var audioSection = GetAudioSectionForBeat(reBeat);
        // A beat that falls in a gap between sections schedules nothing and leaves the playing
        // flag as it was.
        if (audioSection == null)
            return false;

        //Next
        _nextPossibleScheduleBeat = beat + audioSection.Duration + audioSection.StartOffset - reBeat;

        //Play
        _isPlaying = true;
        // The schedule gate now holds the global beat at which this section ends. Example: beat
        // 25, reBeat 1, StartOffset 0 and Duration 8 block Play until beat 25 + 8 + 0 − 1 = 32.
        return audioSection.Play(reBeat, nextBeatTime);
    }

    public void FadeIn(double duration, Action onFadeFinished = null)
    {
        // Public fades start at the current DSP time and do nothing unless the track is playing.
        if (!_isPlaying)
            return;

        FadeIn(AudioSettings.dspTime, duration, onFadeFinished);
    }
    public void FadeOut(double duration, Action onFadeFinished = null)
    {
        if (!_isPlaying)
            return;

        FadeOut(AudioSettings.dspTime, duration, onFadeFinished);
    }
    //STOP
    public void StopWithFade(float fadeOutDuration)
    {
        if (!_isPlaying)
            return;

        // Stop runs only as the completion callback. A fade out that is interrupted, or one that
        // is blocked because another fade out is already running, leaves the track playing.
        FadeOut(AudioSettings.dspTime, fadeOutDuration, Stop);
    }
    public void Stop()
    {
        // Clears playback state like Reset does, but keeps observers, event subscribers and the
        // replacement link, so listeners stay registered across a restart.
        _audioSequencer = null;
        _beat = 0;
        _volume = null;
        _isPlaying = false;
        _isLooping = false;
        _isMuted = null;
        _isValid = false;
        _isFadingIn = false;
        _isFadingOut = false;
        _isSoundFilterModeActive = false;
        _soundFilterModeVolume = 0;
        _isFadingInSFM = false;
        _isFadingOutSFM = false;
        _audioTrackStartTime = 0;
        _nextAudioTrackStartTime = 0;
        _audioTrackLoopTime = 0;
        _nextPossibleScheduleBeat = 0;

        if (_audioSections == null || _audioSections.Length == 0)
            return;

        foreach (var audioSection in _audioSections)
        {
            audioSection.Stop();
        }
    }
    //RESET
    public void Reset1(int beat, double nextBeatTime)
    {
        // Restarts a playing track at a new beat. Each section is reset first, then Play runs
        // again with the schedule gate cleared.
        if (!_isPlaying)
            return;

        if (!IsMechanic)
        {
            foreach (var audioSection in _audioSections)
            {
                audioSection.Reset1(beat, nextBeatTime);
            }
        }

        // Clear the playing and looping flags so that Play recomputes the loop start and first start
        // time from the new beat, and the start observers and start event fire again.
        _isPlaying = false;
        _isLooping = false;
        _nextPossibleScheduleBeat = 0;
        Play(beat, nextBeatTime);
    }
    public void Reset2()
    {
        // A track without sections has nothing to forward to.
        if (IsMechanic)
            return;

        foreach (var audioSection in _audioSections)
        {
            audioSection.Reset2();
        }
    }
    public void Reset3()
    {
        if (IsMechanic)
            return;

        foreach (var audioSection in _audioSections)
        {
            audioSection.Reset3();
        }
    }

    public void Mute(MonoBehaviour source)
    {
        // On an auto track the call goes to the replacement. Apart from that, source is not used
        // here.
        if (CheckIsAutoTrack())
        {
            _replacement.Mute(source);
            return;
        }

        // A second Mute does nothing. The mute event fires only while playing, but the sections
        // are muted either way.
        if (_isMuted.HasValue && _isMuted.Value)
            return;

        _isMuted = true;

        if (_isPlaying)
            OnAudioMute(true);

        if (IsMechanic)
            return;

        foreach (var audioSection in _audioSections)
        {
            if (audioSection != null)
                audioSection.Mute();
        }
    }
    public void Unmute(MonoBehaviour source)
    {
        if (CheckIsAutoTrack())
        {
            _replacement.Unmute(source);
            return;
        }

        // A null mute state counts as muted here, so the first Unmute after Reset or Stop goes
        // through.
        if (_isMuted.HasValue && !_isMuted.Value)
            return;

        _isMuted = false;

        if (_isPlaying)
            OnAudioMute(false);

        if (IsMechanic)
            return;

        foreach (var audioSection in _audioSections)
        {
            if (audioSection != null)
                audioSection.Unmute();
        }
    }
    public float GetVolume(bool ignoreMute = false)
    {
        if (CheckIsAutoTrack())
            return _replacement.GetVolume(ignoreMute);

        // A maximum volume of zero or below forces zero, and a null volume reads as zero. With
        // ignoreMute, the stored level is returned even while muted.
        var volume = _maxVolume <= 0 ? 0 : _volume.GetValueOrDefault();

        if (ignoreMute)
            return volume;

        return _isMuted.GetValueOrDefault() ? 0 : volume;
    }
    public void SetVolume(float volume)
    {
        if (CheckIsAutoTrack())
        {
            _replacement.SetVolume(volume);
            return;
        }

        // The input is a 0..1 fraction of the maximum. Example: with a max of 0.8, an input of 0.5
        // stores 0.4.
        _volume = Mathf.Clamp01(volume) * Mathf.Clamp01(_maxVolume);

        // While sound filter mode is active, the new level is only stored, and the sections keep
        // the filter level until the mode ends.
        if (_audioSections == null || _isSoundFilterModeActive)
            return;

        foreach (var audioSection in _audioSections)
        {
            if (audioSection != null)
                audioSection.SetVolume(_volume.GetValueOrDefault());
        }
    }
    public void SetSoundFilterModeVolume(float volume)
    {
        // The filter level is a fraction of the current track volume. Example: 0.5 of 0.4 gives
        // 0.2. It reaches the sections only while the mode is active.
        _soundFilterModeVolume = Mathf.Clamp01(volume) * Mathf.Clamp01(_volume.GetValueOrDefault());

        if (_audioSections == null || !_isSoundFilterModeActive)
            return;

        foreach (var audioSection in _audioSections)
        {
            if (audioSection != null)
                audioSection.SetVolume(_soundFilterModeVolume);
        }
    }
    public void SetPan(float pan)
    {
        if (_audioSections == null)
            return;

        foreach (var audioSection in _audioSections)
        {
            if (audioSection != null)
                audioSection.SetPan(pan);
        }
    }
    public void AddBeatEvent(Action<int> audioBeatEvent)
    {
        // Removing the handler first keeps it subscribed at most once. Unlike mute subscriptions,
        // beat and start subscriptions stay on this asset even for an auto track.
        AudioBeat -= audioBeatEvent;
        AudioBeat += audioBeatEvent;
    }
    public void RemoveBeatEvent(Action<int> audioBeatEvent)
    {
        AudioBeat -= audioBeatEvent;
    }
    public void AddStartEvent(Action<int> audioStartEvent)
    {
        AudioStart -= audioStartEvent;
        AudioStart += audioStartEvent;
    }
    public void RemoveStartEvent(Action<int> audioStartEvent)
    {
        AudioStart -= audioStartEvent;
    }
    public void AddMuteEvent(Action<bool> audioMuteEvent)
    {
        if (CheckIsAutoTrack())
        {
            _replacement.AddMuteEvent(audioMuteEvent);
            return;
        }

        AudioMute -= audioMuteEvent;
        AudioMute += audioMuteEvent;
    }
    public void RemoveMuteEvent(Action<bool> audioMuteEvent)
    {
        if (CheckIsAutoTrack())
        {
            _replacement.RemoveMuteEvent(audioMuteEvent);
            return;
        }

        AudioMute -= audioMuteEvent;
    }

    // OBSERVERS
    public void Register(object observer, float offset = 0)
    {
        if (CheckIsAutoTrack())
        {
            _replacement.Register(observer, offset);
            return;
        }

        // Registering on an idle track without sections asks the sequencer to start it, so its
        // observers begin to get beats and notes.
        if (!IsPlaying && IsMechanic)
            AudioSequencer.Instance.Play(this, observer as MonoBehaviour, 0, false);

        // The observer is added to each list whose interface it implements, and duplicates are
        // ignored.
        RegisterObserver(ref _startObservers, observer);
        RegisterObserver(ref _beatObservers, observer);
        RegisterObserver(ref _noteObservers, observer);

        var offsetObserver = observer as IAudioNoteOffsetObserver;
        if (offsetObserver != null)
            RegisterOffsetObserver(offsetObserver, offset);
    }
    public void Remove(object observer, float offset = 0)
    {
        if (CheckIsAutoTrack())
        {
            _replacement.Remove(observer, offset);
            return;
        }

        RemoveObserver(ref _startObservers, observer);
        RemoveObserver(ref _beatObservers, observer);
        RemoveObserver(ref _noteObservers, observer);

        var offsetObserver = observer as IAudioNoteOffsetObserver;
        if (offsetObserver != null)
            RemoveOffsetObserver(offsetObserver, offset);

        // Once nothing remains registered (no observers of any kind and no event subscribers), a
        // playing track without sections is stopped through the sequencer.
        if (!IsPlaying || !IsMechanic)
            return;

        if (_startObservers != null && _startObservers.Count > 0)
            return;

        if (_beatObservers != null && _beatObservers.Count > 0)
            return;

        if (_noteObservers != null && _noteObservers.Count > 0)
            return;

        if (_noteOffsetObservers != null && _noteOffsetObservers.Keys.Count > 0)
            return;

        if (this.AudioBeat != null)
            return;

        if (this.AudioMute != null)
            return;

        if (this.AudioStart != null)
            return;

        AudioSequencer.Instance.Stop(this);
    }

    bool CheckIsAutoTrack()
    {
        // Returns true when calls must be forwarded: either a cached replacement other than this
        // track, or one resolved now. When the settings return this same track, calls run here.
        if (_replacement != null)
        {
            if (_replacement == this)
                return false;

            return true;
        }

        if (_autoTrack)
        {
            _replacement = AudioTrackReplacementSettings.Instance.GetReplacement(this);
            _replacement._autoTrackOriginal = this;

            if (_replacement == this)
                return false;

            return true;
        }

        return false;
    }

    public void OnSoundFilterModeEnabled(float fadeOutDuration)
    {
        // Starts the fade to silence on the sequencer's coroutine runner. The call is ignored
        // while idle or while a filter fade out is already running.
        if (!_isPlaying || _isFadingOutSFM)
            return;

        _audioSequencer.StartCoroutine(FadeOutSFM(fadeOutDuration));
    }
    public void OnSoundFilterModeDisabled(float fadeInDuration)
    {
        // Leaving filter mode only makes sense while the mode is active, so the call is ignored
        // otherwise.
        if (!_isPlaying || _isFadingInSFM || !_isSoundFilterModeActive)
            return;

        _audioSequencer.StartCoroutine(FadeInSFM(fadeInDuration));
    }

    #region PRIVATE
    //VOLUME FADE
    void FadeIn(double dspStartTime, double duration, Action onFadeFinished = null)
    {
        // A fade in that is already running blocks a new one.
        if (_isFadingIn)
            return;

        _audioSequencer.StartCoroutine(FadeInAsync(dspStartTime, duration, onFadeFinished));
    }
    void FadeOut(double dspStartTime, double duration, Action onFadeFinished = null)
    {
        if (_isFadingOut)
            return;

        _audioSequencer.StartCoroutine(FadeOutAsync(dspStartTime, duration, onFadeFinished));
    }
    IEnumerator FadeInAsync(double dspStartTime, double dspDuration, Action onFadeFinished = null)
    {
        // Waits frame by frame until the DSP clock reaches the start time. If the track stopped in
        // the meantime, the fade is dropped.
        while (AudioSettings.dspTime < dspStartTime)
        {
            yield return new WaitForEndOfFrame();
        }

        if (!_isPlaying)
            yield break;

        // Clearing _isFadingOut makes a running fade out exit on its next frame, so the newest
        // fade takes over.
        _isFadingIn = true;
        _isFadingOut = false;

        var destVolume = _maxVolume;
        // The fade continues from the current level instead of starting over. Example: a 2 s fade
        // at volume 0.4 with a max of 0.8 counts 2 × 0.4 / 0.8 = 1 s as done, so it ends after 1
        // more second.
        var dspOffsetTime = dspDuration * _volume.GetValueOrDefault() / _maxVolume;
        var dspEndTime = dspStartTime + dspDuration;

        while (AudioSettings.dspTime + dspOffsetTime <= dspEndTime)
        {
            if (!_isPlaying || _isFadingOut)
            {
                _isFadingIn = false;
                yield break;
            }
            else if (_volume.HasValue && _volume.Value >= destVolume)
                break;

            // newVolume is the 0..1 progress, which SetVolume scales by the maximum. It is applied
            // only when it raises the level, so a fade in never lowers the volume.
            var newVolume = (float)((AudioSettings.dspTime + dspOffsetTime - dspStartTime) / dspDuration);

            if (_volume.HasValue && newVolume * _maxVolume > _volume.Value)
                SetVolume(newVolume);

            yield return new WaitForEndOfFrame();
        }

        // Sets full volume at the end, so the fade finishes at the maximum even if the last frame
        // fell short.
        SetVolume(1);

        _isFadingIn = false;

        if (onFadeFinished != null)
            onFadeFinished();
    }
    IEnumerator FadeOutAsync(double dspStartTime, double dspDuration, Action onFadeFinished = null)
    {
        while (AudioSettings.dspTime < dspStartTime)
        {
            yield return new WaitForEndOfFrame();
        }

        if (!_isPlaying)
            yield break;

        _isFadingOut = true;
        _isFadingIn = false;

        var destVolume = 0f;
        // Mirrors the fade in. Example: at 0.2 with a max of 0.8 and a 2 s fade, 2 × (1 − 0.25) =
        // 1.5 s count as done and 0.5 s remain.
        var dspOffsetTime = dspDuration * (1 - (_volume.GetValueOrDefault() / _maxVolume));
        var dspEndTime = dspStartTime + dspDuration;

        while (AudioSettings.dspTime + dspOffsetTime <= dspEndTime)
        {
            if (!_isPlaying || _isFadingIn)
            {
                _isFadingOut = false;
                yield break;
            }
            else if (_volume.HasValue && _volume.Value <= destVolume)
                break;

            // The fraction of the fade still left. It is applied only when it lowers the level.
            var newVolume = (float)((dspEndTime - (AudioSettings.dspTime + dspOffsetTime)) / dspDuration) ;

            if (_volume.HasValue && newVolume * _maxVolume < _volume.Value)
                SetVolume(newVolume);

            yield return new WaitForEndOfFrame();
        }

        SetVolume(destVolume);
        _isFadingOut = false;

        if (onFadeFinished != null)
            onFadeFinished();
    }

    //SOUND FILTER MODE
    IEnumerator FadeInSFM(double dspDuration, Action onFadeFinished = null)
    {
        if (!_isPlaying)
            yield break;

        _isFadingInSFM = true;
        _isFadingOutSFM = false;

        // Filter mode fades start at once and are measured against the track volume rather than
        // the maximum. Example: a filter level of 0.1 against a track volume of 0.4 over 2 s
        // counts 0.5 s as done.
        var dspStartTime = AudioSettings.dspTime;
        var destVolume = _volume.GetValueOrDefault();
        var dspOffsetTime = dspDuration * _soundFilterModeVolume / _volume.GetValueOrDefault();
        var dspEndTime = dspStartTime + dspDuration;

        while (AudioSettings.dspTime + dspOffsetTime <= dspEndTime)
        {
            if (!_isPlaying || _isFadingOutSFM)
            {
                _isFadingInSFM = false;
                yield break;
            }
            else if (_soundFilterModeVolume >= destVolume)
                break;

            var newVolume = (float)((AudioSettings.dspTime + dspOffsetTime - dspStartTime) / dspDuration);

            if (newVolume * _volume.GetValueOrDefault() > _soundFilterModeVolume)
                SetSoundFilterModeVolume(newVolume);

            yield return new WaitForEndOfFrame();
        }

        // Ends at the full track volume and leaves filter mode, so later SetVolume calls reach the
        // sections again.
        SetSoundFilterModeVolume(1);

        _isFadingInSFM = false;
        _isSoundFilterModeActive = false;

        if (onFadeFinished != null)
            onFadeFinished();
    }
    IEnumerator FadeOutSFM(double dspDuration, Action onFadeFinished = null)
    {
        if (!_isPlaying)
            yield break;

        // When the mode is entered from outside, the filter level starts at the track volume, so
        // the fade begins from what is heard now.
        if (!_isSoundFilterModeActive)
        {
            _soundFilterModeVolume = _volume.GetValueOrDefault();
        }
        // Marking the mode as active here makes SetVolume stop driving the sections until the mode
        // ends.
        _isSoundFilterModeActive = true;
        _isFadingOutSFM = true;
        _isFadingInSFM = false;

        var destVolume = 0f;
        var dspStartTime = AudioSettings.dspTime;
        var dspOffsetTime = dspDuration * (1 - (_soundFilterModeVolume / _volume.GetValueOrDefault()));
        var dspEndTime = dspStartTime + dspDuration;

        while (AudioSettings.dspTime + dspOffsetTime <= dspEndTime)
        {
            if (!_isPlaying || _isFadingInSFM)
            {
                _isFadingOutSFM = false;
                yield break;
            }
            else if (_soundFilterModeVolume <= destVolume)
                break;

            var newVolume = (float)((dspEndTime - (AudioSettings.dspTime + dspOffsetTime)) / dspDuration);

            if (newVolume * _volume.GetValueOrDefault() < _soundFilterModeVolume)
                SetSoundFilterModeVolume(newVolume);

            yield return new WaitForEndOfFrame();
        }

        SetSoundFilterModeVolume(destVolume);
        _isFadingOutSFM = false;

        if (onFadeFinished != null)
            onFadeFinished();
    }

    void OnAudioBeat(int beat)
    {
        if (AudioBeat != null)
            AudioBeat(beat);
    }
    void OnAudioStart(int beat)
    {
        if (AudioStart != null)
            AudioStart(beat);
    }
    void OnAudioMute(bool mute)
    {
        if (AudioMute != null)
            AudioMute(mute);
    }

    /// <summary>
    /// Works over any observer interface. Objects that do not implement T are ignored, and the list
    /// is created on the first registration.
    /// </summary>
    void RegisterObserver<T>(ref List<T> audioObservers, object observer)
    {
        if (!(observer is T))
            return;

        //Create observers array if not exists
        if (audioObservers == null)
            audioObservers = new List<T>();

        //Register observer
        if (!audioObservers.Contains((T)observer))
            audioObservers.Add((T)observer);
    }
    /// <summary>
    /// Each distinct offset gets its own list in the dictionary and one entry in _noteOffsets.
    /// Float keys must match exactly, so near-equal offsets become separate keys.
    /// </summary>
    void RegisterOffsetObserver(IAudioNoteOffsetObserver observer, float offset)
    {
        //Create observers array if not exists
        if (_noteOffsetObservers == null)
            _noteOffsetObservers = new Dictionary<float, List<IAudioNoteOffsetObserver>>();

        if (_noteOffsets == null)
            _noteOffsets = new List<float>();

        //Add new obersver list
        if (_noteOffsetObservers != null && !_noteOffsetObservers.ContainsKey(offset))
        {
            _noteOffsetObservers.Add(offset, new List<IAudioNoteOffsetObserver>());
            _noteOffsets.Add(offset);
        }

        //Register observer
        if (_noteOffsetObservers != null && !_noteOffsetObservers[offset].Contains(observer))
            _noteOffsetObservers[offset].Add(observer);
    }
    /// <summary>
    /// The list is kept even when it becomes empty. Removing an observer that is not in it changes
    /// nothing.
    /// </summary>
    void RemoveObserver<T>(ref List<T> audioObservers, object observer)
    {
        if (!(observer is T))
            return;

        //Check if audioObservers is set
        if (audioObservers == null || audioObservers.Count == 0)
            return;

        //Unreigster observer
        audioObservers.Remove((T)observer);
    }
    /// <summary>
    /// An offset whose list becomes empty is removed from both the dictionary and _noteOffsets,
    /// which keeps the two in step.
    /// </summary>
    void RemoveOffsetObserver(IAudioNoteOffsetObserver observer, float offset)
    {
        if (_noteOffsetObservers != null && _noteOffsetObservers.ContainsKey(offset))
        {
            _noteOffsetObservers[offset].Remove(observer);
            if (_noteOffsetObservers[offset].Count == 0)
            {
                _noteOffsetObservers.Remove(offset);
                _noteOffsets.Remove(offset);
            }
        }
    }

    /// <summary>
    /// Scans in order and returns the first section whose inclusive Start..End range contains the
    /// beat. If ranges overlap, array order decides.
    /// </summary>
    AudioSection GetAudioSectionForBeat(int beat)
    {
        for (int i = 0; i < _audioSections.Length; i++)
        {
            var section = _audioSections[i];

            if (section.Start > beat || section.End < beat)
                continue;

            return section;
        }

        return null;
    }
    /// <summary>
    /// Checks only the loop duration. The sections are checked separately in Init.
    /// </summary>
    bool Validate()
    {
        _isValid = true;

        if (_loopDuration == 0) // mechanics
            _isValid = false;

        return _isValid;
    }
    #endregion
}

/*
 * Fades an AudioReverbFilter on the same GameObject from its current parameter values to one of a
 * serialized list of presets over a given time. FadeTo snapshots the live filter into _current,
 * picks the target from Settings, resets the timer and restarts the Fade coroutine. Fade adds each
 * frame's delta to _elapsed and calls LerpTo with the clamped fraction. Start fetches the filter
 * and sets it to the User preset, so it must run before FadeTo or LerpTo writes any values.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ReverbFilterFader : Singleton<ReverbFilterFader>
{
    [Serializable]
    public class ReverbSettings
    {
        /// <summary>
        /// FromAudioReverbFilter does not set this and LerpTo does not read it, so it only labels
        /// an entry in the list.
        /// </summary>
        public string Name;
        public float decayHFRatio;
        public float decayTime;
        public float density;
        public float diffusion;
        public float dryLevel;
        public float hfReference;
        public float lFReference;
        public float reflectionsDelay;
        public float reflectionsLevel;
        public float reverbDelay;
        public float reverbLevel;
        public float room;
        public float roomHF;
        public float roomLF;
        public float roomRolloff;

        /// <summary>
        /// Copies all fifteen numeric parameters of the filter into a new instance and leaves Name
        /// null.
        /// </summary>
        public static ReverbSettings FromAudioReverbFilter(AudioReverbFilter arf)
        {
            return new ReverbSettings
            {
                dryLevel = arf.dryLevel,
                room = arf.room,
                roomHF = arf.roomHF,
                roomRolloff = arf.roomRolloff,
                decayTime = arf.decayTime,
                decayHFRatio = arf.decayHFRatio,
                reflectionsLevel = arf.reflectionsLevel,
                reflectionsDelay = arf.reflectionsDelay,
                reverbLevel = arf.reverbLevel,
                reverbDelay = arf.reverbDelay,
                diffusion = arf.diffusion,
                density = arf.density,
                hfReference = arf.hfReference,
                roomLF = arf.roomLF,
                lFReference = arf.lFReference,                
           };
        }
    }

    [SerializeField]
    private List<ReverbSettings> _settings;
    private AudioReverbFilter _reverb;

    /// <summary>
    /// Start point of the running fade, taken once per FadeTo call. LerpTo always interpolates from
    /// this fixed snapshot, not from the previous frame.
    /// </summary>
    private ReverbSettings _current;
    /// <summary>
    /// Target of the running fade. It is a reference to the list entry, not a copy.
    /// </summary>
    private ReverbSettings _setTo;

    /// <summary>
    /// _time is the fade length in seconds and _elapsed is the seconds accumulated since the last
    /// FadeTo call.
    /// </summary>
    private float _time = 0;
    private float _elapsed = 0;
    
    public List<ReverbSettings> Settings
    {
        get { return _settings; }
        set { _settings = value; }
    }

    private void Start()
    {
        _reverb = GetComponent<AudioReverbFilter>();
        _reverb.reverbPreset = AudioReverbPreset.User;
    }

    public void FadeTo(int index, float time)
    {
        // Snapshotting the live filter means a fade that is interrupted halfway starts from the
        // in-between values instead of jumping back.
        _current = ReverbFilterFader.ReverbSettings.FromAudioReverbFilter(_reverb);
        // An index outside Settings throws here, before the coroutine is restarted, so any fade
        // already running keeps going.
        _setTo = Settings[index];
        _time = time;
        _elapsed = 0;

        // A coroutine stopped by its string name must have been started by name. Restarting here
        // leaves only one fade writing to the filter.
        StopCoroutine("Fade");
        StartCoroutine("Fade");
    }

    private IEnumerator Fade()
    {
        // With `<=`, the loop always runs at least once, even for a zero time. If _time is 0, the
        // fraction becomes positive/0 = infinity, is clamped to 1, and the filter snaps to the
        // target.
        while (_elapsed <= _time)
        {
            _elapsed += Time.deltaTime;

            // Example: with _time 2 and _elapsed 0.5, f is 0.25. Once _elapsed passes 2, f clamps
            // to 1, so the last frame writes the exact target values.
            float f = _elapsed/_time;
            if (f > 1) f = 1;

            LerpTo(_current, _setTo, f);
            yield return null;
        }
    }
    
    /// <summary>
    /// Public, so callers can set a blend directly without the coroutine. Mathf.Lerp clamps f to
    /// 0..1, so the filter never overshoots either preset.
    /// </summary>
    public void LerpTo(ReverbSettings from, ReverbSettings to, float f)
    {
        _reverb.decayHFRatio = Mathf.Lerp(from.decayHFRatio, to.decayHFRatio, f);
        _reverb.decayTime = Mathf.Lerp(from.decayTime, to.decayTime, f);
        _reverb.density = Mathf.Lerp(from.density, to.density, f);
        _reverb.diffusion = Mathf.Lerp(from.diffusion, to.diffusion, f);
        _reverb.dryLevel = Mathf.Lerp(from.dryLevel, to.dryLevel, f);
        _reverb.hfReference = Mathf.Lerp(from.hfReference, to.hfReference, f);
        _reverb.lFReference = Mathf.Lerp(from.lFReference, to.lFReference, f);
        _reverb.reflectionsDelay = Mathf.Lerp(from.reflectionsDelay, to.reflectionsDelay, f);
        _reverb.reflectionsLevel = Mathf.Lerp(from.reflectionsLevel, to.reflectionsLevel, f);
        _reverb.reverbDelay = Mathf.Lerp(from.reverbDelay, to.reverbDelay, f);
        _reverb.reverbLevel = Mathf.Lerp(from.reverbLevel, to.reverbLevel, f);
        _reverb.room = Mathf.Lerp(from.room, to.room, f);
        _reverb.roomHF = Mathf.Lerp(from.roomHF, to.roomHF, f);
        _reverb.roomLF = Mathf.Lerp(from.roomLF, to.roomLF, f);
        _reverb.roomRolloff = Mathf.Lerp(from.roomRolloff, to.roomRolloff, f);
    }
}

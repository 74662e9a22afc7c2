/*
 * Registers this action with the serialized audio track under _offset while enabled and removes it
 * when disabled; subclasses react to each note through OnAudioNoteOffset.
 */
using System;
using UnityEngine;
using ToolBag;
using Evtevo.Util;
using Evtevo.TriggerSystem;
using LitJson;

public abstract class NoteOffsetListener : Evtevo.TriggerSystem.Action, IAudioNoteOffsetObserver
{
    [SerializeField] private float _offset;
    [SerializeField] private AudioTrack _track;

    public void OnEnable()
    {
        _track.Register(this, _offset);
    }

    public void OnDisable()
    {
        _track.Remove(this, _offset);
    }

    public abstract void OnAudioNoteOffset(MidiNote note);
}

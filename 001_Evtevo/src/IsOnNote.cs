/*
 * Raises the audio event on note callbacks: plain notes when _offset is zero, offset notes
 * otherwise.
 */
using System;
using UnityEngine;

public class IsOnNote : AudioCondition, IAudioNoteObserver, IAudioNoteOffsetObserver
{
    [SerializeField]
    private float _offset;

    /// <summary>
    /// The base class passes this serialized offset to both Register and Remove.
    /// </summary>
    protected override float Offset { get { return _offset; } }

    public void OnAudioNote(MidiNote note)
    {
        if (Math.Abs(_offset) < float.Epsilon)
        {
            OnAudioEvent();
        }
    }

    public void OnAudioNoteOffset(MidiNote note)
    {
        if (Math.Abs(_offset) >= float.Epsilon)
        {
            OnAudioEvent();
        }
    }
}

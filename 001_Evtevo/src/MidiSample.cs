/*
 * Stores tempo, ticks per beat and notes for a MIDI loop as a serialized asset. SetValues must run
 * before Length is set, because the Length setter walks the notes.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[System.Serializable]
public class MidiSample : ScriptableObject
{
    [SerializeField][HideInInspector]
    private float _beatsPerMinute;
    [SerializeField]
    [HideInInspector]
    private int _clockTicksPerBeat;
    [SerializeField][HideInInspector]
    private float _length;
    [SerializeField][HideInInspector]
    private MidiNote[] _midiNotes;

    [SerializeField][HideInInspector]
    private int _noteIndexCount;

    public float BeatsPerMinute
    {
        get { return _beatsPerMinute; }
    }

    public int ClockTicksPerBeat
    {
        get { return _clockTicksPerBeat; }
    }

    public float Length
    {
        set
        {
            _length = value;
            UpdateNotes();
        }
    }

    public MidiNote[] MidiNotes
    {
        get { return _midiNotes; }
    }

    public int NoteIndexCount
    {
        get { return _noteIndexCount; }
    }

    public void SetValues(float beatsPerMinute, int clockTicksPerBeat, MidiNote[] midiNotes)
    {
        _beatsPerMinute = beatsPerMinute;
        _clockTicksPerBeat = clockTicksPerBeat;
        _midiNotes = midiNotes;
        SetNoteIdxPriorities();
    }

    /// <summary>
    /// Ranks each note by the sorted order of the distinct NoteIdx values. Example: indices 60, 64,
    /// 60 and 67 give the list 60, 64, 67. The priorities become 0, 1, 0 and 2, and the count is 3.
    /// An empty array gives a count of 0.
    /// </summary>
    private void SetNoteIdxPriorities()
    {
        List<int> prios = new List<int>();

        foreach (MidiNote note in _midiNotes)
        {
            if (!prios.Contains(note.NoteIdx))
                prios.Add(note.NoteIdx);
        }

        prios.Sort();

        foreach (MidiNote note in _midiNotes)
        {
            note.NoteIdxPriority = prios.IndexOf(note.NoteIdx);
        }

        _noteIndexCount = prios.Count;
    }

    private void UpdateNotes()
    {
        for (int i = 0; i < _midiNotes.Length; i++)
        {
            MidiNote currentNote = _midiNotes[i];
            // The last note pairs with the first, so the gap wraps around the loop.
            MidiNote nextNote = _midiNotes[(i + 1) % _midiNotes.Length];

            // Example: with length 4, a last note starting at 3 for 0.5 beats and a first note at
            // 0.5 gives 0.5 minus 3.5, which is -3. This is then wrapped by the loop length.
            float offset = nextNote.Start - (currentNote.Start + currentNote.Duration);

            // modulo does not work with negative numbers in c#!
            offset = THMath.Mod(offset, _length);

            // set
            currentNote.NextNoteOffset = offset;
        }
    }
}

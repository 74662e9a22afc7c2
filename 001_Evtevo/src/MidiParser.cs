/*
 * Turns the bytes of a standard MIDI file into a MidiSample holding tempo, tick division and a
 * list of notes with start and duration in seconds. CreateSample reads the header chunk and finds
 * the tempo meta event in the first track chunk. It then walks the second track chunk, pairing
 * note-on and note-off events by accumulated delta times. MidiNote stores each note's timing in
 * both microseconds and seconds.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

[Serializable]
public class MidiNote
{
	public MidiNote(string name, int note, int octave, int start, int duration,int sequneceIdx)
	{
		_name = name;
		_note = note;
		_octave = octave;
		_startInMicroSec = start;
		_durationInMicroSec = duration;
		_sequenceIdx = sequneceIdx;
		_start = start / 1000000.0f;
		_duration = duration / 1000000.0f;
		// Absolute note index: for example, note 4 in octave 5 gives 64.
		_noteIdx = note + octave * 12;
	}

	[HideInInspector][SerializeField] float _duration;
	[HideInInspector][SerializeField] int _durationInMicroSec;
	[HideInInspector][SerializeField] string _name;
	[HideInInspector][SerializeField] int _note;
	[HideInInspector][SerializeField] int _noteIdx;
	[HideInInspector][SerializeField] int _sequenceIdx;
	[HideInInspector][SerializeField] int _octave;
	[HideInInspector][SerializeField] float _nextNoteOffset;
	[HideInInspector][SerializeField] int _noteIdxPriority;
	[HideInInspector][SerializeField] float _start;
	[HideInInspector][SerializeField] int _startInMicroSec;
	public float Duration { get { return _duration; } }
	public int DurationInMicroSec { get { return _durationInMicroSec; } }
	public string Name { get { return _name; } }
	public float NextNoteOffset { get { return _nextNoteOffset; } set { _nextNoteOffset = value; } }
	public int Note { get { return _note; } }
	public int NoteIdx { get { return _noteIdx; } }
	public int NoteIdxPriority { get { return _noteIdxPriority; } set { _noteIdxPriority = value; } }
	public int Octave { get { return _octave; } }
	public int SequenceIdx { get { return _sequenceIdx; } }
	public float Start { get { return _start; } }
	public int StartInMicroSec { get { return _startInMicroSec; } }
}

public class MidiParser
{
	static readonly string[] Lut = new string[] { "C", "C#", "D", "D#", "E", "F", "F#", "G", "G#", "A", "A#", "B" };

	public static MidiSample CreateSample(byte[] bytes)
	{
		int microSecPerQuarterNote = 0;
		var stream = new MemoryStream(bytes);
		var reader = new BinaryReader(stream);
		int len = 14;
		var file = reader.ReadBytes(len);
		// Bytes 12-13 of the header chunk hold the ticks-per-quarter-note division, big-endian.
		var interp = (file[12] << 8) | (file[13]);
		len = 8;
		var header = reader.ReadBytes(len);
		len = (header[4] << 24) | (header[5] << 16) | (header[6] << 8) | header[7];
		var timeSignaturePart = reader.ReadBytes(len);
		uint read = 0;
		for (int i = 0; i < len; ++i)
		{
			// Keeps the last three bytes in a rolling window. A match needs 0x00 before FF 51,
			// i.e. a zero delta time, and the three tempo bytes follow the length byte.
			read = (read << 8) & 0xFFFFFF00 | ((uint)timeSignaturePart[i] & 0xFF);
			uint meta = read & 0xFFFFFF;
			if (meta == 0xFF51)
			{
				microSecPerQuarterNote = (timeSignaturePart[i + 2] << 16) | (timeSignaturePart[i + 3] << 8) | timeSignaturePart[i + 4];
				break;
			}
		}

		// Microseconds per tick, truncated: 500000 µs per quarter over 480 ticks gives 1041, and
		// bpm is 60000000/500000 = 120. If no tempo event is found, every note time becomes 0 and
		// bpm is infinite.
		int tickPerMicrosec = microSecPerQuarterNote / interp;
		float bpm = 60000000.0f / microSecPerQuarterNote;

		var blank = reader.ReadBytes(8);
		len = (blank[4] << 24) | (blank[5] << 16) | (blank[6] << 8) | blank[7];
		var notePart = reader.ReadBytes(len);
		int pos = 0;
		read = 0 | ((uint)(notePart[0]) << 16) | ((uint)(notePart[1]) << 8) | notePart[2];
		// Skips a leading zero-delta track-name event. Its length is a variable-length quantity,
		// read 7 bits per byte while the high bit is set.
		if (read == 0xFF03)
		{
			pos = 3;
			uint namLen = 0;
			do
			{
				read = notePart[pos++];
				namLen = (namLen << 7) | (uint)(read & 0x7F);
			} while ((read & 0x80) == 0x80);
			pos += (int)namLen;
		}
		var notes = new List<MidiNote>();

		int microNow = 0;
		int count = 0;

		read = 0;
		// Only the first delta byte is read here. Further delta bytes fall into the else branch
		// below, which shifts in 7 more bits for each byte.
		read = (read << 7) | (uint)(notePart[pos] & 0x7F);
		pos++;
		for (int i = pos; i < notePart.Length; ++i)
		{
			if (notePart[i] == 0x90)
			{
				microNow += (int)(read * tickPerMicrosec);
				// Skips the note and velocity bytes so i lands on the next delta byte, which
				// starts the next delta time.
				i += 3; //ignore values
				read = 0;
				read = (read << 7) | (uint)(notePart[i] & 0x7F);
			}
			else if (notePart[i] == 0x80)
			{
				int startNote = microNow;
				int note = notePart[++i] % 12;
				int octave = (int)Math.Floor((notePart[i++] / 12.0f));
				string noteName = Lut[note];
				microNow += (int)(read * tickPerMicrosec);
				++i;//ignore value
				read = 0;
				read = (read << 7) | (uint)(notePart[i] & 0x7F);
				// Duration is the delta before the note-off, and start is the time reached at the
				// note-on. For example, key 60 gives C in octave 5.
				int tactsAmount = microNow - startNote;
				notes.Add(new MidiNote(noteName, note, octave, startNote, tactsAmount,++count));
			}
			else
			{
				read = (read << 7) | (uint)(notePart[i] & 0x7F);
			}
		}

		var sample = ScriptableObject.CreateInstance(typeof(MidiSample)) as MidiSample;;
		if (sample != null)
		{
			sample.SetValues(bpm, interp, notes.ToArray());
		}
		return sample;
	}
}

using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

/// <summary>
/// A plain text input script: one event a line, "seconds device what state", e.g.
/// "2.5 key Return down", "3.0 axis Horizontal 1", "4 touch 640,360 down". Lines starting with # are
/// comments. Events are fed to the engine's Input at the start of the frame in which their time comes.
/// </summary>
public class InputScript
{
	readonly List<(float Time, string Device, string What, string State)> _events = new List<(float, string, string, string)>();
	int _next;

	public float Length { get; private set; }

	public InputScript(IEnumerable<string> lines)
	{
		foreach (string raw in lines)
		{
			string line = raw.Trim();
			if (line.Length == 0 || line.StartsWith("#"))
			{
				continue;
			}
			string[] parts = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
			if (parts.Length != 4)
			{
				throw new FormatException("Input script line needs 4 parts: " + line);
			}
			float time = float.Parse(parts[0], CultureInfo.InvariantCulture);
			_events.Add((time, parts[1], parts[2], parts[3]));
			Length = Math.Max(Length, time);
		}
		_events.Sort((a, b) => a.Time.CompareTo(b.Time));
	}

	public static InputScript Load(string path)
	{
		return new InputScript(File.ReadAllLines(path));
	}

	/// <summary>Feeds the events whose time has come (unscaled seconds since the start).</summary>
	public void Apply(float now)
	{
		for (; _next < _events.Count && _events[_next].Time <= now; _next++)
		{
			var e = _events[_next];
			bool down = e.State == "down";
			switch (e.Device)
			{
				case "key":
					Input.SetKey((KeyCode)Enum.Parse(typeof(KeyCode), e.What, true), down);
					break;
				case "button":
					Input.SetButton(e.What, down);
					break;
				case "axis":
					Input.SetAxis(e.What, float.Parse(e.State, CultureInfo.InvariantCulture));
					break;
				case "touch":
					string[] xy = e.What.Split(',');
					Vector2 at = new Vector2(float.Parse(xy[0], CultureInfo.InvariantCulture), float.Parse(xy[1], CultureInfo.InvariantCulture));
					Input.SetTouches(down ? new Touch(0, at, TouchPhase.Began) : new Touch(0, at, TouchPhase.Ended));
					break;
				default:
					throw new FormatException("Unknown input device: " + e.Device);
			}
		}
	}
}

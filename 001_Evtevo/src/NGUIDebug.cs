using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// This class is used to display log messages on screen.
/// </summary>

[AddComponentMenu("NGUI/Internal/Debug")]
public class NGUIDebug : MonoBehaviour
{
	/// <summary>
	/// Shared by all calls; OnGUI draws whatever is stored here.
	/// </summary>
	static List<string> mLines = new List<string>();
	static NGUIDebug mInstance = null;

	/// <summary>
	/// Log the specified text, both to the screen and to the console.
	/// </summary>

	static public void Log (string text)
	{
		if (Application.isPlaying)
		{
			// Trims before adding, so at most 21 lines are kept. At 21 the oldest is dropped, and
			// the new one brings the count back to 21.
			if (mLines.Count > 20) mLines.RemoveAt(0);
			mLines.Add(text);

			// The drawing object is created on first use and kept across scene loads.
			if (mInstance == null)
			{
				GameObject go = new GameObject("_NGUI Debug");
				mInstance = go.AddComponent<NGUIDebug>();
				DontDestroyOnLoad(go);
			}
		}
		else Debug.Log(text);
	}

	/// <summary>
	/// Helper function that converts the bounds into 4 lines that can be seen via OnDrawGizmos.
	/// </summary>

	static public void DrawBounds (Bounds b)
	{
		// Draws the outline in the XY plane at the centre depth; the z extent is ignored.
		Vector3 c = b.center;
		Vector3 min = b.center - b.extents;
		Vector3 max = b.center + b.extents;
		Debug.DrawLine(new Vector3(min.x, min.y, c.z), new Vector3(max.x, min.y, c.z), Color.red);
		Debug.DrawLine(new Vector3(min.x, min.y, c.z), new Vector3(min.x, max.y, c.z), Color.red);
		Debug.DrawLine(new Vector3(max.x, min.y, c.z), new Vector3(max.x, max.y, c.z), Color.red);
		Debug.DrawLine(new Vector3(min.x, max.y, c.z), new Vector3(max.x, max.y, c.z), Color.red);
	}

	/// <summary>
	/// Draw the log messages.
	/// </summary>

	void OnGUI ()
	{
		for (int i = 0, imax = mLines.Count; i < imax; ++i)
			GUILayout.Label(mLines[i]);
	}
}

/*
 * Gives each distinct object name a GUI row offset, spaced 20 apart and shared across all
 * instances through static fields.
 */
using System.Collections.Generic;
using UnityEngine;

public class LevelPartVersion : MonoBehaviour
{
	[SerializeField]
	[InspectorReadOnly]
	public int Version;

	private static Dictionary<string, int> _positions = new Dictionary<string, int>();

	private int _guiy;

	private static int _GUIY;

	private void Start()
	{
		// The first name seen gets 0 and the next new name gets 20; a repeated name reuses its
		// stored row.
		if (!_positions.ContainsKey(base.gameObject.name))
		{
			_guiy = _GUIY;
			_GUIY += 20;
			_positions.Add(base.gameObject.name, _guiy);
		}
		_guiy = _positions[base.gameObject.name];
	}
}

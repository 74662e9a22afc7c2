/*
 * Holds state for finding leaks: material destroyers, rigidbodies split into awake and sleeping
 * lists, loaded level parts, per-type object counts and lengths, a material-to-name map, output
 * file names and a log buffer.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class LeakFinder : MonoBehaviour
{
	private List<MaterialDestroy> _materialDestroys;

	private int _runRigidbodies;

	private Rigidbody[] _rigidbodies;

	private List<Rigidbody> _rigidAwake;

	private List<Rigidbody> _rigidSleep;

	private DynLevelPart[] _loadedLevelParts;

	private Dictionary<Type, Dictionary<string, int>> _oldObjectCounts = new Dictionary<Type, Dictionary<string, int>>();

	private Dictionary<Type, int> _oldLengths = new Dictionary<Type, int>();

	/// <summary>
	/// {0} is a placeholder filled by string.Format.
	/// </summary>
	private string _txtFile = "leakStats_{0}.txt";

	private string _txtFileRigid = "rigidStats.txt";

	private Dictionary<Material, string> _materialMap = new Dictionary<Material, string>();

	private StringBuilder _logBuilder = new StringBuilder();
}

using System;
using Random = UnityEngine.Random;
using UnityEngine;

/// <summary>
/// DoIt is private and has no caller in this class.
/// </summary>
public class GCCollecter : MonoBehaviour {
	// Use this for initialization
	private void Start () {
	}
	
	private void DoIt () {
		// Forces a full managed collection, which can stall a frame.
		GC.Collect();
		
	}
}

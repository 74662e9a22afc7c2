/*
 * Finds the colliders on the checked layers inside a sphere around the vehicle and returns them as
 * a list. It can also draw that sphere as a cyan wire gizmo.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RadarPing : Radar
{

	[SerializeField]
	private bool _drawGizmos;

	[SerializeField]
	private float _detectionRadius = 10;
	
	
	// Use this for initialization
	void Start ()
	{
	
	}




	public float DetectionRadius {
		get {
			return _detectionRadius;
		}
		set {
			_detectionRadius = value;
		}
	}

	protected override void Awake ()
	{


	}

	void OnDrawGizmos ()
	{
		if (_drawGizmos) {
			Vector3 pos;
			// In the editor there may be no vehicle yet, so the gizmo falls back to this object's
			// own position.
			if (Vehicle == null) {
				pos = transform.position;
			} else {
				pos = Vehicle.Position;
			}
			Gizmos.color = Color.cyan;
			Gizmos.DrawWireSphere (pos, _detectionRadius);
		}
	}

	protected override IList<Collider> Detect ()
	{
		// Centred on Vehicle.Position, so Detect needs a vehicle set.
		Collider[] cA = Physics.OverlapSphere (Vehicle.Position, _detectionRadius, (int)LayersChecked);
		List<Collider> cL = new List<Collider> ();
		cL.AddRange (cA);
		return cL;
	}
}

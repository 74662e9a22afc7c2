/*
 * Planar audio zone: a flat box trigger reaches maxDistanceScaled behind the object along its
 * local -X axis. Volume follows the collider's distance from the plane through the object's
 * origin, or its straight-line distance when _spherical is set. The side of that plane the
 * collider is on, measured along local +X, decides front versus behind for the base enter and exit
 * logic. Editor gizmos draw the zone and where the current volume sits.
 */
using UnityEngine;
public class AudioTrigger2D : AudioTrigger {
	
	[SerializeField] private float _hight = 10f;
	[SerializeField] protected bool _spherical;
	
	BoxCollider _boxCollider;
	
	protected float maxDistanceScaled
	{
		get
		{
			return _maxDistance*transform.localScale.x;
		}
	}
	
	float heightScaled
	{
		get
		{
			return _hight*transform.localScale.z;
		}
	}
	
	
	protected override void Start()
	{
		base.Start();
		
		// The three points lie in the plane spanned by local Y and Z through the object's position
		// (point3 equals the position). So the plane normal is local X, and distances are measured
		// along it.
		var point1 = transform.position + transform.TransformDirection(0, 0, -1);
		var point2 = point1 + transform.TransformDirection(0, 1, 0);
		var point3 = point1 + transform.TransformDirection(0, 0, 1);
		
		_plane = new Plane(point1, point2, point3);
		
		// Collider size and center are in local units, so dividing by lossyScale turns the scaled
		// distances back. For example, _maxDistance 20 with scale 2 gives maxDistanceScaled 40, a
		// local center of -10 and a local size of 20, which spans 40 world units behind the
		// origin.
		float localScaleX = 1f/transform.lossyScale.x;
		float localScaleY = 1f/transform.lossyScale.z;
		
		_boxCollider = GetComponent<BoxCollider>() ? GetComponent<BoxCollider>() : gameObject.AddComponent<BoxCollider>();
		
		_boxCollider.center = new Vector3(maxDistanceScaled / -2 * localScaleX, 0 , 0);
		_boxCollider.size = new Vector3(maxDistanceScaled  * localScaleX, 0, heightScaled * localScaleY);
		_boxCollider.isTrigger = true;
	}
	
	protected void OnDrawGizmos()
	{
		SetGizmoDistance();
		Gizmos.color = Color.white;
		Gizmos.DrawLine(transform.position + transform.TransformDirection(-maxDistanceScaled, 0,  heightScaled/2),
				transform.position +transform.TransformDirection(-maxDistanceScaled, 0, heightScaled/-2 ));
		
		//decay line
		Gizmos.DrawLine(transform.position + transform.TransformDirection(0, 0,  heightScaled/-2),
				transform.position + transform.TransformDirection(-maxDistanceScaled, 0, 0 ));
		Gizmos.DrawLine(transform.position + transform.TransformDirection(0, 0,  heightScaled/2),
				transform.position + transform.TransformDirection(-maxDistanceScaled, 0, 0));
		
		
		Gizmos.color = Color.red;
		Gizmos.DrawLine(transform.position + transform.TransformDirection(0, 0,  heightScaled/2),
				transform.position + transform.TransformDirection(0,0, heightScaled/-2 ));
		
		Gizmos.DrawLine(transform.position + transform.TransformDirection(0, 0,  0),
				transform.position + transform.TransformDirection(15, 0, 0));
		
		Gizmos.color = new Color(0,0,1,_volume);
		Gizmos.DrawLine(transform.position + transform.TransformDirection(-_currentDistance, 0,  heightScaled/2),
				transform.position +transform.TransformDirection(-_currentDistance, 0, heightScaled/-2 ));
	}

	protected float _tempDot;
	protected float _tempDiameter;
	
	protected UnityEngine.Plane _plane;

	bool _destroyed;
	protected override void UpdateVolume(Transform transform1)
	{
		if (_spherical)
		{
			_currentDistance = Vector3.Distance(transform1.position, transform.position);
		}
		else
		{
			_currentDistance = _plane.GetDistanceToPoint(transform1.position);
			_currentDistance = Mathf.Abs(_currentDistance);
		}
		float distance = maxDistanceScaled - _currentDistance;
		
		if (!_dynamic)
		{
			// Example: linear fade, maxDistanceScaled 20, plane distance 5 and volume range 0.2..1
			// give distance 15, ease 0.75, and volume 0.75*0.8+0.2 = 0.8.
			_volume = (Ease(_fadeType,distance, maxDistanceScaled ,1f,0f))*(_maxVolume-_minVolume) + _minVolume;
			
			AudioSequencer.Instance.SetVolume(_tracks, _volume, _currentDistance);
		} else
			foreach (var t in _tracks)
			{
                if (t == null)
                    continue;

				// Dynamic mode scales the track's own upper bound and only applies results inside
				// its dynamic range. Results below DynamicMinVolume leave the track at its last
				// volume.
				_volume = t.DynamicMaxVolume * (Ease(_fadeType,distance, maxDistanceScaled ,1f,0f));
				if (_volume >= t.DynamicMinVolume && _volume <= t.DynamicMaxVolume)
					AudioSequencer.Instance.SetVolume(t, _volume, _currentDistance);
			}
	}
	
	protected override void SetTriggerRelativePositionOf(Transform other)
	{
        // if the other transform is being destroyed and LateUpdate was already called erlier
		if (_destroyed || other == null)
			return;

        // A zero dot product counts as in front. When this object is destroyed or other is null,
        // the previous _trPosition is kept.
        _trPosition = Vector3.Dot(transform.TransformDirection(1, 0,0), (other.position - transform.position)) >= 0 ? TrPosition.Infront : TrPosition.Behind;
	}

	void OnDestroy()
	{	
		_destroyed = true;
	}

	private void SetGizmoDistance()
	{
		// Because this runs from OnDrawGizmos, it also clamps the serialized _maxDistance to be
		// non-negative in the editor.
		_maxDistance = Mathf.Max(_maxDistance,0);
		
		if (_currentDistance < 0 || _currentDistance >= maxDistanceScaled)
			_currentDistance = maxDistanceScaled;
	}
}

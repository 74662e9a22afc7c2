/*
 * Spherical audio zone: a trigger sphere of radius _maxDistance surrounds the object. Volume rises
 * from _minVolume at the edge to _maxVolume at _minDistance, with optional stereo pan by which
 * side of the local X axis the collider is on. Every collider counts as being in front, so the
 * base enter, stay and exit logic always takes the playing branch. OverrideVolume replaces the
 * computed volume when set.
 */
using UnityEngine;

public class AudioTrigger3D : AudioTrigger {
	
	public float? OverrideVolume { get; set; }

	private SphereCollider _spCollider;
	private Plane _plane;
    
	[SerializeField] protected int _minDistance = 10;
	[SerializeField] bool _pan;
	
	protected override void Start()
	{
        base.Start();
	    // Distances are measured in world units with Vector3.Distance, while the sphere radius is
	    // scaled by the transform. Any scale therefore makes the collider and the fade disagree.
	    if (transform.localScale != Vector3.one)
		    Debug.LogError("AudioTrigger3D gameobject is scaled! THIS MUST NOT BE!", gameObject);
		if (transform.localScale != transform.lossyScale)
			Debug.LogError("AudioTrigger3D parent is scaled! THIS MUST NOT BE!", gameObject);
	
		SetCollider(_maxDistance);
		
		if (!_pan)
			return;
		
		var point1 = transform.position + transform.TransformDirection(0, 0, -1);
		var point2 = point1 + transform.TransformDirection(0, 1, 0);
		var point3 = point1 + transform.TransformDirection(0, 0, 1);
		
		_plane = new Plane(point1, point2, point3);
	}
	
	protected void OnDrawGizmosSelected()
	{
		SetGizmoDistance();
		Gizmos.color = Color.red;
		Gizmos.DrawWireSphere(transform.position, _minDistance);
		Gizmos.color = Color.white;
		Gizmos.DrawWireSphere(transform.position, _maxDistance);
		
		Gizmos.color = new Color(0, 0, 1, (0.5f + _volume / 2.0f));
		Gizmos.DrawWireSphere(transform.position, _currentDistance);
	}
	
	public static void AddAudioTrigger3D(AudioTrack track, int maxDistance, int minDistance, GameObject gameObject, EaseType easeType = EaseType.Cubic)
	{
		if (gameObject.GetComponent<AudioTrigger3D>() )
			return;
		var trigger = gameObject.AddComponent<AudioTrigger3D>();
		if (!trigger)
			return;
		
		// These fields are set right after AddComponent, before Unity runs Start on the new
		// component.
		trigger._tracks = new AudioTrack[] { track };
		trigger._fadeType = easeType;
		trigger.SetDistance(maxDistance, minDistance);

	}
	
	protected override void UpdateVolume(Transform transform1)
	{
		_currentDistance = Vector3.Distance(transform1.position, transform.position);
		// Example: max 20, min 10, cubic, at distance 15 gives ease(5, 10) = 0.125. At 10 or
		// closer the ease clamps to 1, and beyond 20 it clamps to 0, leaving _minVolume.
		float distance = _maxDistance - _currentDistance;
		float maxDistance = _maxDistance - _minDistance;
		_volume = Mathf.Max(Ease(_fadeType, distance, maxDistance,1f,0f)*_maxVolume, _minVolume);
		{
			float volume = _volume;
			if (OverrideVolume.HasValue)
				volume = OverrideVolume.Value;

			float priority = _currentDistance;
			// An override of 0 or less sends float.MaxValue as the priority argument instead of
			// the distance.
			if (OverrideVolume.HasValue)
				if (OverrideVolume.Value <= 0)
					priority = float.MaxValue;
			
			AudioSequencer.Instance.SetVolume(_tracks,volume, priority);
		}
		
		if (_pan)
		{
			// Theta is the angle between local +X and the direction from the collider to this
			// object. The pan size eases the plane distance minus _minDistance*abs(cos theta) over
			// the fade range, and its sign is positive on the +X side. Example: a collider 15
			// units along +X with min 10, max 20 and linear fade gives theta 180°, normalDist 5
			// and pan +0.5.
			float theta = Mathf.Deg2Rad*Vector3.Angle(transform.TransformDirection(1,0,0), transform.position-transform1.position );
			float distToPlane = Mathf.Abs(_plane.GetDistanceToPoint(transform1.position));
			float normalDist = distToPlane - _minDistance*Mathf.Abs(Mathf.Cos(theta) );
			float pan = Ease(_fadeType,normalDist, (_maxDistance-_minDistance) ,1f,0f )*(Vector3.Dot(transform.TransformDirection(1,0,0), (transform1.position - transform.position)) >= 0 ? 1 : -1);

			{
				float priority = _currentDistance;
				if (OverrideVolume.HasValue)
					if (OverrideVolume.Value <= 0)
						priority = float.MaxValue;
				
				AudioSequencer.Instance.SetPan(_tracks, pan,priority);
			}
        }
	}
	
	protected override void SetTriggerRelativePositionOf(Transform other)
	{
		_trPosition = TrPosition.Any;
	}
	
	protected void SetCollider(int maxDistance)
	{
		var sphereCollider = gameObject.GetComponent<SphereCollider>();
		if (sphereCollider != null)
		{
			Debug.LogWarning("gameobject of AudioTrigger already has a Sphere Collider!", gameObject);
			_spCollider = sphereCollider;
		}
		else
			_spCollider = gameObject.AddComponent<SphereCollider>();
        
		_spCollider.center = Vector3.zero;
		_spCollider.radius = maxDistance;
		_spCollider.isTrigger = true;
	}
	
	private void SetGizmoDistance()
	{
		_maxDistance = Mathf.Max(_maxDistance,0);
		_minDistance = Mathf.Max(_minDistance,0);
		
		// Keeps 0 <= _minDistance <= _maxDistance and keeps the drawn distance inside [min, max],
		// with an unset value shown at max.
		_minDistance = Mathf.Min(_minDistance,_maxDistance);
		
		if (_currentDistance <= 0 || _currentDistance > _maxDistance)
			_currentDistance = _maxDistance;

		if (_currentDistance <= _minDistance)
			_currentDistance = _minDistance;
	}
	private void SetDistance(int maxDistance, int minDistance)
	{
		_maxDistance = maxDistance;
		_minDistance = minDistance;
		
		SetCollider(maxDistance);
	}
}

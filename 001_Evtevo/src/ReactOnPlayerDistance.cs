/*
 * Raises TriggerEnter and TriggerExit when the object tagged CameraDistanceObject comes within, or
 * leaves, a reaction radius around this object or around a set position. The checks run through
 * InvokeRepeating. The radius is recomputed from PlayerInteractions when the player switches or
 * the sound distance changes. Active records whether the target is inside, and only changes of it
 * raise events.
 */
using Helpers.TempInspector;
using Managers;
using UnityEngine;

public class ReactOnPlayerDistance : MonoBehaviour
{
	public ReactOnPlayerDistance()
	{
		Active = false;
	}
	[SerializeField, InspectorReadOnly]
	private float _reactOnPlayerDistance = -1;

	public event System.Action<Collider> TriggerEnter;
	public event System.Action<Collider> TriggerExit;

	public bool Active { get; private set; }

	public float Distance
	{
		get { return _reactOnPlayerDistance; }
		set { _reactOnPlayerDistance = value; }
	}

	private SphereCollider _sphereCollider;

	private bool _distanceOverridden;
	private bool _positionOverriden;
	private Vector3 _position;

	private int _triggerLayer;
	private float _targetDistance;
	private Transform _targetTransform;
	private Transform _cachedTransform;

	private float _wait;
	private float _dist;
	private void Start()
	{
		_triggerLayer = LayerMask.NameToLayer( "ReactOnPlayerDistanceTrigger" );
		InstanceOnPlayerSwitched();
		_targetTransform = GameObject.FindGameObjectWithTag( "CameraDistanceObject" ).transform;
		_cachedTransform = transform;
		// Each instance gets its own random check interval of 0.02 to 0.08 seconds.
		_wait = Random.Range( 0.02f, 0.08f );

		// A position set through SetPosition before Start is kept.
		if( !_positionOverriden )
		{
			_position = transform.position;
		}
		InvokeRepeating( "CheckDistance", _wait, _wait );
		PlayerInteractions.Instance.PlayerSwitched += InstanceOnPlayerSwitched;
		PlayerInteractions.Instance.SoundStuffDistanceChanged += InstanceOnPlayerSwitched;
	}

	private void CheckDistance()
	{
		// Compares squared distances, which is why _targetDistance is stored squared.
		_dist = Vector3.SqrMagnitude( _targetTransform.position - (_positionOverriden ? _position : _cachedTransform.position) );
		if( _dist <= _targetDistance )
		{
			if( !Active )
			{
				// Handler exceptions are logged, so Active still changes and the next check does
				// not raise the same event again.
				try
				{
					if( TriggerEnter != null )
						TriggerEnter( null );
				}
				catch( System.Exception e )
				{
					Debug.LogError( e, this.gameObject );
				}

				Active = true;
			}
		}
		else if( Active )
		{
			try
			{
				if( TriggerExit != null )
					TriggerExit( null );
			}
			catch( System.Exception e )
			{
				Debug.LogError( e, this.gameObject );
			}

			Active = false;
		}
	}

	private void OnDestroy()
	{
		if( PlayerInteractions.Instance != null )
		{
			PlayerInteractions.Instance.PlayerSwitched -= InstanceOnPlayerSwitched;
			PlayerInteractions.Instance.SoundStuffDistanceChanged -= InstanceOnPlayerSwitched;
		}
	}

	public void SetPosition( Vector3 position )
	{
		_position = position;
		_positionOverriden = true;
	}

	void InstanceOnPlayerSwitched()
	{
		if( !_distanceOverridden )
		{
			// Without an override the radius is ActivateSoundStuffDistance; with one, the override
			// is added to it. Example: 20 plus 5 gives 25, stored as 625.
			_targetDistance = PlayerInteractions.Instance.ActivateSoundStuffDistance;
		}
		else
		{
			_targetDistance = Distance + PlayerInteractions.Instance.ActivateSoundStuffDistance;
		}
		_targetDistance = _targetDistance * _targetDistance;
	}

	/// <summary>
	/// Overrides the distance from which it will react to player.
	/// </summary>
	public void OverrideReactDistance( float reactOnPlayerDistance )
	{
		_distanceOverridden = true;
		Distance = reactOnPlayerDistance;
		_targetDistance = Distance + PlayerInteractions.Instance.ActivateSoundStuffDistance;	
		_targetDistance = _targetDistance * _targetDistance;
	}

	private void RelayOnTriggerExit( Collider col )
	{
		// Only colliders on the ReactOnPlayerDistanceTrigger layer count. An exit is ignored while
		// paused, and an enter while PauseDelayed is set.
		if( col.gameObject.layer != _triggerLayer ) { return; }
		if( Singleton<PauseManager>.Instance.Pause ) { return; }
		Active = false;
		if( TriggerExit != null )
		{
			TriggerExit( col );
		}
	}
	private void RelayOnTriggerEnter( Collider col )
	{
		if( col.gameObject.layer != _triggerLayer ) { return; }
		if( Singleton<PauseManager>.Instance.PauseDelayed ) { return; }
		Active = true;
		if( TriggerEnter != null )
		{
			TriggerEnter( col );
		}
	}

}

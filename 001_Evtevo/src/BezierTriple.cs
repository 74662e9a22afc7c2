/*
 * A control point of a BezierCurve. Its transform position is the anchor, and its two handles are
 * stored in local space but read and written in world space. The getters cache both world handles
 * together and refresh them after a setter has run or the position has moved. With Smooth set,
 * writing one handle turns the other to point the opposite way.
 */
using UnityEngine;

public class BezierTriple : MonoBehaviour 
{
	public bool Smooth = true;
	
	private Vector3 _backwardPoint;
	private Vector3 _forwardPoint;
	private BezierCurve _parentCurve;
	
	private Vector3 _lastPosition;
	private Vector3 _cachedBackwardPoint;
	private Vector3 _cachedForwardPoint;
	private Vector3 _cachedTransformPosition;
	private bool _cached;
	private Transform _transform; //cache transform
	
	
	public Vector3 BackwardPoint
	{
		get
		{
			if(_transform == null)
				_transform = transform;
			
			// Only the position is compared, so rotating or scaling the point on its own keeps the
			// old world handles cached.
			if(!_cached || _cachedTransformPosition != _transform.position)
			{
				_cachedBackwardPoint = _transform.localToWorldMatrix.MultiplyPoint(_backwardPoint);
				_cachedForwardPoint = _transform.localToWorldMatrix.MultiplyPoint(_forwardPoint);
				_cached = true;
				_cachedTransformPosition = _transform.position;
			}
			
			return _cachedBackwardPoint;
		}

		set
		{
			if(_transform == null)
				_transform = transform;
			
			// A set clears _cached so the getter recomputes the world handles.
			_backwardPoint = _transform.worldToLocalMatrix.MultiplyPoint(value);
			_cached = false;
			
			// Keeps the forward handle's length but points it opposite the backward one: backward
			// (1,0,0) with a forward handle of length 2 makes forward (-2,0,0).
			if (Smooth)
				_forwardPoint = -_backwardPoint.normalized * _forwardPoint.magnitude;
		}
	}
	public Vector3 ForwardPoint
	{
		get
		{
			if(_transform == null)
				_transform = transform;
			
			if(!_cached || _cachedTransformPosition != _transform.position)
			{
				_cachedBackwardPoint = _transform.localToWorldMatrix.MultiplyPoint(_backwardPoint);
				_cachedForwardPoint = _transform.localToWorldMatrix.MultiplyPoint(_forwardPoint);
				_cached = true;
				_cachedTransformPosition = _transform.position;
			}
			
			return _cachedForwardPoint;
		}

		set
		{
			if(_transform == null)
				_transform = transform;
			
			_forwardPoint = _transform.worldToLocalMatrix.MultiplyPoint(value);
			_cached = false;
			
			if(Smooth)
				_backwardPoint = -_forwardPoint.normalized * _backwardPoint.magnitude;
		}
	}
	
	public Vector3 Pos{get{ return transform.position; }}

	public void OnDrawGizmos()
	{
		// Draws only for points whose parent carries a BezierCurve.
		if (!_parentCurve)
			_parentCurve = transform.parent.GetComponent<BezierCurve>();
		
		if (!_parentCurve)
			return;

		Gizmos.color = Color.gray;
		Gizmos.DrawSphere(transform.position, 0.3f);
	}
}

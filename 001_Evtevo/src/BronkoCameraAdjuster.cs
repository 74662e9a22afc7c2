/*
 * While the camera follows a spline, grows its framing rect toward the player and shifts its
 * centre. Each frame the rect is rebuilt at the size captured on entering spline mode and centred
 * on the camera's target position. When the player passes the inner _border, the rect is widened
 * toward the player up to _maxCameraRectSize. Both size and centre offset are eased with
 * _cameraLerpFactor and then sent to CameraPollingStation. OnDisable writes back the captured size
 * and a zero offset.
 */
using UnityEngine;

public class BronkoCameraAdjuster : MonoBehaviour
{

	#region Inspector

	[SerializeField]
	private float _border = 20;

	[SerializeField, Range(0.55f, 1)]
	private float _cameraLerpFactor = 0.7f;

	[SerializeField]
	private Rect _maxCameraRectSize = new Rect(0, 0, 400, 400);

	#endregion
	
	/// <summary>
	/// Cleared whenever spline following stops, so the size is captured afresh when it resumes.
	/// </summary>
	private bool _active;
	private float _originalWidth;
	private float _originalHeight;
	private bool _hasOriginalSize;
	private Rect _newRect;

	private Vector3 _lastAdjust;
	private float _currentWidth;
	private float _currentHeight;
	
	void Update()
	{
		if (Singleton<CameraPollingStation>.Instance.Values.Get(CameraValuesBool.IsFollowingSpline, this))
		{
			if (!_active)
			{
				_originalWidth = Singleton<CameraPollingStation>.Instance.MoveOnSplineSizeRect.width;
				_originalHeight = Singleton<CameraPollingStation>.Instance.MoveOnSplineSizeRect.height;
				
				_currentWidth = _originalWidth;
				_currentHeight = _originalHeight;

				_hasOriginalSize = true;
				_active = true;
			}

			Vector3 cameraTargetPos = HSMCameraStateFollowSpline.Instance.CurrentTargetPosition;

			// The rect is rebuilt at the original size each frame; only the lerp from
			// _currentWidth and _currentHeight carries growth over from one frame to the next.
			_newRect.Set(cameraTargetPos.x - _originalWidth / 2f, cameraTargetPos.z - _originalHeight / 2f, _originalWidth, _originalHeight);

			Vector3 targetToPoint = cameraTargetPos - transform.position;
			Vector3 targetToPlayer = PlayerInteractions.Instance.Player.transform.position - transform.position;

			// Adjusts only when the player is within 80 degrees of the target's direction as seen
			// from this object; otherwise the original-size rect is written.
			if (Vector3.Angle(targetToPoint, targetToPlayer) < 80)
			{

				Vector2 playerPosition = PlayerInteractions.Instance.Player.transform.position.THToVector2();

				float got = 0;
				float gor = 0;
				float got2 = 0;
				float gor2 = 0;

				// got/got2 go negative and gor/gor2 go positive by the distance past the inner
				// border; with xMin 0, border 20 and player x 10, got is -10.
				if (playerPosition.x < _newRect.xMin + _border)
				{
					got = playerPosition.x - (_newRect.xMin + _border);
				}

				if (playerPosition.x > _newRect.xMax - _border)
				{
					gor = playerPosition.x - (_newRect.xMax - _border);
				}

				if (playerPosition.y < _newRect.yMin + _border)
				{
					got2 = playerPosition.y - (_newRect.yMin + _border);
				}

				if (playerPosition.y > _newRect.yMax - _border)
				{
					gor2 = playerPosition.y - (_newRect.yMax - _border);
				}
				
				float combinedX = Mathf.Abs(got) + Mathf.Abs(gor);
				float combinedZ = Mathf.Abs(got2) + Mathf.Abs(gor2);


				if (combinedX > 0 || combinedZ > 0)
				{
					// Clamp Horizontal
					if (_newRect.width + combinedX > _maxCameraRectSize.width)
					{
						// Overflow comes off the side the player went past. Example: width 100,
						// max 140, got -60 and gor 0 give an overlap of 20. got becomes -50, the
						// resulting gor of -10 is folded back into got, and got ends at -40. Width
						// then reaches exactly 140 and the x offset is -20.
						float overlap = _newRect.width + combinedX - _maxCameraRectSize.width;

						float half = overlap * 0.5f;

						float clampedHalf = half;
						// Way right
						got += half;
						if (got > 0)
						{
							clampedHalf += got;
							got = 0;
						}

						// Way left
						gor -= clampedHalf;
						if (gor < 0)
						{
							got -= gor;
							gor = 0;
						}

						combinedX = Mathf.Abs(got) + Mathf.Abs(gor);
					}
					// With factor 0.7, easing 100 toward 140 gives 128.
					_newRect.width = Mathf.Lerp(_currentWidth, _newRect.width + combinedX, _cameraLerpFactor);
					
					// Clamp Vertical
					if (_newRect.height + combinedZ > _maxCameraRectSize.height)
					{
						float overlap = _newRect.height + combinedZ - _maxCameraRectSize.height;

						float half = overlap * 0.5f;

						float clampedHalf = half;
						// Way right
						got2 += half;
						if (got2 > 0)
						{
							clampedHalf += got2;
							got2 = 0;
						}

						// Way left
						gor2 -= clampedHalf;
						if (gor2 < 0)
						{
							got2 -= gor2;
							gor2 = 0;
						}

						combinedZ = Mathf.Abs(got2) + Mathf.Abs(gor2);
					}
					_newRect.height = Mathf.Lerp(_currentHeight, _newRect.height + combinedZ, _cameraLerpFactor);

					_currentWidth = _newRect.width;
					_currentHeight = _newRect.height;
					
					// Half the signed excess on each axis, eased from last frame's offset.
					Vector3 theVector = Vector3.Lerp(_lastAdjust, new Vector3((got + gor) / 2, 0, (got2 + gor2) / 2), _cameraLerpFactor);

					Singleton<CameraPollingStation>.Instance.Values.Set(CameraValuesVector3.AdjustFollowSplineCenter, theVector, this);

					_lastAdjust = theVector;
				}
				else
				{
					_newRect.width = Mathf.Lerp(_currentWidth, _originalWidth, _cameraLerpFactor);
					_newRect.height = Mathf.Lerp(_currentHeight, _originalHeight, _cameraLerpFactor);

					_currentWidth = _newRect.width;
					_currentHeight = _newRect.height;

					Vector3 theVector = Vector3.Lerp(_lastAdjust, Vector3.zero, _cameraLerpFactor);


					Singleton<CameraPollingStation>.Instance.Values.Set(CameraValuesVector3.AdjustFollowSplineCenter, theVector, this);

					_lastAdjust = theVector;
				}
			}

			Singleton<CameraPollingStation>.Instance.MoveOnSplineSizeRect = _newRect;
		}
		else
		{
			_active = false;
		}
	}
	
	private void OnDrawGizmosSelected()
	{
		Gizmos.DrawWireCube(transform.position, new Vector3(_maxCameraRectSize.width, 1, _maxCameraRectSize.height));
	}
	
	void OnDisable()
	{
		if (Singleton<CameraPollingStation>.Instance == null)
			return;

		if (_hasOriginalSize)
		{
			// The size is restored only if one was captured; the offset is zeroed either way.
			_newRect.Set(0, 0, _originalWidth, _originalHeight);
			Singleton<CameraPollingStation>.Instance.MoveOnSplineSizeRect = _newRect;
		}
		Singleton<CameraPollingStation>.Instance.Values.Set(CameraValuesVector3.AdjustFollowSplineCenter, Vector3.zero, this);
	}
}

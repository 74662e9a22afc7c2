/*
 * Keeps an object's rotation matched to the camera, either fully when _useInDialogs is set or by
 * yaw only. It follows rotation events from the CameraMovement singleton. When _rotateSelf is set,
 * a coroutine also polls the main camera every frame. It recomputes the target rotation only when
 * the camera has turned, and reapplies it whenever the object's own rotation differs.
 */
using System.Collections;
using UnityEngine;

public class KeepHorizontal : MonoBehaviour
{
	[SerializeField]
	private bool _rotateSelf;

	[SerializeField]
	private bool _useInDialogs = true;

	private Quaternion _lastRot;

	private Transform _camera;

	private Quaternion _rot;

	private void OnEnable()
	{
		if (Singleton<CameraMovement>.Instance == null)
		{
			// If the singleton does not exist yet, subscription is tried once more after 0.1 s,
			// and it must exist by then.
			this.DelayExec(0.1f, delegate
			{
				Singleton<CameraMovement>.Instance.RotationChanged += RotationChanged;
			});
		}
		else
		{
			Singleton<CameraMovement>.Instance.RotationChanged += RotationChanged;
		}
		if (_rotateSelf)
		{
			_camera = Camera.main.transform;
			CheckRot();
			StartCoroutine(UpdatePos());
		}
	}

	private IEnumerator UpdatePos()
	{
		while (base.enabled)
		{
			yield return null;
			CheckRot();
		}
	}

	private void CheckRot()
	{
		if (_lastRot != _camera.transform.rotation)
		{
			UpdateRot();
		}
		if (base.transform.rotation != _rot)
		{
			base.transform.rotation = _rot;
		}
	}

	private void UpdateRot()
	{
		_lastRot = _camera.rotation;
		Vector3 eulerAngles = _camera.eulerAngles;
		// With _useInDialogs false only the camera's yaw is kept, so the object stays level; e.g.
		// camera euler (30, 90, 5) gives (0, 90, 0).
		_rot = ((!_useInDialogs) ? Quaternion.Euler(0f, eulerAngles.y, 0f) : _camera.transform.rotation);
	}

	private void RotationChanged(Quaternion normal, Quaternion dialog)
	{
		base.transform.rotation = ((!_useInDialogs) ? normal : dialog);
	}

	private void OnDisable()
	{
		StopAllCoroutines();
		if (Singleton<CameraMovement>.Instance != null)
		{
			Singleton<CameraMovement>.Instance.RotationChanged -= RotationChanged;
		}
	}
}

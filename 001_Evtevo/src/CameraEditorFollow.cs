using UnityEngine;

/// <summary>
/// When in editor, move the camera to the level indicator. Helpful for making new levels!
/// </summary>
[ExecuteInEditMode]
public class CameraEditorFollow : MonoBehaviour
{
	private Vector3 oldPosition;
	[SerializeField]
	private float cameraHeight = 100;

	private PlayerInteractions _playerInteractions;

	void Start()
	{
		
	}
	
	void Update()
	{
		// The instance is fetched lazily because this also runs in edit mode, where Start order is
		// not relied on.
		if (_playerInteractions == null)
		{
			_playerInteractions = PlayerInteractions.Instance;
		}

		GameObject level = _playerInteractions.Player;

		if(level == null)
			return;

		Vector3 curPos = level.transform.position;
		// It only moves in the editor outside play mode, and only when the player has moved, so
		// manual camera edits are kept otherwise.
		if(!Application.isPlaying && Application.isEditor && curPos != oldPosition)
		{
			Vector3 pos = new Vector3(curPos.x, cameraHeight, curPos.z);
			this.transform.position = pos;
			oldPosition = curPos;
		}
	}

}

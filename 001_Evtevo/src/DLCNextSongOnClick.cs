/*
 * Shows the new-DLC notice only when the level after the current selection has new DLC. The check
 * runs again when this object is enabled, when the notice itself is enabled and after each move to
 * the next song.
 */
using UnityEngine;

public class DLCNextSongOnClick : MonoBehaviour
{
	[SerializeField]
	private GameObject _newDlcAd;

	private void Awake()
	{
		EventForwarder eventForwarder = _newDlcAd.AddComponent<EventForwarder>();
		eventForwarder.onEnable += OnEnableChild;
	}

	private void OnEnableChild(GameObject go)
	{
		OnEnable();
	}

	private void OnEnable()
	{
		_newDlcAd.SetActive(DLCStatusProvider.NewDlcAvailable(Singleton<LevelSelectionButtons>.Instance.CurrentLevel + 1));
	}

	private void OnClick()
	{
		Singleton<LevelSelectionButtons>.Instance.NextSong();
		// Checks again for the song that was just selected.
		OnEnable();
	}
}

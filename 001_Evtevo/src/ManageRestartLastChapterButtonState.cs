/*
 * Enables the button only when a chapter has been reached, meaning the index is above -1.
 */
using UnityEngine;

public class ManageRestartLastChapterButtonState : MonoBehaviour
{
	private void OnEnable()
	{
		GetComponent<UIButton>().isEnabled = Singleton<CheckpointManager>.Instance.LastReachedChapterIndex > -1;
	}
}

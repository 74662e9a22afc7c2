/*
 * Toggles the pause state through PauseManager whenever this object receives OnClick.
 */
using UnityEngine;

public class TogglePauseOnClick : MonoBehaviour
{
	void OnClick()
	{
		PauseManager.Instance.TogglePause();
	}
}

/*
 * Toggles the game's pause state through the PauseManager singleton each time this object is
 * clicked.
 */
using UnityEngine;

public class MobilePauseGui : MonoBehaviour
{
    private void Awake()
    {
    }

    private void OnClick()
    {
        Singleton<PauseManager>.Instance.TogglePause();
    }
}

/*
 * Opens the Game Center achievements view when clicked, via GameCenterManager.
 */
using UnityEngine;

public class OpenGamecenterAchievementsOnClick : MonoBehaviour 
{
	void OnClick()
    {
        GameCenterManager.showAchievements();
    }
}

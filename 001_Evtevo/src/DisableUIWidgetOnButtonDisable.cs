/*
 * Makes the listed widgets follow the enabled state of the UIButton on this object. Visible
 * entries show only while the button is disabled. Invisible entries show only while it is enabled.
 */
using UnityEngine;

public class DisableUIWidgetOnButtonDisable : MonoBehaviour
{
	public enum ActiveState
	{
		Visible = 0,
		Invisible = 1
	}

	[System.Serializable]
	public class GameobjectActiveHolder
	{
		public UIWidget UIWidget;

		public ActiveState SetToState;
	}

	[SerializeField]
	private GameobjectActiveHolder[] _gameObjects;

	private void OnEnable()
	{
		// On enable, applies the button's current state, since later changes arrive only through
		// ButtonEnableChange.
		ButtonEnableChange(GetComponent<UIButton>().isEnabled);
	}

	private void ButtonEnableChange(bool enable)
	{
		for (int i = 0; i < _gameObjects.Length; i++)
		{
			GameobjectActiveHolder gameobjectActiveHolder = _gameObjects[i];
			bool widgetEnabled;
			if (!enable)
			{
				widgetEnabled = gameobjectActiveHolder.SetToState == ActiveState.Visible;
			}
			else
			{
				widgetEnabled = gameobjectActiveHolder.SetToState != ActiveState.Visible;
			}
			gameobjectActiveHolder.UIWidget.enabled = widgetEnabled;
		}
	}
}

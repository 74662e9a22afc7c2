/*
 * On click, activates the listener object and sends it the configured message; without a listener,
 * nothing happens.
 */
using UnityEngine;

public class UIButtenClicked : MonoBehaviour {
	[SerializeField] 
	GameObject _eventListener;
	[SerializeField] 
	string _callOnClick = string.Empty;

	private void OnClick() {
		if (_eventListener == null) 
			return;

		_eventListener.SetActive(true);
		_eventListener.SendMessage(_callOnClick, SendMessageOptions.DontRequireReceiver);
	}
}

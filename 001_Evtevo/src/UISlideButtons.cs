// The game's own NGUI slide selector (missing from the first commit), written from its callers.
using System.Collections.Generic;
using Ngui;
using UnityEngine;

/// <summary>
/// Shows one of its buttons at a time (the others at alpha 0). The left and right arrow buttons,
/// or the left and right keys while it is selected, step through them (no wrap-around) and send
/// SlideButtonIndexChanged(int) to EventListener (this object when unset). Setting StartIndex
/// shows that button without sending the message.
/// </summary>
public class UISlideButtons : MonoBehaviour
{
	[SerializeField]
	private GameObject _leftButton;

	[SerializeField]
	private GameObject _rightButton;

	[SerializeField]
	private List<GameObject> _buttons = new List<GameObject>();

	[SerializeField]
	private int _startIndex;

	public GameObject EventListener;

	public GameObject LeftButton
	{
		get { return _leftButton; }
	}

	public GameObject RightButton
	{
		get { return _rightButton; }
	}

	public List<GameObject> Buttons
	{
		get { return _buttons; }
	}

	/// <summary>
	/// The index of the shown button.
	/// </summary>
	public int StartIndex
	{
		get { return _startIndex; }
		set
		{
			_startIndex = value;
			ShowSelected();
		}
	}

	/// <summary>
	/// The text of the shown button's label ("" without one).
	/// </summary>
	public string SelectedButtonText
	{
		get
		{
			if (_startIndex < 0 || _startIndex >= _buttons.Count || _buttons[_startIndex] == null)
			{
				return string.Empty;
			}
			UILabel label = _buttons[_startIndex].GetComponentInChildren<UILabel>();
			return label != null ? label.text : string.Empty;
		}
	}

	private void Start()
	{
		if (_leftButton != null)
		{
			UIEventListener.Get(_leftButton).onClick += go => Step(-1);
		}
		if (_rightButton != null)
		{
			UIEventListener.Get(_rightButton).onClick += go => Step(1);
		}
		ShowSelected();
	}

	public void AddButton(GameObject button)
	{
		_buttons.Add(button);
		ShowSelected();
	}

	/// <summary>
	/// Hides and forgets all buttons.
	/// </summary>
	public void ClearButtons()
	{
		foreach (GameObject button in _buttons)
		{
			SetAlpha(button, 0f);
		}
		_buttons.Clear();
		_startIndex = 0;
	}

	private void OnKey(KeyCode key)
	{
		if (key == KeyCode.LeftArrow)
		{
			Step(-1);
		}
		else if (key == KeyCode.RightArrow)
		{
			Step(1);
		}
	}

	private void Step(int direction)
	{
		int index = Mathf.Clamp(_startIndex + direction, 0, _buttons.Count - 1);
		if (!enabled || _buttons.Count == 0 || index == _startIndex)
		{
			return;
		}
		_startIndex = index;
		ShowSelected();
		GameObject listener = EventListener != null ? EventListener : gameObject;
		listener.SendMessage("SlideButtonIndexChanged", index, SendMessageOptions.DontRequireReceiver);
	}

	private void ShowSelected()
	{
		for (int i = 0; i < _buttons.Count; i++)
		{
			SetAlpha(_buttons[i], i == _startIndex ? 1f : 0f);
		}
	}

	private static void SetAlpha(GameObject button, float alpha)
	{
		UIWidget widget = button != null ? button.GetComponent<UIWidget>() : null;
		if (widget != null)
		{
			widget.alpha = alpha;
		}
	}
}

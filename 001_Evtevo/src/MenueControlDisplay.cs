/*
 * Switches the controls screen between the gamepad, mouse and keyboard panels as a slide button
 * changes. The previously shown panel is played with TweenTool group 1, and the new panel is
 * activated and played with group 0. The component's UIButtonKeys then gets a new down target in
 * the shown panel, so keyboard or pad navigation moves into it. _currentDisplayedInput tracks
 * which panel is shown.
 */
using UnityEngine;

public class MenueControlDisplay : MonoBehaviour
{
    [SerializeField]
    private GameObject _gamepadPanel;
    [SerializeField]
    private GameObject _mousePanel;
    [SerializeField]
    private GameObject _keyboardPanel;
    [SerializeField]
    private GameObject _gamepadStrokeButton;
    [SerializeField]
    private GameObject _mouseStrokeButton;
    [SerializeField]
    private GameObject _keyboardMoveUpButton;

    /// <summary>
    /// Starts as Gamepad, the first enum value, so the first change plays the gamepad panel's
    /// group-1 tween even if that panel was never shown.
    /// </summary>
    private DisplayedInput _currentDisplayedInput;
    private DisplayedInput _lastDisplayedInput;
    private UIButtonKeys _keyAllocation;


    void Start() 
	{
        _keyAllocation = GetComponent<UIButtonKeys>();
    }

    enum DisplayedInput
    {
        Gamepad,
        Mouse,
        Keyboard,
    }


    void ChangeDisplayedInput(DisplayedInput newInput)
    {

        _lastDisplayedInput = _currentDisplayedInput;

        switch (_lastDisplayedInput)
        {
            case DisplayedInput.Gamepad:
                TweenTool.Play(_gamepadPanel, 1, false, true);
                break;
            case DisplayedInput.Mouse:
                TweenTool.Play(_mousePanel, 1, false, true);
                break;
            case DisplayedInput.Keyboard:
                TweenTool.Play(_keyboardPanel, 1, false, true);
                break;
        }

        _currentDisplayedInput = newInput;
    }

    public void SlideButtonIndexChanged(int newIndex)
    {
        switch (newIndex)
        {
            case 0:
				ChangeDisplayedInput(DisplayedInput.Gamepad);
                NGUITools.SetActive(_gamepadPanel, true);
				TweenTool.Play(_gamepadPanel, 0, false, true);
                // Down navigation from this control goes to the chosen button of the newly shown
                // panel.
                _keyAllocation.selectOnDown = _gamepadStrokeButton.GetComponent<UIButtonKeys>();
				break;
            case 1:
				ChangeDisplayedInput(DisplayedInput.Mouse);
                NGUITools.SetActive(_mousePanel, true);
				TweenTool.Play(_mousePanel, 0, false, true);
                _keyAllocation.selectOnDown = _mouseStrokeButton.GetComponent<UIButtonKeys>();
				break;
		    case 2:
				ChangeDisplayedInput(DisplayedInput.Keyboard);
                NGUITools.SetActive(_keyboardPanel, true);
                TweenTool.Play(_keyboardPanel, 0, false, true);
                _keyAllocation.selectOnDown = _keyboardMoveUpButton.GetComponent<UIButtonKeys>();
                break;
            default:
                // An index outside 0 to 2 only logs an error and leaves the panels and navigation
                // unchanged.
                Debug.LogError("Wrong Index In Menue Control Display: ", gameObject);
                break;
        }
    }


}

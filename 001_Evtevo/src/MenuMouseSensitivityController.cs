/*
 * Binds a slider to GameSettings.MouseSensitivity. The slider shows the stored value on enable,
 * the default button sets it to 0.5, and OnSliderChange writes slider values back.
 */
using UnityEngine;

public class MenuMouseSensitivityController : MonoBehaviour 
{
    [SerializeField]
    private UISlider _slider;

    [SerializeField]
    private GameObject _defaultButton;


    void Start() 
	{
        UIEventListener.Get(_defaultButton).onClick += ResetToDefault;
    }

    void OnEnable()
    {
        if (_slider != null)
        {
            _slider.sliderValue = GameSettings.MouseSensitivity;
        }
    }

    void ResetToDefault(GameObject go)
    {
        if (_slider != null)
        {
            _slider.sliderValue = 0.5f;
        }
    }


    public void OnSliderChange(float value)
    {
        GameSettings.MouseSensitivity = value;

    }

}

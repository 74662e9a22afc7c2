/*
 * Runs the graphics options menu. It keeps two snapshots: the settings read when the menu opens
 * and the values picked since then. Each setter updates the picked snapshot and calls
 * CheckChanges. CheckChanges enables Apply, and points right-navigation from the back button at
 * it, only while the two snapshots differ. Awake builds one slide button for each distinct screen
 * size. Apply sends resolution and fullscreen to Screen and stores the other values in
 * GameSettings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ngui;
using UnityEngine;

public class GraphicsMenu : MonoBehaviour
{
	/// <summary>
	/// CheckChanges compares this snapshot field by field. Because it is a struct, assigning it
	/// copies every field.
	/// </summary>
	private struct MenueGraphicValues
	{
		public int Width;

		public int Height;

		public bool FullScreen;

		public EffectQualityLevel EffectQuality;

		public bool AntiAliasing;

		public bool LightFX;
	}

	[SerializeField]
	private UICheckbox _fullscreenCheckbox;

	[SerializeField]
	private UISlideButtons _resolution;

	[SerializeField]
	private Transform _resolutionLabelsParent;

	[SerializeField]
	private GameObject _resolutionLabelExample;

	[SerializeField]
	private GameObject _goBackButton;

	[SerializeField]
	private GameObject _applyButton;

	[SerializeField]
	private MenueEffectQualityButton _qualityButton;

	[SerializeField]
	private MenuAntiAliasButton _antiAliasButton;

	[SerializeField]
	private GameObject _buttonDetect;

	[SerializeField]
	private UICheckbox _lightFXCheckbox;

	/// <summary>
	/// Maps each distinct width and height to its slide button index. The keys set only width and
	/// height.
	/// </summary>
	private Dictionary<Resolution, int> _resolutionsPossible = new Dictionary<Resolution, int>();

	private MenueGraphicValues _graphicValuesOnEnable;

	private MenueGraphicValues _graphicValuesSelected;

	private void Awake()
	{
		int buttonIndex = 0;
		// Distinct on the label text merges modes that differ only in refresh rate, so two 1920 x
		// 1080 modes become one button. This also keeps Add below from failing on a duplicate key.
		foreach (string item in Screen.resolutions.Select((Resolution r) => r.width + " x " + r.height).Distinct())
		{
			GameObject resolutionLabel = (GameObject)UnityEngine.Object.Instantiate(_resolutionLabelExample, _resolutionLabelExample.transform.position, Quaternion.identity);
			resolutionLabel.transform.parent = _resolutionLabelsParent;
			resolutionLabel.transform.localScale = _resolutionLabelExample.transform.localScale;
			resolutionLabel.transform.rotation = _resolutionLabelExample.transform.rotation;
			resolutionLabel.GetComponent<UILabel>().text = item;
			_resolution.AddButton(resolutionLabel);
			// OnEnable sets StartIndex again from the live screen size.
			if (item == _graphicValuesOnEnable.Width + " x " + _graphicValuesOnEnable.Height)
			{
				_resolution.StartIndex = buttonIndex;
			}
			// Reads the numbers back from the label, so "1280 x 720" gives 1280 and 720.
			string[] sizeParts = item.Split(new string[1] { " x " }, StringSplitOptions.None);
			int width = int.Parse(sizeParts[0]);
			int height = int.Parse(sizeParts[1]);
			Resolution key = new Resolution
			{
				height = height,
				width = width
			};
			_resolutionsPossible.Add(key, buttonIndex);
			buttonIndex++;
		}
		// The template label is removed once every copy exists.
		UnityEngine.Object.Destroy(_resolutionLabelExample.gameObject);
		UIEventListener.Get(_applyButton).onClick += OnApply;
		UIEventListener.Get(_goBackButton).onClick += Reset;
		UIEventListener.Get(_buttonDetect).onClick += DetectValues;
	}

	private void Start()
	{
		// The light FX option starts disabled and hidden.
		_lightFXCheckbox.GetComponent<UIButton>().isEnabled = false;
		_lightFXCheckbox.gameObject.SetActive(false);
	}

	private void OnEnable()
	{
		_graphicValuesOnEnable.Width = Screen.width;
		_graphicValuesOnEnable.Height = Screen.height;
		_graphicValuesOnEnable.FullScreen = Screen.fullScreen;
		_graphicValuesOnEnable.EffectQuality = GameSettings.EffectQuality;
		_graphicValuesOnEnable.AntiAliasing = GameSettings.AntiAliasing;
		_graphicValuesOnEnable.LightFX = GameSettings.LightFXEnabled;
		Resolution currentResolution = default(Resolution);
		currentResolution.width = _graphicValuesOnEnable.Width;
		currentResolution.height = _graphicValuesOnEnable.Height;
		// If the current size is not in the list, this falls back to the last index (see
		// FindSlideButtonIndex).
		_resolution.StartIndex = FindSlideButtonIndex(currentResolution);
		_fullscreenCheckbox.isChecked = _graphicValuesOnEnable.FullScreen;
		_qualityButton.SetQualitySettings(_graphicValuesOnEnable.EffectQuality);
		_antiAliasButton.SetQualitySettings(_graphicValuesOnEnable.AntiAliasing);
		_lightFXCheckbox.isChecked = _graphicValuesOnEnable.LightFX;
		// Copying the struct makes the picked values equal to the opened ones, so Apply starts
		// disabled.
		_graphicValuesSelected = _graphicValuesOnEnable;
		_applyButton.GetComponent<UIButton>().isEnabled = false;
		// While nothing differs, right from the back button goes to the Detect button.
		_goBackButton.GetComponent<UIButtonKeys>().selectOnRight = _buttonDetect.GetComponent<UIButtonKeys>();
	}

	private void OnApply(GameObject go)
	{
		// Resolution and fullscreen go straight to Screen. Save stores only quality, anti-aliasing
		// and light FX. UpdateSettings then runs with the quality just saved.
		Screen.SetResolution(_graphicValuesSelected.Width, _graphicValuesSelected.Height, _graphicValuesSelected.FullScreen);
		Save(_graphicValuesSelected);
		GraphicsSettings.UpdateSettings(GameSettings.EffectQuality);
		_applyButton.GetComponent<UIButton>().isEnabled = false;
		_goBackButton.GetComponent<UIButtonKeys>().selectOnRight = _buttonDetect.GetComponent<UIButtonKeys>();
		// Focus moves to the back button because Apply has just been disabled.
		UICamera.selectedObject = _goBackButton;
	}

	private void Save(MenueGraphicValues values)
	{
		GameSettings.EffectQuality = values.EffectQuality;
		GameSettings.AntiAliasing = values.AntiAliasing;
		GameSettings.LightFXEnabled = values.LightFX;
	}

	private void CheckChanges()
	{
		if (_graphicValuesOnEnable.Width != _graphicValuesSelected.Width || _graphicValuesOnEnable.Height != _graphicValuesSelected.Height || _graphicValuesOnEnable.FullScreen != _graphicValuesSelected.FullScreen || _graphicValuesOnEnable.EffectQuality != _graphicValuesSelected.EffectQuality || _graphicValuesOnEnable.AntiAliasing != _graphicValuesSelected.AntiAliasing || _graphicValuesOnEnable.LightFX != _graphicValuesSelected.LightFX)
		{
			_applyButton.GetComponent<UIButton>().isEnabled = true;
			_goBackButton.GetComponent<UIButtonKeys>().selectOnRight = _applyButton.GetComponent<UIButtonKeys>();
			// Keeps the quality and anti-aliasing buttons showing the picked values.
			_qualityButton.SetQualitySettings(_graphicValuesSelected.EffectQuality);
			_antiAliasButton.SetQualitySettings(_graphicValuesSelected.AntiAliasing);
		}
		else
		{
			_applyButton.GetComponent<UIButton>().isEnabled = false;
			_goBackButton.GetComponent<UIButtonKeys>().selectOnRight = _buttonDetect.GetComponent<UIButtonKeys>();
		}
	}

	public void SetSelectedResolution(int width, int height)
	{
		_graphicValuesSelected.Width = width;
		_graphicValuesSelected.Height = height;
		CheckChanges();
	}

	public void SetEffectQuality(EffectQualityLevel effectQuality)
	{
		_graphicValuesSelected.EffectQuality = effectQuality;
		CheckChanges();
	}

	public void SetAntiAliasingFilter(bool filter)
	{
		_graphicValuesSelected.AntiAliasing = filter;
		CheckChanges();
	}

	public void FullScreenButtonClicked()
	{
		_graphicValuesSelected.FullScreen = _fullscreenCheckbox.isChecked;
		CheckChanges();
	}

	public void LightFXClicked()
	{
		_graphicValuesSelected.LightFX = _lightFXCheckbox.isChecked;
		CheckChanges();
	}

	public void Reset(GameObject go)
	{
		// Only the fullscreen checkbox is restored here. OnEnable reads every value again when the
		// menu next opens.
		_fullscreenCheckbox.isChecked = _graphicValuesOnEnable.FullScreen;
	}

	public void DetectValues(GameObject go)
	{
		// The detected level is shown on the quality button and recorded as a picked change, which
		// can enable Apply.
		EffectQualityLevel detectedQualityLevel = GraphicsSettings.DetectQualityLevel(60);
		_qualityButton.SetQualitySettings(detectedQualityLevel);
		SetEffectQuality(detectedQualityLevel);
	}

	/// <summary>
	/// Searches the map in order for a matching width and height. With no match it logs an error
	/// and returns Count - 1, which is the last index, or -1 if the map is empty.
	/// </summary>
	private int FindSlideButtonIndex(Resolution currentResolution)
	{
		foreach (KeyValuePair<Resolution, int> item in _resolutionsPossible)
		{
			if (item.Key.height == currentResolution.height && item.Key.width == currentResolution.width)
			{
				return item.Value;
			}
		}
		UnityEngine.Debug.LogError("Slide Button Index could not be found: ");
		return _resolutionsPossible.Count - 1;
	}
}

// The game's own input mapping row (missing from the first commit), written from its callers.
using Ngui;
using UnityEngine;

/// <summary>
/// One cInput key of the controls menu: its label shows the input bound to Key.
/// </summary>
public class UIInputMapping : MonoBehaviour
{
	[SerializeField]
	private string _key;

	[SerializeField]
	private UILabel _label;

	/// <summary>
	/// The cInput key name, e.g. "Attack_Keyboard".
	/// </summary>
	public string Key
	{
		get { return _key; }
	}

	private void OnEnable()
	{
		UpdateText();
	}

	public void UpdateText()
	{
		UILabel label = _label != null ? _label : GetComponentInChildren<UILabel>();
		if (label != null)
		{
			label.text = cInput.GetText(_key);
		}
	}
}

/*
 * Wires an OK and a Cancel button's click events to this component's handlers when Unity calls
 * Start.
 */
using UnityEngine;

public class Messagebox : MonoBehaviour
{
	[SerializeField] Ngui.UILabel _text;
	[SerializeField] UIButton _ok;
	[SerializeField] UIButton _cancel;
	
	
	private void Start ()
	{
		// Each button needs an OnClickEvent component, or GetComponent returns null and the
		// subscription throws.
		_ok.GetComponent<OnClickEvent> ().Clicked += OnOKClicked;
		_cancel.GetComponent<OnClickEvent> ().Clicked += OnCancelClicked;
	}
	
	private void OnOKClicked ()
	{
		
	}
	
	private void OnCancelClicked ()
	{
		
	}
}

/*
 * Swaps the inherited dialog entry between a touch version, a mouse-emulated touch version and the
 * entry first assigned, following touch-input changes while the component is enabled.
 */
using UnityEngine;

public class ShowDialogTouch : ShowDialog
{
	[SerializeField]
	private DialogEntry _dialogEntryTouch;

	public DialogEntry DialogEntryTouch
	{
		get
		{
			return _dialogEntryTouch;
		}
	}

	[SerializeField]
	private DialogEntry _dialogEntryMouseTouch;

	public DialogEntry DialogEntryMouseTouch
	{
		get
		{
			return _dialogEntryMouseTouch;
		}
	}

	private DialogEntry _originalDialogEntry;

	void Awake()
	{
		// Stored before SetTouch runs, so the first entry can be put back when touch input turns
		// off.
		_originalDialogEntry = _dialogEntry;
		SetTouch(InputDeviceManager.IsTouch);
	}

	void OnEnable()
	{
		InputDeviceManager.IsTouchChanged += SetTouch;
	}

	void OnDisable()
	{
		InputDeviceManager.IsTouchChanged -= SetTouch;
	}

	void SetTouch(bool isTouch)
	{
		if (isTouch)
		{
			// Mouse emulation wins. If isTouch is true but InputDeviceManager.IsTouch already
			// reads false, the entry stays unchanged.
			if(InputDeviceManager.IsMouseTouchEmulation)
			{
				_dialogEntry = _dialogEntryMouseTouch;
			}
			else if(InputDeviceManager.IsTouch)
			{
				_dialogEntry = _dialogEntryTouch;
			}
			
		}
		else
		{
			_dialogEntry = _originalDialogEntry;
		}
	}
}

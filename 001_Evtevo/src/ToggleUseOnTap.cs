/*
 * Each tap flips the faked use input. With _setRotationalInput set, the tap also toggles
 * rotational input and listens for double taps while use is on, and a double tap taps again.
 */
using UnityEngine;

public class ToggleUseOnTap : TouchBase
{
	[SerializeField]
	private bool _setRotationalInput;
	
	public override void Tapped()
	{
		var newUseActive = !TouchInput.FakeUseActive;
		TouchInput.FakeUse(newUseActive);

		if (_setRotationalInput)
		{
			Singleton<TouchInputManager>.Instance.SetRotationalInput(newUseActive);

			if (newUseActive)
			{
				// The handler is subscribed only while use is on, and OnDisable removes it if the
				// manager still exists.
				Singleton<TouchInputManager>.Instance.DoubleTap += InstanceOnDoubleTap;
			}
			else
			{
				Singleton<TouchInputManager>.Instance.DoubleTap -= InstanceOnDoubleTap;
			}
		}
	}

	private void InstanceOnDoubleTap()
	{
		if (InputDeviceManager.IsTouch)
		{
			// On touch, clears the two-finger tap flag and cancels tap movement 0.1 later, before
			// toggling use.
			Singleton<TouchInputManager>.Instance.TwoFingerTap = false;
			this.DelayExec(0.1f, () => Singleton<TouchInputManager>.Instance.CancelTapMovement());
		}
		
		Tapped();
	}

	void OnDisable()
	{
		if (Singleton<TouchInputManager>.Instance != null)
		{
			Singleton<TouchInputManager>.Instance.DoubleTap -= InstanceOnDoubleTap;
		}
	}
}

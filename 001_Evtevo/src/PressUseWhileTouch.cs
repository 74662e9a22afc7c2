using UnityEngine;

/// <summary>
/// Touch handler that holds the use input while a finger is down. FingerDown fakes a press of the
/// RB button and the use action, and FingerUp releases both. When enabled, rotational touch input
/// is switched on and off along with them.
/// </summary>
public class PressUseWhileTouch : TouchBase
{
	[SerializeField]
	private bool _useRotationalTouchInput = true;

	public override bool EatTouch
	{
		get { return false; }
	}

	public override void FingerDown()
	{
		TouchInputManager.Instance.ButtonStateRB.FakeDown = true;
		TouchInput.FakeUse( true );
		if ( _useRotationalTouchInput )
		{
			TouchInputManager.Instance.SetRotationalInput( true );
		}
	}

	public override void FingerUp()
	{
		TouchInputManager.Instance.ButtonStateRB.FakeDown = false;
		TouchInput.FakeUse( false );

		if ( _useRotationalTouchInput )
		{
			TouchInputManager.Instance.SetRotationalInput( false );
		}
	}
}

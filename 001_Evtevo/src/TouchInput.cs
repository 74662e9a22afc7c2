/*
 * Translates a TouchInputManager's touch and button state into the IInputDevice queries. Static
 * fake flags let other code simulate a held use or attack button. For those two buttons, the Down
 * and Up queries turn the flags into single-query edges by remembering the last reported state.
 */
using System;
using UnityEngine;

[System.Serializable]
public class TouchInput : IInputDevice {
	public TouchInputManager InputManagerPrefab;
	public TouchInputManager InputManagerPrefabIpad;
	public TouchInputManager InputManagerPrefabStandalone;

	[HideInInspector]
	public TouchInputManager TouchInputManager;

	public Vector3 GetDirectionVector() {
		// On-screen movement takes priority when it is non-zero; otherwise the Movement control's
		// position is used.
		if(TouchInputManager.ScreenMovement != Vector2.zero) return TouchInputManager.ScreenMovement.THToVector3();
		return TouchInputManager.Movement.position.THToVector3();
	}

	#region Primary Action Button

	public bool IsPrimaryActionButtonPressed() {
		// A two-finger tap counts as pressed and down, but it never produces an Up.
		if(TouchInputManager.TwoFingerTap) return true;
		return TouchInputManager.ButtonStateA.IsFingerDown;
	}
	public bool IsPrimaryActionButtonDown() {
		if(TouchInputManager.TwoFingerTap) return true;
		return TouchInputManager.ButtonStateA.Down;
	}
	public bool IsPrimaryActionButtonUp() {
		return TouchInputManager.ButtonStateA.Up;
	}

	#endregion

	#region Use Pickup Button

	public bool IsUseButtonPressed() {
		if(FakeUseActive) return true;
		return TouchInputManager.ButtonStateRB.IsFingerDown;
	}

	/// <summary>
	/// Static, so it is shared by every TouchInput instance.
	/// </summary>
	private static bool _fakeUse;
	private static bool _fakeUseLastFrame;
	public static bool FakeUseActive {
		get { return _fakeUse; }
	}

	public static void FakeUse(bool state) {
		_fakeUse = state;
	}

	public bool IsUseButtonDown() {
		// After FakeUse(true), the first Down query returns true once and records that; later
		// queries fall through to the real button. Up mirrors this after FakeUse(false).
		if(FakeUseActive && !_fakeUseLastFrame) {
			_fakeUseLastFrame = true;
			return true;
		}
		return TouchInputManager.ButtonStateRB.Down;
	}
	public bool IsUseButtonUp() {
		if(!FakeUseActive && _fakeUseLastFrame) {
			_fakeUseLastFrame = false;
			return true;
		}
		return TouchInputManager.ButtonStateRB.Up;
	}

	#endregion

	#region Attack Button

	private static bool _fakeAttack;
	private static bool _fakeAttackLastFrame;

	public bool IsAttackButtonPressed() {
		if(_fakeAttack) return true;
		return TouchInputManager.ButtonStateX.IsFingerDown;
	}
	public bool IsAttackButtonDown() {
		if(_fakeAttack && !_fakeAttackLastFrame) {
			_fakeAttackLastFrame = true;
			return true;
		}
		return TouchInputManager.ButtonStateX.Down;
	}
	public bool IsAttackButtonUp() {
		if(!_fakeAttack && _fakeAttackLastFrame) {
			_fakeAttackLastFrame = false;
			return true;
		}
		return TouchInputManager.ButtonStateX.Up;
	}
	public static bool FakeAttackActive {
		get { return _fakeAttack; }
	}
	public static void FakeAttack(bool state) {
		// If attack was already faked, the edge is marked as reported, so a repeated
		// FakeAttack(true) gives no second Down, and FakeAttack(false) still yields one Up.
		if(_fakeAttack) _fakeAttackLastFrame = true;
		_fakeAttack = state;
	}

	#endregion

	#region Sound Info Button

	public bool IsSoundInfoModeButtonDown() {
		return TouchInputManager.ButtonStateB.Down;
	}

	#endregion

	#region Pause Button

	public bool IsPauseButtonDown() {
		return TouchInputManager.ButtonStatePause.Down;
	}

	#endregion

	#region Mouse

	/// <summary>
	/// Touch input never uses the mouse path.
	/// </summary>
	public bool UseMouse { get { return false; } }

	#endregion
}

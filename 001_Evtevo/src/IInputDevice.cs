using UnityEngine;

/// <summary>
/// Input device
/// </summary>
public interface IInputDevice
{
	/// <summary>
	/// Gets the direction vector from the controller.
	/// </summary>
	/// <returns></returns>
	Vector3 GetDirectionVector();

	/// <summary>
	/// Gets a value indicating whether this instance is primary action button pressed.
	/// </summary>
	bool IsPrimaryActionButtonPressed();

	/// <summary>
	/// Gets a value indicating whether this instance is primary action button down.
	/// </summary>
	bool IsPrimaryActionButtonDown();

	/// <summary>
	/// Gets a value indicating whether this instance is primary action button up.
	/// </summary>
	bool IsPrimaryActionButtonUp();

	/// <summary>
	/// Gets a value indicating whether this instance is use button pressed.
	/// </summary>
	bool IsUseButtonPressed();

	/// <summary>
	/// Gets a value indicating whether this instance is use button down.
	/// </summary>
	bool IsUseButtonDown();

	/// <summary>
	/// Gets a value indicating whether this instance is use button up.
	/// </summary>
	bool IsUseButtonUp();

	/// <summary>
	/// Gets a value indicating whether this instance is attack button pressed.
	/// </summary>
	bool IsAttackButtonPressed();

	/// <summary>
	/// Gets a value indicating whether this instance is attack button down.
	/// </summary>
	bool IsAttackButtonDown();

	/// <summary>
	/// Gets a value indicating whether this instance is attack button up.
	/// </summary>
	bool IsAttackButtonUp();

	/// <summary>
	/// Gets a value indicating whether this instance is sound info mode button down.
	/// </summary>
	bool IsSoundInfoModeButtonDown();

	/// <summary>
	/// Gets a value indicating whether this instance is pause button down.
	/// </summary>
	bool IsPauseButtonDown();

	/// <summary>
	/// Gets a value indicating whether this instance uses the mouse
	/// </summary>
	bool UseMouse { get; }
}

/// <summary>
/// Easing types
/// </summary>
public enum EaseType
{
	/// <summary>
	/// Cubic easing
	/// </summary>
	Cubic,

	/// <summary>
	/// Linear easing
	/// </summary>
	Linear,

	/// <summary>
	/// Quadratic easing
	/// </summary>
	Quadratic,

	/// <summary>
	/// Quartic easing
	/// </summary>
	Quartic
}

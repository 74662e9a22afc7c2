/// <summary>
/// Effect quality level.
/// </summary>
public enum EffectQualityLevel
{
	/// <summary>
	/// None is -1, so High is 0 and Low is 2.
	/// </summary>
	None = -1,
	High,
	Medium,
	Low
}

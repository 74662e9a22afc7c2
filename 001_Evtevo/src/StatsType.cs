/// <summary>
/// Value type of a Stat.
/// </summary>
public enum StatsType
{
	Int,
}

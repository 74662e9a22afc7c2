using UnityEngine;

/// <summary>
/// Named counter that forwards increments to UserStats.
/// </summary>
public struct Stat
{
    public string Name;
    public StatsType StatsType;
    public Stats Stats;

    public Stat(string name, StatsType statsType, Stats stats)
    {
        Name = name;
        StatsType = statsType;
        Stats = stats;
    }

    public void Increment(float amount)
    {
        UserStats.IncrementStat(this,amount);
    }

}

public class UserStats
{
    /// <summary>
    /// Names match the Stats enum members they pair with.
    /// </summary>
    public static Stat[] Stats = {
                                     new Stat("BeatCount",StatsType.Int,global::Stats.BeatCount), 
                                     new Stat("ContainerCount",StatsType.Int,global::Stats.ContainerCount),
                                     new Stat("RhythmCount",StatsType.Int,global::Stats.RhythmCount),  
                                     new Stat("SnarestreamCount",StatsType.Int,global::Stats.SnarestreamCount), 
                                     new Stat("SoldierCount",StatsType.Int,global::Stats.SoldierCount), 
                                 };

    /// <summary>
    /// Counted by the platform's stats (Achievements).
    /// </summary>
    public static void IncrementStat(Stat stat,float amount)
    {
       Achievements.IncrementStat(stat.Stats, amount);
    }

}

/// <summary>
/// The tracked stats; each value is its index in UserStats.Stats.
/// </summary>
public enum Stats
{
    BeatCount,
    ContainerCount,
    RhythmCount,
    SnarestreamCount,
    SoldierCount,
}

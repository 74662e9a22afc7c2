using UnityEngine;

/// <summary>
/// Achievement and stat facade. Goes to Game Center through IOSManager when it runs; otherwise (no
/// platform service here) unlocks are kept in PlayerPrefs as "achievement" + name, and stat counts
/// as "stat" + name, where IOSManager keeps them too.
/// </summary>
public static class Achievements
{
	public static void UnlockAchievement(Achievement achievement)
	{
		if (IOSManager.HaveInstance)
		{
			IOSManager.Instance.UnlockAchievement(achievement);
			return;
		}
		if (PlayerPrefs.GetInt("achievement" + achievement, 0) == 0)
		{
			PlayerPrefs.SetInt("achievement" + achievement, 1);
			Debug.Log("Achievement unlocked: " + achievement);
		}
	}

	public static void IncrementStat(Stats stat, float amount)
	{
		if (IOSManager.HaveInstance)
		{
			IOSManager.Instance.IncrementStat(stat, amount);
			return;
		}
		PlayerPrefs.SetInt("stat" + stat, PlayerPrefs.GetInt("stat" + stat, 0) + Mathf.RoundToInt(amount));
	}

	public static void ResetStatsAndAchievements()
	{
		if (IOSManager.HaveInstance)
		{
			IOSManager.Instance.ResetStatsAndAchievements();
			return;
		}
		foreach (Achievement achievement in System.Enum.GetValues(typeof(Achievement)))
		{
			PlayerPrefs.DeleteKey("achievement" + achievement);
		}
		foreach (Stats stat in System.Enum.GetValues(typeof(Stats)))
		{
			PlayerPrefs.SetInt("stat" + stat, 0);
		}
		Debug.Log("Stats and achievements reset");
	}
}

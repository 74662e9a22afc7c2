/*
 * Checks the mobile build's platform components in a single frame. The objects for other platforms
 * must be gone, the button must take its mobile position and scale, and no IOSManager instance may
 * be left. It also checks that unlocking an achievement writes PlayerPrefs key "achievement" plus
 * the enum name with value 1.
 */
using UnityEngine;
using Xunit;

public class PlatformTests : GameTest
{
	[Fact]
	public void TheMobileBuildDropsOtherPlatformsGlueAndKeepsAchievementsOnTheDevice()
	{
		GameObject button = null, unlock = null;
		EngineHost.Build(() =>
		{
			SceneKit.Make("GameCenter", null, typeof(IOSManager));
			SceneKit.Make("TwoInOne", null, typeof(TwoInOneUtil), typeof(TwoInOneSwitchHandler));
			SceneKit.Make("DesktopOnly", null, typeof(DestroyOnMobile));
			SceneKit.Make("WiiUOnly", null, typeof(DisableOnNotWiiU));
			button = SceneKit.Make("Button", null, typeof(ChangeTransformOnMobile));
			button.GetComponent<ChangeTransformOnMobile>().Set("_mobilePosition", new Vector3(1f, 2f, 0f)).Set("_mobileScale", new Vector3(2f, 2f, 2f));
			unlock = SceneKit.Make("Unlock", null, typeof(UnlockAchievement));
			unlock.GetComponent<UnlockAchievement>().Set("_achievement", Achievement.Level_2);
		});
		// One step lets each component's start-up code run, which is when the platform checks take
		// effect.
		EngineHost.Step();
		foreach (string gone in new[] { "GameCenter", "TwoInOne", "DesktopOnly", "WiiUOnly" })
		{
			Assert.Null(GameObject.Find(gone));
		}
		Assert.Equal(new Vector3(1f, 2f, 0f), button.transform.localPosition);
		Assert.Equal(new Vector3(2f, 2f, 2f), button.transform.localScale);
		Assert.False(IOSManager.HaveInstance);
		unlock.Trigger(null);
		Assert.Equal(1, PlayerPrefs.GetInt("achievement" + Achievement.Level_2));
		Assert.Empty(EngineHost.Exceptions);
	}
}

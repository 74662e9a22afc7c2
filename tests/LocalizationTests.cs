using UnityEngine;
using Xunit;

public class LocalizationTests : GameTest
{
	[Fact]
	public void TheMenuSceneLoadsTheSystemLanguage()
	{
		Scenes.Register();
		Application.StartWith(Scenes.First);
		EngineHost.Step();
		Assert.Equal("English", Localization.instance.currentLanguage);
		Assert.Equal("Start Story", Localization.Localize("START STORY"));
	}
}

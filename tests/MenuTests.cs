/*
 * Builds NGUI menus from the Button, Checkbox, Slide and Label helpers, wires private fields
 * through Set, and drives them with LanguageTests.Click. The tests cover the graphics and audio
 * options, pausing, the credits run-out, level and chapter selection, and the extras gallery.
 * Where a test changes global state such as the screen resolution, it sets that state back.
 */
using System.Linq;
using Ngui;
using UnityEngine;
using Xunit;

public class MenuTests : GameTest
{
	[Fact]
	public void TheOptionsApplyAPickedResolutionTheFullscreenCheckboxAndTheMusicVolume()
	{
		// A known windowed 1280 x 720 start, so the resolution slide opens on that entry.
		Screen.SetResolution(1280, 720, false);
		// The slider is then expected to read 0.5 to three decimals, not 0.55.
		GameSettings.MusicVolume = 0.55f;
		UISlider music = null;
		GraphicsMenu graphics = null;
		UISlideButtons resolution = null;
		GameObject apply = null, back = null, detect = null;
		UICheckbox fullscreen = null;
		EngineHost.Build(() =>
		{
			GameObject root = SceneKit.Make("UI Root", null, typeof(UIRoot), typeof(UICamera));
			graphics = SceneKit.Make("Graphics", root.transform, typeof(GraphicsMenu)).GetComponent<GraphicsMenu>();
			fullscreen = Checkbox(graphics.transform, "FullScreenButtonClicked");
			// No choices are passed here; the graphics menu fills the slide from the example
			// label, and the assertions read entries such as "1280 x 720".
			resolution = Slide(graphics.transform, typeof(MenueResolutionButton)).GetComponent<UISlideButtons>();
			GameObject quality = Slide(graphics.transform, typeof(MenueEffectQualityButton), "Low", "Medium", "High");
			GameObject antiAlias = Slide(graphics.transform, typeof(MenuAntiAliasButton), "Off", "On");
			GameObject example = SceneKit.Make("Resolution", resolution.transform, typeof(UILabel));
			(apply, back, detect) = (Button(graphics.transform), Button(graphics.transform), Button(graphics.transform));
			// The light-effects checkbox is made inline, since the test never reads it.
			graphics.Set("_fullscreenCheckbox", fullscreen).Set("_resolution", resolution).Set("_resolutionLabelsParent", resolution.transform)
				.Set("_resolutionLabelExample", example).Set("_applyButton", apply).Set("_goBackButton", back).Set("_buttonDetect", detect)
				.Set("_qualityButton", quality.GetComponent<MenueEffectQualityButton>()).Set("_antiAliasButton", antiAlias.GetComponent<MenuAntiAliasButton>())
				.Set("_lightFXCheckbox", Checkbox(graphics.transform, "LightFXClicked"));
			music = SceneKit.Make("Audio", root.transform, typeof(UISlider), typeof(AudioMenu)).GetComponent<UISlider>();
			// The slider sends its events to its own object, where AudioMenu sits.
			music.Set("eventReceiver", music.gameObject).GetComponent<AudioMenu>().Set("_musicSlider", music);
		});
		EngineHost.Step();
		Assert.Equal(0.5f, music.sliderValue, 3);
		// Setting the value directly sends 1 to both GameSettings and the audio listener.
		music.sliderValue = 1f;
		Assert.Equal((1f, 1f), (GameSettings.MusicVolume, AudioListener.volume));
		Assert.Equal("1280 x 720", resolution.SelectedButtonText);
		// Apply stays disabled while the pick equals the current resolution.
		Assert.False(apply.GetComponent<UIButton>().isEnabled);

		LanguageTests.Click(resolution.RightButton);
		// The entry to the right of 1280 x 720 is 1280 x 800. Picking it enables Apply and makes
		// Apply the back button's right neighbour, but the screen keeps its height until Apply is
		// pressed.
		Assert.Equal("1280 x 800", resolution.SelectedButtonText);
		Assert.True(apply.GetComponent<UIButton>().isEnabled);
		Assert.Same(apply.GetComponent<UIButtonKeys>(), back.GetComponent<UIButtonKeys>().selectOnRight);
		Assert.Equal(720, Screen.height);
		LanguageTests.Click(resolution.LeftButton);
		Assert.False(apply.GetComponent<UIButton>().isEnabled);
		// With Apply disabled again, the back button's right neighbour becomes the detect button.
		Assert.Same(detect.GetComponent<UIButtonKeys>(), back.GetComponent<UIButtonKeys>().selectOnRight);
		LanguageTests.Click(resolution.RightButton);

		LanguageTests.Click(fullscreen.gameObject);
		Assert.True(fullscreen.isChecked);
		LanguageTests.Click(apply);
		(int, int, bool) applied = (Screen.width, Screen.height, Screen.fullScreen);
		// The applied values were read before this reset, so the assertion checks what Apply set
		// and the screen is left as it started.
		Screen.SetResolution(1280, 720, false);
		Assert.Equal((1280, 800, true), applied);
		Assert.False(apply.GetComponent<UIButton>().isEnabled);
		// After applying, Apply is disabled and the selection moves to the back button.
		Assert.Same(back, UICamera.selectedObject);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void ThePauseButtonStopsTimeAndMusicOpensThePauseMenuAndResumes()
	{
		GameObject pause = null, resume = null, panel = null;
		AudioSource music = null;
		int opened = 0;
		EngineHost.Build(() =>
		{
			// An empty track array, so the sequencer has no tracks to work with.
			SceneKit.Make("Managers", null, typeof(PauseManager), typeof(AudioSequencer)).GetComponent<AudioSequencer>().Set("_allTracks", new AudioTrack[0]);
			music = SceneKit.Make("Music", null, typeof(AudioSource)).GetComponent<AudioSource>();
			// Sixty seconds of mono audio at 44.1 kHz, long enough to keep playing through the
			// test.
			music.clip = AudioClip.Create("song", 44100 * 60, 1, 44100, false);
			GameObject root = SceneKit.Make("UI Root", null, typeof(UIRoot), typeof(UICamera));
			pause = Button(root.transform, typeof(TogglePauseOnClick));
			GameObject menu = SceneKit.Make("Pause Menu", root.transform, typeof(PauseMenuManager));
			panel = Button(menu.transform);
			resume = Button(menu.transform, typeof(TogglePauseOnClick));
			menu.GetComponent<PauseMenuManager>().Set("_optionsBackButton", Button(menu.transform, typeof(UIForwardEvents)).GetComponent<UIForwardEvents>())
				.Set("_panelOnPause", panel).Set("_quitButton", Button(menu.transform).GetComponent<UIButton>());
		});
		// Counts the clicks the panel receives; one arrives in the first second without any pause.
		UIEventListener.Get(panel).onClick += go => opened++;
		music.Play();
		EngineHost.RunSeconds(1f);
		Assert.Equal(1, opened);

		LanguageTests.Click(pause);
		EngineHost.RunSeconds(0.5f);
		// Taken half a second into the pause; a further second must move neither the music nor
		// game time.
		float musicTime = music.time, gameTime = Time.time;
		EngineHost.RunSeconds(1f);
		Assert.True(PauseManager.Instance.Pause);
		Assert.Equal(2, opened);
		// Pausing is expected to set time scale and listener volume to 0 and pause the listener.
		Assert.Equal((0f, true, 0f), (Time.timeScale, AudioListener.pause, AudioListener.volume));
		Assert.Equal((musicTime, gameTime), (music.time, Time.time));

		LanguageTests.Click(resume);
		EngineHost.RunSeconds(1f);
		Assert.False(PauseManager.Instance.Pause);
		Assert.Equal((1f, false, GameSettings.MusicVolume), (Time.timeScale, AudioListener.pause, AudioListener.volume));
		// After resuming, both clocks must advance at least half of the one second that ran.
		Assert.True(music.time > musicTime + 0.5f && Time.time > gameTime + 0.5f);
		// Resuming sends no further click to the panel.
		Assert.Equal(2, opened);

		// Resumed again within the pause's fade, the game runs on.
		LanguageTests.Click(pause);
		EngineHost.RunSeconds(0.1f);
		LanguageTests.Click(resume);
		EngineHost.RunSeconds(1f);
		Assert.Equal((1f, false, GameSettings.MusicVolume), (Time.timeScale, AudioListener.pause, AudioListener.volume));
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void TheCreditsFadeOutAfterTheScrollReturnToTheMenuAndRestoreTheSavedControls()
	{
		// The saved choice is on-screen controls. The credits switch to plain touch while they run
		// (checked after 4 s), but the saved value must still read on-screen after a reload.
		PlayerPrefs.SetInt("InputDevice", (int)InputDevice.MobileOnScreen);
		Resources.Register("cursor", new Texture2D(32, 32));
		// An empty scene, so loading the menu only changes the loaded level name.
		Application.RegisterScene("Level_Menus", () => { });
		AudioSource music = null;
		EngineHost.Build(() =>
		{
			InputDeviceTests.MakeInput();
			Credits credits = SceneKit.Make("Credits", null, typeof(AudioSource), typeof(Credits)).GetComponent<Credits>();
			music = credits.audio;
			GameObject toMenu = SceneKit.Make("To Menu", null, typeof(LevelLoad));
			toMenu.GetComponent<LevelLoad>().Set("_levelToLoad", "Level_Menus");
			credits.Set("_audioSource", music).Set("_backButtonParent", SceneKit.Make("Back")).Set("_creditsNormalContainer", SceneKit.Make("Normal"))
				.Set("_creditsMobileContainer", SceneKit.Make("Mobile")).Set("_goToMenuTrigger", toMenu);
			TweenPosition scroll = SceneKit.Make("Scroll", null, typeof(CreditScrollFinished), typeof(TweenPosition)).GetComponent<TweenPosition>();
			// The scroll tween lasts 5 s and calls "Finish" on its own object, where
			// CreditScrollFinished sits. At 4 s the volume is still 1, by 5.5 s it has dropped,
			// and by 6.5 s the menu level is loaded.
			scroll.Set("to", new Vector3(0f, 2000f, 0f)).Set("duration", 5f).Set("callWhenFinished", "Finish").Set("eventReceiver", scroll.gameObject);
		});
		music.Play();
		EngineHost.RunSeconds(4f);
		Assert.Equal((InputDevice.Mobile, 1f), (InputDeviceManager.Instance.InputDeviceSelect, music.volume));
		EngineHost.RunSeconds(1.5f);
		Assert.True(music.volume < 1f);
		EngineHost.RunSeconds(1f);
		Assert.Equal("Level_Menus", Application.loadedLevelName);
		PlayerPrefs.Reload();
		Assert.Equal((int)InputDevice.MobileOnScreen, PlayerPrefs.GetInt("InputDevice", -1));
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void PickingALevelShowsItsSongRecordsUnlockedChaptersAndBackground()
	{
		// Chapters 0 and 1 of levels 1 and 2 are marked unlocked.
		foreach (string key in new[] { "GP_Level1Chapter0", "GP_Level1Chapter1", "GP_Level2Chapter0", "GP_Level2Chapter1" })
		{
			THPlayerPrefs.SetInt(key, 1);
		}
		for (int chapter = 0; chapter < 5; chapter++)
		{
			// Five chapters at 25 s each give 125 s, shown for level 2 as "2:05 Min".
			Managers.PlayerLevelRecords.SetBestTime(2, chapter, 25);
		}
		Managers.PlayerLevelRecords.SetBeatpoints(2, 50);
		// 50 collected out of 100 displays as "50 / 100".
		THPlayerPrefs.SetInt("level_2_beatpointcount", 100);
		UICheckbox[] levels = new UICheckbox[6], chapters = new UICheckbox[6];
		UILabel song = null, time = null, points = null;
		UIWidget[] stars = new UIWidget[10];
		UISprite background = null;
		EngineHost.Build(() =>
		{
			SceneKit.Make("Localization", null, typeof(Localization));
			GameObject root = SceneKit.Make("UI Root", null, typeof(UIRoot), typeof(UICamera));
			for (int i = 0; i < 6; i++)
			{
				// The level checkboxes share the root as radio group, and the first starts
				// checked.
				levels[i] = Button(root.transform, typeof(UICheckbox)).GetComponent<UICheckbox>().Set("radioButtonRoot", root.transform).Set("startsChecked", i == 0);
				// Only chapter 0 gets UIButtonMultipleAlpha in place of UIButton.
				chapters[i] = Button(root.transform, i == 0 ? typeof(UIButtonMultipleAlpha) : typeof(UIButton), typeof(UICheckbox)).GetComponent<UICheckbox>().Set("startsChecked", false);
			}
			GameObject chapterRoot = SceneKit.Make("Chapters", root.transform);
			// The chapters move under their own root, forming a radio group separate from the
			// levels.
			System.Array.ForEach(chapters, c => c.Set("radioButtonRoot", chapterRoot.transform).transform.SetParent(chapterRoot.transform, false));
			(song, time, points) = (Label(root.transform), Label(root.transform), Label(root.transform));
			UIWidget[] locks = new UIWidget[10];
			// Stars and locks are plain labels, since only their widget alpha is read.
			for (int i = 0; i < 10; i++)
			{
				(stars[i], locks[i]) = (Label(root.transform), Label(root.transform));
			}
			background = SceneKit.Make("Jungle 1", root.transform, typeof(UISprite)).GetComponent<UISprite>();
			SceneKit.Make("Backgrounds", root.transform, typeof(MenuLevelBackground)).GetComponent<MenuLevelBackground>()
				.Set("_backgroundPanel", SceneKit.Make("Panel", root.transform, typeof(UIPanel)).GetComponent<UIPanel>())
				.Set("_backgrounds", new[] { new MenuLevelBackgroundClassification { Level = 2, Chapter = 1, Sprite = background } });
			StartLevelChapterOnClick start = Button(root.transform, typeof(StartLevelChapterOnClick)).GetComponent<StartLevelChapterOnClick>();
			SceneKit.Make("Stats", root.transform, typeof(MenuStatsDisplayNew)).GetComponent<MenuStatsDisplayNew>().Set("_timeDisplay", time)
				.Set("_beatpointDisplay", points).Set("_artistSongLabel", song).Set("_stars", stars).Set("_locks", locks).Set("_startLevelChapter", start);
			SceneKit.Make("Levels", root.transform, typeof(LevelSelectionButtons)).GetComponent<LevelSelectionButtons>().Set("_levelCheckboxes", levels)
				.Set("_chapterCheckboxes", chapters).Set("_startLevelChapter", start).Set("_dlcNextSongButton", SceneKit.Make("Next Song", root.transform));
		});
		EngineHost.Step();
		Assert.Equal("Beatbuddy Swing - Parov Stelar", song.text);
		bool[] Enabled(UICheckbox[] boxes) => System.Array.ConvertAll(boxes, b => b.collider.enabled);
		// Only levels 1 and 2 are clickable, matching the two unlocked levels.
		Assert.Equal(new[] { true, true, false, false, false, false }, Enabled(levels));
		Assert.Equal(new[] { true, true, false, false, false, false }, Enabled(chapters));

		LanguageTests.Click(levels[1].gameObject);
		Assert.Equal(("Love Swing - Sabrepulse", "2:05 Min", "50 / 100"), (song.text, time.text, points.text));
		// Five of the ten stars show for level 2.
		Assert.Equal(new[] { 1f, 1f, 1f, 1f, 1f, 0f, 0f, 0f, 0f, 0f }, System.Array.ConvertAll(stars, s => s.alpha));
		// For level 2, chapters 1 and 2 are clickable and chapter 1 is checked.
		Assert.Equal(new[] { false, true, true, false, false, false }, Enabled(chapters));
		Assert.True(chapters[1].isChecked);
		LanguageTests.Click(chapters[3].gameObject);
		// Clicking the disabled chapter 3 changes nothing.
		Assert.True(chapters[1].isChecked && !chapters[3].isChecked);
		EngineHost.RunSeconds(0.5f);
		// With level 2, chapter 1 selected, its background is fully shown after half a second.
		Assert.Equal(1f, background.alpha);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void TheExtrasUnlockByBeatpointsAndTheFullscreenViewBrowsesOnlyUnlockedImages()
	{
		THPlayerPrefs.SetInt("level_1_beatpointcount", 10);
		// Level 1 has 2 of 10 beatpoints; with this, the first two thumbnails are expected to
		// unlock.
		Managers.PlayerLevelRecords.SetBeatpoints(1, 2);
		Resources.Register("Extras/1", new Texture2D(8, 8));
		// Images exist only for extras 1 and 2.
		Resources.Register("Extras/2", new Texture2D(8, 8));
		GameObject[] thumbs = new GameObject[4];
		UISlideButtons slide = null;
		GameObject back = null;
		EngineHost.Build(() =>
		{
			GameObject root = SceneKit.Make("UI Root", null, typeof(UIRoot), typeof(UICamera));
			for (int i = 0; i < 4; i++)
			{
				thumbs[i] = Button(root.transform);
			}
			slide = Slide(root.transform, null).GetComponent<UISlideButtons>();
			back = Button(root.transform);
			// The sprites come from each thumbnail's own UISprite, which Button adds.
			MenueExtrasThumbnailController table = SceneKit.Make("Table", root.transform, typeof(MenueExtrasThumbnailController)).GetComponent<MenueExtrasThumbnailController>();
			(table._thumbnails, table._uiSprites, table._backButton) = (thumbs, System.Array.ConvertAll(thumbs, t => t.GetComponent<UISprite>()), back);
			table.Set("_lock", SceneKit.Make("Lock", root.transform, typeof(UISprite)));
			GameObject image = SceneKit.Make("Image", slide.transform, typeof(UITexture));
			// The template image starts hidden.
			image.GetComponent<UITexture>().enabled = false;
			SceneKit.Make("Extras", root.transform, typeof(MenuExtrasController)).GetComponent<MenuExtrasController>().Set("_tableExtras", table).Set("_extrasCount", 4)
				.Set("_backButtonFullscreen", back).Set("_slideButtonsFullscreen", slide).Set("_slideButtonsLabelFullscreen", image);
		});
		EngineHost.Run(3);
		Assert.Equal(new[] { true, true, false, false }, System.Array.ConvertAll(thumbs, t => t.collider.enabled));
		LanguageTests.Click(thumbs[3]);
		// A locked thumbnail opens nothing.
		Assert.Empty(slide.Buttons);

		LanguageTests.Click(thumbs[1]);
		UITexture Image(int i) => slide.Buttons[i].GetComponent<UITexture>();
		// Opening the second thumbnail fills the slide with two images, shows the second at full
		// alpha and loads a texture only for it.
		Assert.Equal((2, true, 1f, false), (slide.Buttons.Count, Image(1).enabled, Image(1).alpha, Image(0).enabled));
		Assert.Equal((true, false), (Image(1).mainTexture != null, Image(0).mainTexture != null));
		LanguageTests.Click(slide.LeftButton);
		// The left arrow shows the first image and hides the second.
		Assert.Equal((true, 1f, false), (Image(0).enabled, Image(0).alpha, Image(1).enabled));

		LanguageTests.Click(back);
		Assert.Empty(slide.Buttons);
		// Back empties the slide and selects the first thumbnail.
		Assert.Same(thumbs[0], UICamera.selectedObject);
		Assert.Empty(EngineHost.Exceptions);
	}

	static UILabel Label(Transform parent)
	{
		return SceneKit.Make("Label", parent, typeof(UILabel)).GetComponent<UILabel>();
	}

	internal static GameObject Button(Transform parent, params System.Type[] more)
	{
		// Every button gets a sprite, a collider, UIButton and UIButtonKeys, then the extra types
		// in the order given.
		return SceneKit.Make("Button", parent, new[] { typeof(UISprite), typeof(BoxCollider), typeof(UIButton), typeof(UIButtonKeys) }.Concat(more).ToArray());
	}

	static UICheckbox Checkbox(Transform menu, string function)
	{
		// The checkbox reports to the menu object by function name and starts unchecked.
		return Button(menu, typeof(UICheckbox)).GetComponent<UICheckbox>().Set("eventReceiver", menu.gameObject).Set("functionName", function).Set("startsChecked", false);
	}

	/// <summary>A slide selector with its arrow buttons and a label per choice; its handler (if any) talks to the graphics menu.</summary>
	static GameObject Slide(Transform menu, System.Type handler, params string[] choices)
	{
		GameObject slide = SceneKit.Make("Slide", menu, typeof(UISlideButtons));
		slide.GetComponent<UISlideButtons>().Set("_leftButton", Button(slide.transform)).Set("_rightButton", Button(slide.transform));
		foreach (string choice in choices)
		{
			GameObject label = SceneKit.Make(choice, slide.transform, typeof(UILabel));
			label.GetComponent<UILabel>().text = choice;
			slide.GetComponent<UISlideButtons>().Buttons.Add(label);
		}
		if (handler != null)
		{
			// GetComponent returns null when the menu object has no GraphicsMenu, as with the
			// extras slide, which passes no handler.
			slide.AddComponent(handler).Set("_graphicsMenuController", menu.GetComponent<GraphicsMenu>());
		}
		return slide;
	}
}

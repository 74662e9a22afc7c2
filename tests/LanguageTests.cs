/*
 * Registers font-switch data and stand-alone fonts as resources, builds a UI root with a localized
 * title, a font switcher and a two-button language menu, and presses the buttons with the keyboard
 * submit helper Click, which other test classes reuse. The second test sets Russian with no menu
 * present, resets, rereads the saved prefs from file and checks that the rebuilt menu starts in
 * Russian.
 */
using Ngui;
using UnityEngine;
using Xunit;

public class LanguageTests : GameTest
{
	[Fact]
	public void ClickingALanguageRelocalisesTheMenuSwitchesFontsAndIsSaved()
	{
		LanguageFontSwitcherData data = ScriptableObject.CreateInstance<LanguageFontSwitcherData>();
		// Languages without their own entry fall back to "default"; a second entry can name
		// several languages separated by commas.
		data.LanguageFontDatas.Add(new LanguageFontSwitcherData.LanguageFontData { Language = "default", FontMenuHud = "FontLatin", FontDialogs = "FontLatin" });
		data.LanguageFontDatas.Add(new LanguageFontSwitcherData.LanguageFontData { Language = "russian,japanese", FontMenuHud = "FontCyrillic", FontDialogs = "FontCyrillicDialogs" });
		Resources.Register("Gui/LanguageFontSwitcherData", data);
		// These fonts are compared by reference against the switcher's replacement fields.
		UIFont latin = Font("FontLatin"), cyrillic = Font("FontCyrillic"), cyrillicDialogs = Font("FontCyrillicDialogs");
		LanguageFontSwitcher fonts = null;
		UILabel title = null, language = null;
		GameObject english = null, russian = null;
		EngineHost.Build(() =>
		{
			SceneKit.Make("Localization", null, typeof(Localization));
			GameObject root = SceneKit.Make("UI Root", null, typeof(UIRoot), typeof(UICamera));
			fonts = SceneKit.Make("Fonts", root.transform, typeof(LanguageFontSwitcher)).GetComponent<LanguageFontSwitcher>();
			fonts._referenceFontMenu = Font("Menu");
			fonts._referenceFontHUD = Font("HUD");
			fonts._referenceFontDialogs = Font("Dialogs");
			title = SceneKit.Make("Title", root.transform, typeof(UILabel), typeof(UILocalize)).GetComponent<UILabel>();
			// The text is the localization key; after the first step it reads "Start Story" in
			// English.
			title.text = "START STORY";
			language = SceneKit.Make("Language", root.transform, typeof(UILabel), typeof(SetCurrentLanguageToLabel)).GetComponent<UILabel>();
			LanguageMenu(root.transform, out english, out russian);
		});
		EngineHost.Step();
		Assert.Equal(("Start Story", "English"), (title.text, language.text));
		// The reference fonts keep their own objects, and only their replacement is pointed at the
		// language's font.
		Assert.Same(latin, fonts._referenceFontMenu.replacement);
		Assert.True(english.GetComponent<UICheckbox>().isChecked);

		Click(russian);
		Assert.Equal(("Начать историю", "Русский"), (title.text, language.text));
		Assert.Same(cyrillic, fonts._referenceFontHUD.replacement);
		Assert.Same(cyrillicDialogs, fonts._referenceFontDialogs.replacement);
		Assert.True(russian.GetComponent<UICheckbox>().isChecked);
		Assert.False(english.GetComponent<UICheckbox>().isChecked);
		// The choice is saved under "Language" as the enum name.
		Assert.Equal("Russian", THPlayerPrefs.GetString("Language", ""));
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void TheSavedLanguageIsLoadedAndCheckedOnTheNextStart()
	{
		EngineHost.Build(() => SceneKit.Make("Localization", null, typeof(Localization)));
		Localization.instance.SetLanguage(Localization.LocalizationLanguages.Russian);
		EngineHost.Reset();
		// Reloading from file after the reset means the check cannot pass on in-memory state
		// alone.
		THPlayerPrefs.ReloadFromFile();
		GameObject english = null, russian = null;
		EngineHost.Build(() =>
		{
			SceneKit.Make("Localization", null, typeof(Localization));
			LanguageMenu(SceneKit.Make("UI Root", null, typeof(UIRoot), typeof(UICamera)).transform, out english, out russian);
		});
		EngineHost.Step();
		Assert.Equal("Начать историю", Localization.Localize("START STORY"));
		Assert.True(russian.GetComponent<UICheckbox>().isChecked);
		Assert.False(english.GetComponent<UICheckbox>().isChecked);
	}

	static UIFont Font(string name)
	{
		// Returns the component so tests can compare replacement fonts with it by reference.
		UIFont font = new GameObject(name).AddComponent<UIFont>();
		Resources.Register("GUI/" + name, font.gameObject);
		return font;
	}

	static GameObject LanguageMenu(Transform parent, out GameObject english, out GameObject russian)
	{
		GameObject menu = SceneKit.Make("Languages", parent, typeof(LanguageMenue));
		english = LanguageButton(menu.transform, Localization.LocalizationLanguages.English);
		russian = LanguageButton(menu.transform, Localization.LocalizationLanguages.Russian);
		// Both buttons are also handed to the menu, which keeps its own references to them.
		menu.GetComponent<LanguageMenue>().Set("_english", english).Set("_russian", russian);
		return menu;
	}

	static GameObject LanguageButton(Transform parent, Localization.LocalizationLanguages language)
	{
		GameObject button = SceneKit.Make(language.ToString(), parent, typeof(UISprite), typeof(BoxCollider), typeof(UIButton), typeof(UICheckbox), typeof(SetLanguageOnClick));
		// Both buttons share the menu as radio root, so checking one unchecks the other. They
		// start unchecked, so the checked state comes from the menu.
		button.GetComponent<UICheckbox>().Set("radioButtonRoot", parent).Set("startsChecked", false);
		button.GetComponent<SetLanguageOnClick>().Set("_language", language);
		return button;
	}

	/// <summary>Selects the button and presses the submit key, as a player on keyboard or controller does.</summary>
	internal static void Click(GameObject button)
	{
		// The submit key is held for one frame and released on the next; the second Step lets the
		// release be read before the caller checks anything.
		UICamera.selectedObject = button;
		Input.SetKey(KeyCode.Return, true);
		EngineHost.Step();
		Input.SetKey(KeyCode.Return, false);
		EngineHost.Step();
	}
}

/*
 * Swaps the NGUI fonts used by menus, HUD and dialogs to match the current localization language.
 * Init loads a font table asset from Resources once and indexes it by lower-case language name;
 * OnLocalize looks up the current language, falling back to the "default" key, and SwitchLanguage
 * loads the named fonts and sets them as replacements on the three reference fonts. The table and
 * dictionary are static, so all instances share them.
 */
using System.Collections.Generic;
using UnityEngine;

public class LanguageFontSwitcher : MonoBehaviour
{
    private UIFont _loadedFontMenuHud;
    private UIFont _loadedFontDialogs;

    private string _loadedFontNameMenuHud;

    private string _loadedFontNameDialogs;


    private Material _origDialogMat;
    private Material _origMenuMat;
    private Material _origHudMat;

    //DataContainer for the fonts
    private static LanguageFontSwitcherData _languageFontSwitcherData = null;


    [SerializeField]
    public UIFont _referenceFontMenu = null;

    [SerializeField]
    public UIFont _referenceFontHUD = null;

    [SerializeField]
    public UIFont _referenceFontDialogs = null;


    public void OnLocalize(Localization loc)
    {
        Init();

        // Lookup uses the lower-case name, matching how Init stores keys, so "German" finds an
        // entry listed as "german".
        if (LanguageDataDict.ContainsKey(loc.currentLanguage.ToLower()))
        {
            var tmp = LanguageDataDict[loc.currentLanguage.ToLower()];

            SwitchLanguage(tmp.FontMenuHud, tmp.FontDialogs);
        }
        else
        {
            // A "default" entry must exist in the table, or this indexer throws
            // KeyNotFoundException.
            var tmp = LanguageDataDict["default"];

            SwitchLanguage(tmp.FontMenuHud, tmp.FontDialogs);
        }
    }

    public static LanguageFontSwitcherData Data
    {
        get { return _languageFontSwitcherData; }
    }

    private static Dictionary<string, LanguageFontSwitcherData.LanguageFontData> _languageDataDict = new Dictionary<string, LanguageFontSwitcherData.LanguageFontData>();

    public static Dictionary<string, LanguageFontSwitcherData.LanguageFontData> LanguageDataDict
    {
        get { return _languageDataDict; }
    }

    void Init()
    {
        // Loads only once per process because the asset is kept in a static field; the second
        // call, from OnLocalize right after Awake, does nothing.
        if (_languageFontSwitcherData == null)
        {
            _languageFontSwitcherData = (LanguageFontSwitcherData)Resources.Load("Gui/LanguageFontSwitcherData", typeof(LanguageFontSwitcherData));
            for (int i = 0; i < _languageFontSwitcherData.LanguageFontDatas.Count; i++)
            {
                LanguageFontSwitcherData.LanguageFontData tmp = _languageFontSwitcherData.LanguageFontDatas[i];
                // One entry can serve several languages: a Language value of "english,default"
                // adds two keys. A name listed twice anywhere makes Add throw.
                foreach (string lang in tmp.Language.Split(new char[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries))
                {
                    LanguageDataDict.Add(lang.ToLower(), tmp);
                }
            }
        }
    }

    private void SwitchLanguage(string menuhud, string dialogs)
    {
        // Comparing names lets a language change that keeps the same font skip the reload.
        if (_loadedFontNameMenuHud != menuhud)
        {
            _loadedFontNameMenuHud = menuhud;
            _loadedFontMenuHud = Resources.Load<UIFont>("GUI/" + menuhud);
            Resources.UnloadUnusedAssets();
            _referenceFontMenu.replacement = _loadedFontMenuHud;
            _referenceFontHUD.replacement = _loadedFontMenuHud;
        }
        if (_loadedFontNameDialogs != dialogs)
        {
            _loadedFontNameDialogs = dialogs;
            // When dialogs use the same font as menu and HUD, the already loaded object is shared
            // instead of being loaded a second time.
            if (_loadedFontNameDialogs != _loadedFontNameMenuHud)
            {
                _loadedFontDialogs = Resources.Load<UIFont>("GUI/" + dialogs);
                Resources.UnloadUnusedAssets();
            }
            else
            {
                _loadedFontDialogs = _loadedFontMenuHud;
            }
            _referenceFontDialogs.replacement = _loadedFontDialogs;
        }
   }

    void OnApplicationQuit()
    {
    }

    void Awake()
    {
        Init();
        OnLocalize(Localization.instance);
    }
}

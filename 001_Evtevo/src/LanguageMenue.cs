/*
 * Marks the current language in the language menu each time the menu is enabled. OnEnable reads
 * the language from Localization and passes the matching serialized object to EnableCheckbox,
 * which selects it in NGUI, shows its hover state and checks its checkbox.
 */
using UnityEngine;

public class LanguageMenue : MonoBehaviour
{
    [SerializeField]
    private GameObject _english;
    [SerializeField]
    private GameObject _german;
    [SerializeField]
    private GameObject _french;
    [SerializeField]
    private GameObject _spanish;
    [SerializeField]
    private GameObject _italian;
    [SerializeField]
    private GameObject _portuguese;
    [SerializeField]
    private GameObject _russian;
    [SerializeField]
    private GameObject _japanese;

    void OnEnable()
    {
        Localization.LocalizationLanguages language = Localization.instance.GetLanguage();
        // A language with no case here leaves every checkbox as it was.
        switch (language)
        {
            case Localization.LocalizationLanguages.English:
                EnableCheckbox(_english);
                break;
            case Localization.LocalizationLanguages.German:
                EnableCheckbox(_german);
                break;
            case Localization.LocalizationLanguages.French:
                EnableCheckbox(_french);
                break;
            case Localization.LocalizationLanguages.Italian:
                EnableCheckbox(_italian);
                break;
            case Localization.LocalizationLanguages.Spanish:
                EnableCheckbox(_spanish);
                break;
            case Localization.LocalizationLanguages.Portuguese:
                EnableCheckbox(_portuguese);
                break;
            case Localization.LocalizationLanguages.Russian:
                EnableCheckbox(_russian);
                break;
            case Localization.LocalizationLanguages.Japanese:
                EnableCheckbox(_japanese);
                break;
        }
    }

    /// <summary>
    /// Each object passed in must carry both a UIButton and a UICheckbox, or GetComponent returns
    /// null and the call throws.
    /// </summary>
    private void EnableCheckbox(GameObject go)
    {
        Debug.Log("Enable Checkbox");
        // Setting the NGUI selection and forcing hover makes the entry look focused as well as
        // checked.
        UICamera.selectedObject = go;
        go.GetComponent<UIButton>().OnHover(true);
        go.GetComponent<UICheckbox>().isChecked = true;
    }
}

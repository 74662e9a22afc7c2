/*
 * Switches the localization language to the one chosen in the inspector when this object is
 * clicked.
 */
using UnityEngine;

public class SetLanguageOnClick : MonoBehaviour
{
    [SerializeField]
    private Localization.LocalizationLanguages _language;

    private void OnClick()
    {
        Localization.instance.SetLanguage(_language);
    }
}

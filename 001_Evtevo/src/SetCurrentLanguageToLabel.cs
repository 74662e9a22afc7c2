/*
 * Localization override that fills the sibling UILabel with the localized entry keyed by the
 * current language's name.
 */
using UnityEngine;
using Ngui;

public class SetCurrentLanguageToLabel : UILocalize
{
    public override void Localize()
    {
        this.GetComponent<UILabel>().text = Localization.instance.Get(Localization.instance.currentLanguage);
    }
}

/*
 * Serialized asset with one row per language group: the comma-separated languages it covers, the
 * font names for menu/HUD and dialogs, and a scale.
 */
using System.Collections.Generic;
using UnityEngine;

public class LanguageFontSwitcherData : ScriptableObject
{
    [SerializeField]
    public List<LanguageFontData> LanguageFontDatas = new List<LanguageFontData>();

    [System.Serializable]
    public class LanguageFontData
    {
        public string Language;
        public string FontMenuHud;
        public string FontDialogs;
        public float Scale = 1.0f;
    }
}

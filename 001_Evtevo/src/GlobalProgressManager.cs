/*
 * Auto-instanced singleton that keeps boolean progress flags: ability unlocks, plus per-level
 * chapter unlocks, each paired with a "New" flag. The flags live in a dictionary mirrored to
 * THPlayerPrefs under "GP_" plus the enum member name. LoadSettings runs once, from whichever of
 * PostAutoInstance or Start comes first, and loads only flags saved earlier. The chapter helpers
 * build enum names from numbers with Enum.Parse, so valid input is levels 1–6 with chapters 0–5
 * for level 1 and 0–4 for the rest.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class GlobalProgressManager : SingletonAutoInstance<GlobalProgressManager>
{
    /// <summary>
    /// Member names become storage keys ("GP_" + name), so renaming a member separates it from its
    /// saved value.
    /// </summary>
    public enum Settings
    {
        SoundFilterModeUnlocked,
        StrokeUnlocked,
        PaddleUnlocked,
        PunchUnlocked,
        BatmanDashUnlocked,
        Level1Chapter0,
        Level1Chapter1,
        Level1Chapter2,
        Level1Chapter3,
        Level1Chapter4,
        Level1Chapter5,
        Level2Chapter0,
        Level2Chapter1,
        Level2Chapter2,
        Level2Chapter3,
        Level2Chapter4,
        Level3Chapter0,
        Level3Chapter1,
        Level3Chapter2,
        Level3Chapter3,
        Level3Chapter4,
        Level4Chapter0,
        Level4Chapter1,
        Level4Chapter2,
        Level4Chapter3,
        Level4Chapter4,
        Level5Chapter0,
        Level5Chapter1,
        Level5Chapter2,
        Level5Chapter3,
        Level5Chapter4,
        Level6Chapter0,
        Level6Chapter1,
        Level6Chapter2,
        Level6Chapter3,
        Level6Chapter4,
        Level1Chapter0New,
        Level1Chapter1New,
        Level1Chapter2New,
        Level1Chapter3New,
        Level1Chapter4New,
        Level1Chapter5New,
        Level2Chapter0New,
        Level2Chapter1New,
        Level2Chapter2New,
        Level2Chapter3New,
        Level2Chapter4New,
        Level3Chapter0New,
        Level3Chapter1New,
        Level3Chapter2New,
        Level3Chapter3New,
        Level3Chapter4New,
        Level4Chapter0New,
        Level4Chapter1New,
        Level4Chapter2New,
        Level4Chapter3New,
        Level4Chapter4New,
        Level5Chapter0New,
        Level5Chapter1New,
        Level5Chapter2New,
        Level5Chapter3New,
        Level5Chapter4New,
        Level6Chapter0New,
        Level6Chapter1New,
        Level6Chapter2New,
        Level6Chapter3New,
        Level6Chapter4New
    }

    private bool _init;

    private Dictionary<Settings, bool> _settingsBool = new Dictionary<Settings, bool>(SettingsComparer.Instance);

    private float _displayTime;

    /// <summary>
    /// Compares enum values directly and hashes them by their underlying integer.
    /// </summary>
    private class SettingsComparer : IEqualityComparer<Settings>
    {
        public static readonly SettingsComparer Instance = new SettingsComparer();

        public bool Equals(Settings x, Settings y)
        {
            return x == y;
        }

        public int GetHashCode(Settings obj)
        {
            return (int)obj;
        }
    }

    protected override void PostAutoInstance()
    {
        LoadSettings();
    }

    public void SetSetting(Settings setting, bool value)
    {
        _settingsBool[setting] = value;
        // Saved as 1 or 0; LoadSettings treats a missing key, read as -1, as never set.
        THPlayerPrefs.SetInt("GP_" + setting, value ? 1 : 0);
    }

    public bool GetSetting(Settings setting, bool defaultValue = false)
    {
        // Flags that were never set return the caller's defaultValue rather than false.
        if (_settingsBool.ContainsKey(setting))
        {
            return _settingsBool[setting];
        }
        else
        {
            return defaultValue;
        }
    }

    private void Start()
    {
        LoadSettings();
    }

    private void LoadSettings()
    {
        // Without this guard, a second call from Start would Add keys that already exist, and
        // Dictionary.Add throws ArgumentException on duplicates.
        if (_init)
        {
            return;
        }

        _init = true;

        THPlayerPrefs.AutoSave = false;

        foreach (Settings setting in Enum.GetValues(typeof(Settings)))
        {
            int value = THPlayerPrefs.GetInt("GP_" + setting, -1);

            // Any stored value of 0 or more is loaded, and anything other than 1 reads as false.
            if (value >= 0)
                _settingsBool.Add(setting, value == 1);
        }


        THPlayerPrefs.AutoSave = true;

        THPlayerPrefs.Flush();
    }

    public void SetLevelChapterUnlocked(int level, int chapter)
    {
        // Level 6 chapters above 4 and any level above 6 are ignored quietly. Other names not in
        // the enum, such as level 2 chapter 5 or level 0, make Enum.Parse throw ArgumentException.
        if (level == 6 && chapter > 4 || level > 6)
        {
            return;
        }


        Settings thisKey = (Settings)Enum.Parse(typeof(Settings), string.Format("Level{0}Chapter{1}", level, chapter));
        // Only the first unlock also sets the New flag. For example, SetLevelChapterUnlocked(2, 3)
        // sets Level2Chapter3New and then Level2Chapter3, and a repeat call changes nothing.
        if (!GetSetting(thisKey))
        {
            SetSetting((Settings)Enum.Parse(typeof(Settings), string.Format("Level{0}Chapter{1}New", level, chapter)), true);
            SetSetting(thisKey, true);
        }
    }

    public bool GetLevelChapterUnlocked(int level, int chapter)
    {
        Settings thisKey = (Settings)Enum.Parse(typeof(Settings), string.Format("Level{0}Chapter{1}", level, chapter));
        return GetSetting(thisKey);
    }

    public bool GetLevelChapterUnlockedNew(int level, int chapter)
    {
        Settings thisKey = (Settings)Enum.Parse(typeof(Settings), string.Format("Level{0}Chapter{1}New", level, chapter));
        return GetSetting(thisKey);
    }

    /// <summary>
    /// Checks all 31 chapter New flags: six for level 1 and five for each of levels 2–6. It returns
    /// at the first one found.
    /// </summary>
    public bool GetAnyChapterUnlockedNew()
    {
        for (int level = 1; level <= 6; level++)
        {
            for (int chapter = 0; chapter <= (level == 1 ? 5 : 4); chapter++)
            {
                if (GetLevelChapterUnlockedNew(level, chapter))
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Levels outside 1–6 make Enum.Parse throw.
    /// </summary>
    public bool GetAnyLevelChapterUnlocked(int level)
    {
        var maxChapter = 4;
        if (level == 1)
        {
            maxChapter = 5;
        }

        for (int i = 0; i <= maxChapter; i++)
        {
            Settings thisKey = (Settings)Enum.Parse(typeof(Settings), string.Format("Level{0}Chapter{1}", level, i));
            if (GetSetting(thisKey))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Overwrites every ability flag from the given position, so a lower position can set flags
    /// back to false. For example, level 4 chapter 2 turns on sound filter, stroke, paddle and
    /// punch, but leaves BatmanDash off until chapter 3. The five writes run with AutoSave off and
    /// are followed by one Flush.
    /// </summary>
    public void CheckSetAbilities(int level, int chapter)
    {
        THPlayerPrefs.AutoSave = false;

        SetSetting(Settings.SoundFilterModeUnlocked, level > 4 || level == 4 && (chapter >= 0));
        SetSetting(Settings.StrokeUnlocked, level > 1 || level == 1 && (chapter >= 1));
        SetSetting(Settings.PaddleUnlocked, level > 1 || level == 1 && (chapter >= 1));
        SetSetting(Settings.PunchUnlocked, level > 1 || level == 1 && (chapter >= 1));
        SetSetting(Settings.BatmanDashUnlocked, level > 4 || level == 4 && (chapter >= 3));

        THPlayerPrefs.AutoSave = true;

        THPlayerPrefs.Flush();
    }
}

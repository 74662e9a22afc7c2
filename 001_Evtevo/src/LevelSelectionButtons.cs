/*
 * Drives the level and chapter checkboxes of the level selection menu. Start hooks each checkbox
 * so checking it calls LevelChanged or ChapterChanged with its index; OnEnable enables buttons by
 * unlock progress; LevelChanged updates chapter availability and passes level and song to
 * MenuStatsDisplayNew. Level indices are 0-based here but 1-based for GlobalProgressManager and
 * DLCStatusProvider, and chapter checkbox 0 is usable only on level 0, so chapter numbers shift by
 * one there.
 */
using System.Collections.Generic;
using UnityEngine;

public class LevelSelectionButtons : Singleton<LevelSelectionButtons>
{
    [SerializeField]
    private UICheckbox[] _levelCheckboxes;
    [SerializeField]
    private UICheckbox[] _chapterCheckboxes;
    [SerializeField]
    private StartLevelChapterOnClick _startLevelChapter;
    [SerializeField]
    private GameObject _dlcNextSongButton;

    private int _currentLevel;
    private int _songId;
    private Dictionary<GameObject, DLCStatusProvider.SongInfo> _labelSongInfos = new Dictionary<GameObject, DLCStatusProvider.SongInfo>();

    public int CurrentLevel
    {
        get { return _currentLevel; }
    }

    int _currentChapter;

    void Start()
    {

        for (int i = 0; i < _levelCheckboxes.Length;i++ )
        {
            UICheckbox checkbox = _levelCheckboxes[i];
            // Copying i gives each handler its own index; capturing the loop variable would make
            // every handler see the final value.
            int index = i;
            checkbox.onStateChange += state =>
            {
                if (state == true)
                {
                    LevelChanged(index);
                }
            };
        }
        for (int i = 0; i < _chapterCheckboxes.Length; i++)
        {
            UICheckbox checkbox = _chapterCheckboxes[i];
            int index = i;
            checkbox.onStateChange += state =>
            {
                if (state == true)
                {
                    ChapterChanged(index);
                }
            };
        }
    }

    protected void OnEnable()
    {
        // Runs through DelayExec with a delay of 0. If several level checkboxes are checked the
        // last wins; if none is, level 0 is assumed.
        this.DelayExec(0, () =>
            {
                int level = 0;
                for (int i = 0; i < _levelCheckboxes.Length; i++)
                {
                    UICheckbox checkbox = _levelCheckboxes[i];
                    if (checkbox.isChecked)
                    {
                        level = i;
                    }
                    // The first level button is never disabled.
                    if (i > 0)
                    {
                        UIButton button = checkbox.GetComponentsInChildren<UIButton>(true)[0];
                        button.isEnabled = GlobalProgressManager.Instance.GetAnyLevelChapterUnlocked(i+1);
                    }
                }
                // Checkboxes 1 to 5 map to chapters 1 to 5 on level 0 and to chapters 0 to 4 on
                // other levels, so _chapterCheckboxes needs at least six entries.
                for (int i = 0; i < 5; i++)
                {
                    int chapterindex = i;
                    if (level == 0)
                    {
                        chapterindex++;
                    }

                    UICheckbox chaptercb = _chapterCheckboxes[i+1];

                    bool unlocked = GlobalProgressManager.Instance.GetLevelChapterUnlocked(level+1, chapterindex);

                    UIButton button = chaptercb.GetComponentsInChildren<UIButton>(true)[0];
                    button.isEnabled = unlocked;
                }
            }, false);
    }

    private void ChapterChanged(int chapter)
    {
        MenuLevelBackground.Instance.ChangeBackground(CurrentLevel, chapter);
        // Undoes the level-0 shift: on level 0 checkbox 1 starts chapter 1, on level 2 checkbox 1
        // starts chapter 0.
        if (CurrentLevel > 0) chapter--;
        _startLevelChapter.setChapter(chapter);
    }

    public void NextSong()
    {
        DLCStatusProvider.SetDlcSeen(CurrentLevel + 1);
        int songCount = DLCStatusProvider.GetDLCStatus(CurrentLevel + 1).Count;
        _songId++;
        // Wraps around: with 3 songs the id runs 0, 1, 2, 0.
        if (_songId >= songCount)
        {
            _songId = 0;
        }
        LevelChanged(CurrentLevel,false, true);
    }

    private void LevelChanged(int level, bool resetSong = true, bool songSwitch = false)
    {
        _currentLevel = level;
        if (resetSong)
        {
            _songId = 0;
        }

        NGUITools.SetActiveChildren(_dlcNextSongButton, DLCStatusProvider.GetDLCStatus(level + 1).Count > 1);
        if (!songSwitch)
        {
            // Checking the first usable chapter fires onStateChange when the state changes, so
            // ChapterChanged runs through the handler from Start; a song switch skips this to keep
            // the chosen chapter.
            _chapterCheckboxes[level == 0 ? 0 : 1].isChecked = true;
        }

        UIButtonMultipleAlpha button = _chapterCheckboxes[0].GetComponent<UIButtonMultipleAlpha>();
        button.isEnabled = level == 0;

        for (int i = 0; i < 5; i++)
        {
            int chapterindex = i;
            if (level == 0)
            {
                chapterindex++;
            }

            bool unlocked = GlobalProgressManager.Instance.GetLevelChapterUnlocked(level+1, chapterindex);

            _chapterCheckboxes[i+1].GetComponent<UIButton>().isEnabled = unlocked;
        }

        Singleton<MenuStatsDisplayNew>.Instance.LevelSelected(level, _songId);
    }
}

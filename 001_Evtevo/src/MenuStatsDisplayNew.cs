/*
 * Shows song, best time, beatpoints and ten stars for the level and song chosen in the level menu,
 * and passes the song's scene and level to StartLevelChapterOnClick. LevelSelected is called from
 * LevelSelectionButtons and once in Start for level 0, song 0.
 */
using UnityEngine;
using Managers;

public class MenuStatsDisplayNew : Singleton<MenuStatsDisplayNew>
{
    [SerializeField]
    private Ngui.UILabel _timeDisplay;

    [SerializeField]
    private Ngui.UILabel _beatpointDisplay;

    [SerializeField]
    private Ngui.UILabel _artistSongLabel;

    [SerializeField]
    private UIWidget[] _stars;
    [SerializeField]
    private UIWidget[] _locks;

    [SerializeField]
    private StartLevelChapterOnClick _startLevelChapter;

    void Start()
    {
        LevelSelected(0,0);
    }

    public void LevelSelected(int level,int song)
    {
        var songInfos = DLCStatusProvider.GetDLCStatus(level + 1);
        // song indexes the list DLCStatusProvider returns for level+1, so it must be below that
        // list's count.
        _artistSongLabel.text = songInfos[song].SongName + " - " + songInfos[song].ArtistName;

        int bestTime = PlayerLevelRecords.GetBestTimeComplete(level + 1);
        bool played = bestTime > 0;
        if (played)
        {
            _timeDisplay.text = string.Format("{0}:{1:00} Min", bestTime / 60, bestTime % 60);
        }
        else
        {
            _timeDisplay.text = "--:-- Min";
        }

        // Each "Min" in the text is replaced with the localized word, e.g. in "2:05 Min".
        _timeDisplay.text = _timeDisplay.text.Replace("Min", Localization.instance.Get("Min"));

        int bps = PlayerLevelRecords.GetBeatpoints(level + 1);
        int total = PlayerLevelRecords.GetTotalLevelBeatpoints(level + 1);

        // A dash appears only when there are no beatpoints and no recorded time.
        _beatpointDisplay.text = ((bps == 0 && !played) ? "-" : bps.ToString()) + " / " + total;
        ResetStars();

        float percentage = (float)bps / (float)total;

        // Forcing 1 covers float rounding on a full score and a total of 0.
        if (bps == total)
        {
            percentage = 1f;
        }

        UnlockStars(percentage);

        _startLevelChapter.SetLevel(songInfos[song].SceneName,level);
    }

    public void OnClick()
    {
        
    }

    /// <summary>
    /// _stars and _locks each need at least ten entries; each slot shows either its lock or its
    /// star.
    /// </summary>
    private void ResetStars()
    {
        foreach (var l in _locks)
        {
            l.alpha = 1f;
        }
        foreach (var s in _stars)
        {
            s.alpha = 0f;
        }
    }

    private void UnlockStars(float percentage)
    {
        if (percentage >= 0.1f) UnlockStar(0);
        if (percentage >= 0.2f) UnlockStar(1);
        if (percentage >= 0.3f) UnlockStar(2);
        if (percentage >= 0.4f) UnlockStar(3);
        if (percentage >= 0.5f) UnlockStar(4);
        if (percentage >= 0.6f) UnlockStar(5);
        if (percentage >= 0.7f) UnlockStar(6);
        if (percentage >= 0.8f) UnlockStar(7);
        if (percentage >= 0.9f) UnlockStar(8);
        if (Mathf.Approximately(percentage, 1f)) UnlockStar(9);
    }

    private void UnlockStar(int index)
    {
        _stars[index].alpha = 1f;
        _locks[index].alpha = 0f;
    }
}

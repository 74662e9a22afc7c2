/*
 * Fills the stats panel for the level under a slide button with song, best completion time,
 * beatpoints and ten record segments lit by the share of beatpoints earned, then switches the menu
 * background. Slide index n stands for level n+1 in PlayerLevelRecords and DLCStatusProvider.
 * OnClick moves NGUI selection to the song button if it is enabled, otherwise to the chapter
 * button.
 */
using UnityEngine;
using Managers;

public class MenuStatsDisplay : MonoBehaviour 
{
    [SerializeField]
    private Ngui.UILabel _timeDisplay;
    [SerializeField]
    private Ngui.UILabel _beatpointDisplay;

    [SerializeField]
    private Ngui.UILabel _artist;
    [SerializeField]
    private Ngui.UILabel _song;

    [SerializeField]
    private UIWidget _recordPart0;
    [SerializeField]
    private UIWidget _recordPart1;
    [SerializeField]
    private UIWidget _recordPart2;
    [SerializeField]
    private UIWidget _recordPart3;
    [SerializeField]
    private UIWidget _recordPart4;
    [SerializeField]
    private UIWidget _recordPart5;
    [SerializeField]
    private UIWidget _recordPart6;
    [SerializeField]
    private UIWidget _recordPart7;
    [SerializeField]
    private UIWidget _recordPart8;
    [SerializeField]
    private UIWidget _recordPart9;

    [SerializeField]
    private MenuLevelBackground _levelBackground;

    [SerializeField]
    private GameObject _buttonSong;
    [SerializeField]
    private GameObject _buttonChapter;

    [SerializeField]
    private StartLevelChapterOnClick _startLevelChapter;

    [SerializeField]
    private float _recordUnHighlightAlpha = 0.3f;

    void Start () 
    {
        SlideButtonIndexChanged(0);
    }

    public void SlideButtonIndexChanged(int newIndex)
    {
        var songInfos = DLCStatusProvider.GetDLCStatus(newIndex + 1);
        _artist.text = songInfos[0].ArtistName;
        _song.text = songInfos[0].SongName;


        int bestTime = PlayerLevelRecords.GetBestTimeComplete(newIndex + 1);
        // A best time of 0 or less means no completed run; 125 seconds shows as "2 MIN 05 SEC".
        if (bestTime > 0)
        {
            _timeDisplay.text = string.Format("{0} MIN {1:00} SEC", bestTime / 60, bestTime % 60);
        }else
        {
            _timeDisplay.text = "-- MIN -- SEC";
        }

        int bps = PlayerLevelRecords.GetBeatpoints(newIndex + 1);
        int total = PlayerLevelRecords.GetTotalLevelBeatpoints(newIndex + 1);

        _beatpointDisplay.text = bps + " / " + total;

        // All segments are dimmed first so those lit for a previously shown level do not stay lit.
        ResetRecordAlphaValues(_recordUnHighlightAlpha);

        float percentage = (float)bps / (float)total;

        // Forcing exactly 1 lets a full score light the last segment despite float rounding, and
        // also covers total 0 with bps 0, where 0/0 would be NaN and light nothing.
        if (bps == total)
        {
            percentage = 1f;
        }

        SetRecordAlpaheValues(percentage);

        // The first level's background starts at chapter 0, the others at chapter 1.
        _levelBackground.ChangeBackground(newIndex, newIndex == 0 ? 0 : 1);
    }

    private void ResetRecordAlphaValues(float alphaValue)
    {
        _recordPart0.alpha = alphaValue;
        _recordPart1.alpha = alphaValue;
        _recordPart2.alpha = alphaValue;
        _recordPart3.alpha = alphaValue;
        _recordPart4.alpha = alphaValue;
        _recordPart5.alpha = alphaValue;
        _recordPart6.alpha = alphaValue;
        _recordPart7.alpha = alphaValue;
        _recordPart8.alpha = alphaValue;
        _recordPart9.alpha = alphaValue;
    }
    /// <summary>
    /// One segment per full 10%: 45 of 100 beatpoints (0.45) lights segments 0 to 3.
    /// </summary>
    private void SetRecordAlpaheValues(float percentage)
    {
        if (percentage >= 0.1f) _recordPart0.alpha = 1f;
        if (percentage >= 0.2f) _recordPart1.alpha = 1f;
        if (percentage >= 0.3f) _recordPart2.alpha = 1f;
        if (percentage >= 0.4f) _recordPart3.alpha = 1f;
        if (percentage >= 0.5f) _recordPart4.alpha = 1f;
        if (percentage >= 0.6f) _recordPart5.alpha = 1f;
        if (percentage >= 0.7f) _recordPart6.alpha = 1f;
        if (percentage >= 0.8f) _recordPart7.alpha = 1f;
        if (percentage >= 0.9f) _recordPart8.alpha = 1f;
        if (Mathf.Approximately(percentage, 1f)) _recordPart9.alpha = 1f;
    }

    public void OnClick()
    {
        if (_buttonSong.GetComponent<UIButton>().isEnabled)
        {
            UICamera.selectedObject = _buttonSong;
        }
        else
        {
            UICamera.selectedObject = _buttonChapter;
        }
    }
}

/*
 * Updates the song display and the chapter and play buttons as the chapter slide button moves.
 * OnChapterSlideButtonChanged shows artist and song for the chosen index and enables or disables
 * the buttons; EnableButtons and DisableButtons also rewire key navigation and fade the chapter
 * widgets. ShowDLCWarning checks chapter 4 progress using the level slide's start index.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MenuSongButton : Singleton<MenuSongButton>
{
    [SerializeField]
    private StartLevelChapterOnClick _startLevelChapter;

    [SerializeField]
    private GameObject _buttonLevel;
    [SerializeField]
    private GameObject _buttenChapter;
    [SerializeField]
    private GameObject _buttonPlay;
    [SerializeField]
    private GameObject _buttonReturn;
    
    [SerializeField]
    private GameObject _labelPrefab;

    [SerializeField]
    private Ngui.UILabel _labelSong;
    [SerializeField]
    private UISprite _labelStarLeft;
    [SerializeField]
    private UISprite _labelStarRight;
    [SerializeField]
    private Ngui.UILabel _artist;
    [SerializeField]
    private Ngui.UILabel _song;

    [SerializeField]
    private Ngui.UILabel _labelDlcAvailable;

    private DLCStatusProvider.SongInfo _currentSongInfo;

    [SerializeField]
    private UIWidget[] _widgetsChapter;

    private bool _buttonsEnabled;

    [SerializeField]
    [Range(0,255)]
    private int _alphaDisabled = 30;
    [Range(0, 255)]
    [SerializeField]
    private int _alphaEnabled = 100;

    protected override void Awake()
    {
        base.Awake();
        _buttonsEnabled = true;
    }

    private Dictionary<GameObject, DLCStatusProvider.SongInfo> _labelSongInfos = new Dictionary<GameObject, DLCStatusProvider.SongInfo>();
    
    void OnEnable()
    {

    }

    void OnDisable()
    {

    }

    void OnDLCUnlocked(uint appID)
    {
    }


    public void OnChapterSlideButtonChanged(int newIndex)
    {
        if (newIndex == 0)
        {
            // Slide index 0 always shows the first song of level 1.
            var songInfos = DLCStatusProvider.GetDLCStatus(newIndex + 1);
            _artist.text = songInfos[0].ArtistName;
            _song.text = songInfos[0].SongName;
            _currentSongInfo = songInfos[0];
            // Index 0 never disables the buttons; it only re-enables them if they were off.
            if (!_buttenChapter.GetComponent<UIButton>().isEnabled)
            {
                EnableButtons();
            }
        }
        else
        {
            // Index n reads the (n-1)th pair in the enumeration order of _labelSongInfos.
            var kvPair = _labelSongInfos.ElementAt(newIndex - 1);
            var songInfo = kvPair.Value;
            _artist.text = songInfo.ArtistName;
            _song.text = songInfo.SongName;
            _currentSongInfo = songInfo;
            // Unlocked is nullable: only an explicit true enables the buttons, while null or false
            // disables them.
            if (songInfo.Unlocked.HasValue && songInfo.Unlocked.Value)
            {
                EnableButtons();
            }
            else
            {
                DisableButtons();
            }
        }
    }

    private void EnableButtons()
    {
        _buttonsEnabled = true;
        _buttenChapter.GetComponent<UIButton>().Enable();
        _buttonPlay.GetComponent<UIButton>().isEnabled = true;
        
        //Key Navigation
        GetComponent<UIButtonKeys>().selectOnDown = _buttenChapter.GetComponent<UIButtonKeys>();
        // When enabled, moving down from this button reaches the chapter button and up from the
        // level button reaches play; when disabled, both lead to the return button so the locked
        // buttons are skipped.
        _buttonLevel.GetComponent<UIButtonKeys>().selectOnUp = _buttonPlay.GetComponent<UIButtonKeys>();

        foreach (var widget in _widgetsChapter)
        {
            // Alpha fields run 0 to 255 and become 0 to 1: the default 100 gives about 0.39, the
            // disabled 30 about 0.12.
            widget.alpha = (float)_alphaEnabled / 255;
        }
    }

    private void DisableButtons()
    {
        _buttonsEnabled = false;
        _buttenChapter.GetComponent<UIButton>().Enable(false);
        _buttonPlay.GetComponent<UIButton>().isEnabled = false;

        //Key Navigation
        GetComponent<UIButtonKeys>().selectOnDown = _buttonReturn.GetComponent<UIButtonKeys>();
        _buttonLevel.GetComponent<UIButtonKeys>().selectOnUp = _buttonReturn.GetComponent<UIButtonKeys>();

        foreach (var widget in _widgetsChapter)
        {
            widget.alpha = (float)_alphaDisabled / 255;
        }
    }

    public bool ShowDLCWarning()
    {
        int index = _buttonLevel.GetComponent<UISlideButtons>().StartIndex;
        // Slide index 0 never warns; index 2 warns unless GetLevelChapterUnlocked(1, 4) is true.
        if (index > 0 && !GlobalProgressManager.Instance.GetLevelChapterUnlocked(index - 1, 4))
        {
            return true;
        }
        return false;
    }
}

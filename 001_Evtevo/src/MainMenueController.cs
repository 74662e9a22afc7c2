/*
 * Sets up the main menu. Start blocks UI input for 0.7 s and rechecks the time and extras
 * achievements through CompleteScreenGUI's static checks. Each time the menu is enabled,
 * OnMainMenueStart runs through a zero-delay DelayExec. It hides the DLC button and then either
 * preselects Continue or turns New Game into a start-story button that loads the configured
 * chapter. With _showAlwaysCompleteMenue left true, the first branch is always taken.
 */
using Ngui;
using TouchScript;
using TouchScript.Gestures;
using UnityEngine;

public class MainMenueController : MonoBehaviour
{
    [SerializeField] private UIButton _continueButton;
    [SerializeField] private UILabel _continueButtonLabel;
    [SerializeField] private UIButton _newGameButton;
    [SerializeField] private UIButton _levelSelectionButton;
    [SerializeField] private UIButton _optionsButton;
    [SerializeField] private UIButton _dlcButton;
    [SerializeField] private UIButton _quitButton;
    [SerializeField, InspectorReadOnly] private string _levelToLoadNewGame = "Level_1_Mine_loader";
    [SerializeField] private UIPositionNearSelectedControl _stripe;
    [SerializeField] private int _chapterToLoadNewGame;
    [SerializeField] private bool _showAlwaysCompleteMenue = true;

    /// <summary>
    /// Only ever set to false in this class, so the menu branch depends on the save game and
    /// _showAlwaysCompleteMenue.
    /// </summary>
    private bool _dlcPresent;

    private void Start()
    {
        UICamera.DisableInput(.7f);
        _dlcPresent = false;
        if (CompleteScreenGUI.OverallPlaytimeUnlocked())
        {
            Achievements.UnlockAchievement(Achievement.Challenge_Time);
        }
        if (CompleteScreenGUI.AllExtrasUnlocked())
        {
            Achievements.UnlockAchievement(Achievement.Challenge_Unlock);
        }
    }

    /// <summary>
    /// Reruns the menu setup only while the object is active in the hierarchy, so a hidden menu is
    /// not changed.
    /// </summary>
    private void InstanceOnSyncFromCkoudReceived()
    {
        if (gameObject.activeSelf && gameObject.activeInHierarchy)
        {
            OnMainMenueStart();
        }
    }

    /// <summary>
    /// Runs on each activation, not just the first, so the menu is rebuilt whenever it is shown
    /// again.
    /// </summary>
    private void OnEnable()
    {
        // this is needed for DLC to work correctly
        this.DelayExec(0, OnMainMenueStart);
    }

    private void OnMainMenueStart()
    {
        Loom.Initialize();
        Loom.QueueOnMainThread(() => Debug.Log("OK"));
        // check if there are save games
        bool isSaveGamePresent = GameSettings.SavegamePresent;
        if (_dlcButton != null)
        {
            _dlcButton.isEnabled = false;
            _dlcButton.gameObject.SetActive(false);
        }

        if (isSaveGamePresent || _dlcPresent || _showAlwaysCompleteMenue)
        {
            // Selection is deferred, and Continue is only selected if its object is still active
            // at that time.
            this.DelayExec(0, () =>
            {
                if (_continueButton.gameObject.activeSelf)
                {
                    UICamera.selectedObject = _continueButton.gameObject;
                }
            });
        }
        else
        {
            // disable the continue button if there is no saved game
            if (_continueButton != null)
            {
                _continueButton.isEnabled = false;
            }

            // change the text of new game to start story
            UILocalize localize = _newGameButton.GetComponentsInChildren<UILocalize>(true)[0];
            // Switches the localization key and reapplies it immediately so the label updates
            // without waiting for a language change.
            localize.key = "START STORY";
            localize.Localize();

            _levelSelectionButton.isEnabled = false;
            this.DelayExec(0, () => UICamera.selectedObject = _newGameButton.gameObject);
            // The added component makes New Game load _levelToLoadNewGame directly with the intro
            // movie. The button's own animation and event forwarding are disabled so that they
            // don't run alongside it.
            LoadChapterOnClick loadChapterOnClick = _newGameButton.gameObject.AddComponent<LoadChapterOnClick>();
            loadChapterOnClick.ChapterIndex = _chapterToLoadNewGame;
            loadChapterOnClick.LevelToLoad = _levelToLoadNewGame;
            loadChapterOnClick.NewGame = true;
            loadChapterOnClick.ShowIntroMovie = true;
            _newGameButton.gameObject.GetComponent<UIButtonPlayAnimation>().enabled = false;
            _newGameButton.gameObject.GetComponent<UIForwardEvents>().enabled = false;
        }
    }

    /// <summary>
    /// Plays every tweener on the object whose group matches, in the given direction, and resets
    /// each one right after Play.
    /// </summary>
    public void Play(GameObject go, int tweenGroup, bool forward = true)
    {
        var tweens = go.GetComponents<UITweener>();
        for (int i = 0, imax = tweens.Length; i < imax; ++i)
        {
            UITweener tween = tweens[i];
            if (tween.tweenGroup == tweenGroup)
            {
                tween.Play(forward);
                tween.Reset();
            }
        }
    }
}

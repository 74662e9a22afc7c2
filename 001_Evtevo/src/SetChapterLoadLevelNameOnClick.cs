/*
 * On click, writes one scene name into LevelToLoad of every LoadChapterOnClick under the chapter
 * menu, inactive children included.
 */
using UnityEngine;

public class SetChapterLoadLevelNameOnClick : MonoBehaviour
{
    [SerializeField]
    private string
        _sceneToLoad;

    [SerializeField]
    private GameObject _chapterMenu;

    private void OnClick()
    {
        foreach (var menuItem in _chapterMenu.GetComponentsInChildren<LoadChapterOnClick>(true))
        {
            menuItem.LevelToLoad = _sceneToLoad;
        }
    }
}

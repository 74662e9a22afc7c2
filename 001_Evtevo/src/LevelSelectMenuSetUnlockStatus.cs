/*
 * Shows level and chapter buttons according to unlock state from GlobalProgressManager: at start
 * for level 1, and again whenever the level slide changes.
 */
using UnityEngine;

public class LevelSelectMenuSetUnlockStatus : MonoBehaviour
{
	[SerializeField]
	private GameObject[] _levelButtons;

	[SerializeField]
	private GameObject[] _chapterButtons;

	private void Start()
	{
		// Starts at 1, so the first button is left as it is; button i maps to level i + 1.
		for (int i = 1; i < _levelButtons.Length; i++)
		{
			_levelButtons[i].SetActive(SingletonAutoInstance<GlobalProgressManager>.Instance.GetAnyLevelChapterUnlocked(i + 1));
		}
		// Assumes at least five chapter buttons.
		for (int j = 0; j < 5; j++)
		{
			bool levelChapterUnlocked = SingletonAutoInstance<GlobalProgressManager>.Instance.GetLevelChapterUnlocked(1, j + 1);
			_chapterButtons[j].SetActive(levelChapterUnlocked);
		}
	}

	public void SlideButtonIndexChanged(int newIndex)
	{
		for (int i = 0; i < _chapterButtons.Length; i++)
		{
			int chapter = i;
			// Level 1 chapters are looked up from 1 and other levels from 0; e.g. slide 2 and
			// button 0 ask for level 3, chapter 0.
			if (newIndex == 0)
			{
				chapter++;
			}
			bool levelChapterUnlocked = SingletonAutoInstance<GlobalProgressManager>.Instance.GetLevelChapterUnlocked(newIndex + 1, chapter);
			_chapterButtons[i].SetActive(levelChapterUnlocked);
		}
	}
}

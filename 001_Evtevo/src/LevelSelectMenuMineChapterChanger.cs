/*
 * Shows the tutorial chapter button only while the first slide is selected, by inserting it at or
 * removing it from the front of the chapter list. _inLevelOne prevents doing either twice, and the
 * selection restarts at index 0.
 */
using UnityEngine;

public class LevelSelectMenuMineChapterChanger : MonoBehaviour
{
	[SerializeField]
	private UISlideButtons _chapterSelection;

	[SerializeField]
	private GameObject _tutorialChapterSubButton;

	private bool _inLevelOne = true;

	public void SlideButtonIndexChanged(int newIndex)
	{
		if (newIndex == 0 && !_inLevelOne)
		{
			_inLevelOne = true;
			_chapterSelection.Buttons.Insert(0, _tutorialChapterSubButton);
		}
		else if (newIndex != 0 && _inLevelOne)
		{
			_inLevelOne = false;
			_tutorialChapterSubButton.GetComponent<UIWidget>().alpha = 0f;
			_chapterSelection.Buttons.RemoveAt(0);
		}
		_chapterSelection.StartIndex = 0;
	}
}

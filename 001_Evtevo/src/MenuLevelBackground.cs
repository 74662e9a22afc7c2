/*
 * Fades between level backgrounds. Each serialized entry pairs a level and a chapter with a
 * sprite, and Awake hides all of them. ChangeBackground fades in the match, fades out the previous
 * background and remembers the match in _currentBackground. OnChapterSlideButtonChanged reuses
 * that remembered level, so ChangeBackground must have run at least once before it.
 */
using System;
using UnityEngine;

public class MenuLevelBackground : Singleton<MenuLevelBackground>
{

    [SerializeField]
    private UIPanel _backgroundPanel;
    [SerializeField]
	private MenuLevelBackgroundClassification[] _backgrounds;
	
	private MenuLevelBackgroundClassification _currentBackground;
    
	protected override void Awake()
	{
	    base.Awake();
        foreach (var background in _backgrounds)
        {
            background.Sprite.alpha = 0;
        } 
	}


    public void HideCurrentBackground()
    {
        TweenAlpha.Begin(_backgroundPanel.gameObject, 0.2f, 0);
    }

    public void ShowCurrentBackground()
    {
        TweenAlpha.Begin(_backgroundPanel.gameObject, 0.2f, 1f);
    }

    public void ChangeBackground(int level, int chapter)
    {
        level++; // we have to increae level because we index 0,1,2... but the levels are 1,2,3...
        foreach (MenuLevelBackgroundClassification background in _backgrounds)
        {
            if(background.Level == level && background.Chapter == chapter)
            {
                TweenAlpha.Begin(background.Sprite.gameObject, 0.2f, 1f);
                // On the first call nothing is faded out. Selecting the same level and chapter
                // again leaves the sprite visible.
                if (_currentBackground != null)
                {
                    if (_currentBackground.Level != level ||
                        _currentBackground.Chapter != chapter)
                    {
                        TweenAlpha.Begin(_currentBackground.Sprite.gameObject, 0.2f, 0f);
                    }
                }
                // A fresh copy is stored, holding the already incremented 1-based level.
                _currentBackground = new MenuLevelBackgroundClassification();
                _currentBackground.Level = level;
                _currentBackground.Chapter = chapter;
                _currentBackground.Sprite = background.Sprite;
                return;
            }
        }
        // The logged level is the incremented, 1-based value.
        Debug.LogError("Level or Chapter not Found:  Level: " + level + "; Chapter: " + chapter, this.gameObject);
    }

    public void OnChapterSlideButtonChanged(int newIndex)
    {
        // because we have no button on Level1 chapter 0 there is no increasement necessary if level == 1
        if (_currentBackground.Level != 1)
        {
            newIndex++;
        }

        // Subtracts one because ChangeBackground adds it back. For example, stored level 2 and
        // index 0 become chapter 1 of level 2.
        ChangeBackground(_currentBackground.Level - 1, newIndex);

    }


}

[Serializable]
public class MenuLevelBackgroundClassification
{
    public int Chapter;
    public int Level;
    public UISprite Sprite;

}

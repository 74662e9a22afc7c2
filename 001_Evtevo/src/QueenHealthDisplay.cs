/*
 * Polls Queen.Active each frame to show or hide the queen's health bar. On activation it caches
 * the maximum health and shows the sprite. On deactivation it hides the sprite and empties every
 * line.
 */
using System.Collections.Generic;
using UnityEngine;

public class QueenHealthDisplay : MonoBehaviour
{
    [SerializeField]
    private GameObject _queenSprite;

    [SerializeField]
    private List<UIFilledSprite> _whiteLines;

    private bool _active;
    private float _maxHealth;

	private void Update()
	{
	    if (Queen.Active && !_active)
	    {
	        _active = true;
	        _maxHealth = Singleton<Queen>.Instance.MaxHealth;
	        _queenSprite.SetActive(true);

	    }
	    else if(!Queen.Active && _active)
	    {
	        _active = false;
	        _queenSprite.SetActive(false);
	        foreach (var sprite in _whiteLines)
	        {
	            sprite.fillAmount = 0;
	        }

	    }
        if (_active)
	    {
	        // Int health divided by the float maximum gives a fraction; for example, 5 of 20 fills
	        // 0.25.
	        var fill = Singleton<Queen>.Instance.Health/_maxHealth;
	        foreach (var sprite in _whiteLines)
	        {
	            sprite.fillAmount = fill;
	        }
	    }
	}
}

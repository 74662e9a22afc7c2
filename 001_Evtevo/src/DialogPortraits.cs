// The game's own dialog portrait switch (missing from the first commit), written from its callers.
using UnityEngine;

/// <summary>
/// The speaker's head beside a dialog bubble: SetPortrait shows the sprite of that index.
/// </summary>
public class DialogPortraits : MonoBehaviour
{
	[SerializeField]
	private UISprite _sprite;

	[SerializeField]
	private string[] _portraitSpriteNames = new string[0];

	public void SetPortrait(int index)
	{
		if (index < 0 || index >= _portraitSpriteNames.Length)
		{
			Debug.LogError("Dialog portrait " + index + " does not exist", this);
			return;
		}
		UISprite sprite = _sprite != null ? _sprite : GetComponentInChildren<UISprite>();
		if (sprite != null)
		{
			sprite.spriteName = _portraitSpriteNames[index];
		}
	}
}

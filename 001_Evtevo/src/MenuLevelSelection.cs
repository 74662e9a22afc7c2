/*
 * Hides and disables the song button when the scene starts.
 */
using UnityEngine;

public class MenuLevelSelection : MonoBehaviour
{
    [SerializeField]
    private UIButton _buttonSong;

	void Start ()
	{
	    _buttonSong.isEnabled = false;
	    _buttonSong.gameObject.SetActive(false);
	}
}

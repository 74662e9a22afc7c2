/*
 * On click, asks SaveManager to load the saved game from disk.
 */
using UnityEngine;

public class LoadSavegameOnClick : MonoBehaviour
	{
		private void OnClick()
		{
			SaveManager.LoadFromDisk();
		}
	}

/*
 * OnClick loads the saved game from disk through SaveManager.
 */
using UnityEngine;

public class ContinueOnClick : MonoBehaviour {

	private void OnClick()
    {
        SaveManager.LoadFromDisk();
    }
}

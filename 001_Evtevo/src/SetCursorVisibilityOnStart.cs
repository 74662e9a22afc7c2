/*
 * Shows or hides the system cursor once at Start, according to the inspector flag.
 */
using UnityEngine;

public class SetCursorVisibilityOnStart : MonoBehaviour
{
    [SerializeField]
    private bool _visible;

    private void Start()
    {
        Screen.showCursor = _visible;
    }
}

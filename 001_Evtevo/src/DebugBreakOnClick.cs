/*
 * Pauses the Unity editor through Debug.Break whenever this object receives an OnClick message.
 */
using UnityEngine;

public class DebugBreakOnClick : MonoBehaviour
{
    private void OnClick()
    {
        Debug.Break();
    }
}

/*
 * Turns the UI cancel press into a simulated press and click on this GameObject. While the
 * component is enabled, it listens to UICamera.eventHandler's CancelPressed and sends
 * OnPress(true), then OnClick, to its own components.
 */
using UnityEngine;

public class SendOnClickOnCancel : MonoBehaviour
{
    public bool Enabled { get; set; }

    private void OnEnable()
    {
        var current = UICamera.eventHandler;

        if (current != null)
        {
            current.CancelPressed += CurrentOnCancelPressed;
        }

        // Reset to true on every enable, and not cleared on disable. Other code can set it false
        // to ignore cancel presses.
        Enabled = true;
    }

    private void OnDisable()
    {
        var current = UICamera.eventHandler;

        if (current != null)
        {
            current.CancelPressed -= CurrentOnCancelPressed;
        }
    }

    private void CurrentOnCancelPressed()
    {
        if ( Enabled)
        {
            SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
            SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
        }
    }
}

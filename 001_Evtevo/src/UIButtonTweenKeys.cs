/*
 * While enabled, listens for the NGUI camera's cancel press. On cancel, it clears the selection if
 * it lies inside this button and plays the tween forward.
 */
using UnityEngine;

public class UIButtonTweenKeys : UIButtonTween
{
    private void OnEnable()
    {
        // The event handler is read at enable and disable time; if none exists, nothing is
        // subscribed.
        UICamera currentCamera = UICamera.eventHandler;
        if (currentCamera != null)
        {
            currentCamera.CancelPressed += CurrentOnCancelPressed;
        }
    }

    private void OnDisable()
    {
        UICamera currentCamera = UICamera.eventHandler;
        if (currentCamera != null)
        {
            currentCamera.CancelPressed -= CurrentOnCancelPressed;
        }
    }

    private void CurrentOnCancelPressed()
    {
        // Only a selection within this transform's hierarchy is cleared.
        if (UICamera.selectedObject != null && NGUITools.IsChild(transform, UICamera.selectedObject.transform))
        {
            UICamera.selectedObject = null;
        }
        Play(true);
    }
}

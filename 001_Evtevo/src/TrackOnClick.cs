/*
 * Stores a tracking event name; its OnClick handler has an empty body.
 */
using UnityEngine;

public class TrackOnClick : MonoBehaviour
{
    [SerializeField]
    private string _trackingEventName = "Menu:Button:XY";

    private void OnClick()
    {
    }
}

/*
 * Writes a message to the Unity console, prefixed with the object's name.
 */
using Evtevo.TriggerSystem;
using UnityEngine;

public class DebugLog : Action
{
    [SerializeField]
    private string _message = "Debug...";

    public override void Trigger()
    {

    }

    /// <summary>
    /// The GameObject is passed as the log context.
    /// </summary>
    void OnClick()
    {
        Debug.Log(gameObject.name + ": " + _message, gameObject);
    }

    void Update()
    {

    }
}

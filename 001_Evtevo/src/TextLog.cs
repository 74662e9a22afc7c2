/*
 * An action that formats its message with the names of its listed objects and hands it, with the
 * event name, to Log, either when triggered or on OnClick.
 */
using System.Linq;
using UnityEngine;
using Evtevo.TriggerSystem;

public class TextLog : Action
{
    [SerializeField] private string _event;
    [SerializeField] private string _logMessage;
    [SerializeField] private UnityEngine.Object[] _logObjects;

    public override void Trigger()
    {
        DoLog();
    }

    private void OnClick()
    {
        DoLog();
    }

    private void DoLog()
    {
        // For example, the message "{0} hit {1}" with objects A and B becomes "A hit B".
        Log(_event, string.Format(_logMessage, _logObjects.Select(o => o.name).Cast<object>().ToArray()));
    }

    public static void Log(string @event, string logmessage)
    {
    }
}

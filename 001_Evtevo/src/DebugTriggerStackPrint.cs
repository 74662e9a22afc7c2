/*
 * Action that prints a trigger stack to the console, one line per entry numbered from 1 with its
 * name and type, between two marker lines.
 */
using Evtevo.TriggerSystem;
using UnityEngine;
using System.Collections.Generic;

public class DebugTriggerStackPrint : Action
{
    public void Print(List<StackHolder> stack)
    {
        int index = 1;
        Debug.Log("---------------------------->", gameObject);
        foreach (StackHolder holder in stack)
        {
            // Each line passes the holder's game object as context, so clicking the line in the
            // console selects that object.
            Debug.Log(index++ + ": " + holder.Name + ", " + holder.Type, holder.GameObject);
        }
        Debug.Log("<----------------------------", gameObject);
    }
}

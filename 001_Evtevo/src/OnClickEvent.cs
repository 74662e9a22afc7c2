/*
 * Relays NGUI's OnClick message to Clicked subscribers; does nothing when none.
 */
using System;
using UnityEngine;

public class OnClickEvent : MonoBehaviour 
{
	public event Action Clicked;
    void OnClick()
    {
        if (Clicked != null)
        {
            Clicked();
        }
    }
}

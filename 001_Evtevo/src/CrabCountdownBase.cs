/*
 * Shared base of Crab, CrabGroup and CrabGroupManager. It declares countdown, stop-music and
 * rehide events, and each protected raiser invokes its event only when there are subscribers.
 */
using System;
using UnityEngine;

public abstract class CrabCountdownBase : MonoBehaviour
{
    public event Action<int> Countdown;

    public event Action StopMusic;

    public event Action Rehide;

    protected void OnStopMusic()
    {
        if (StopMusic != null)
        {
            StopMusic();
        }
    }

    protected void OnCountdown(int i)
    {
        if (Countdown != null)
        {
            Countdown(i);
        }
    }

    protected void OnRehide()
    {
        if (Rehide != null)
        {
            Rehide();
        }
    }
}

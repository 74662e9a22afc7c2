/*
 * Static hub for the system overlay: a read-only active flag, events for activation and
 * deactivation, and a helper that opens the pause menu.
 */
using System;
using UnityEngine;

public class SystemOverlay
{
	#region System Overlay
	public delegate void SystemOverlayChanged(bool active);

	public static bool SystemOverlayActive { get; private set; }

	public static event Action SystemOverlayActivated;

	public static event Action SystemOverlayDeactivated;

	public static void OnSystemOverlayChanged(bool active)
	{
	}

	private static void ActivatePauseMenu()
	{
		//Show Pause Menu
		if (Singleton<PauseManager>.Instance != null)
		{
			Singleton<PauseManager>.Instance.PauseOn();
		}
		if (LoadingManager.Instance != null)
		{
			// Removes itself from LoadingScreenClosed, so when it was attached there the pause
			// menu opens only once.
			LoadingManager.Instance.LoadingScreenClosed -= ActivatePauseMenu;
		}
	}

	private static void OnSystemOverlayActivated()
	{
		// The null check skips raising the event when it has no subscribers.
		if (SystemOverlayActivated != null)
		{
			SystemOverlayActivated();
		}
	}

	private static void OnSystemOverlayDeactivated()
	{
		if (SystemOverlayDeactivated != null)
		{
			SystemOverlayDeactivated();
		}
	}
	#endregion
}

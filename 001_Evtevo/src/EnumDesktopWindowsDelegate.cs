using System;

/// <summary>
/// Enum desktop windows delegate
/// </summary>
public delegate bool EnumDesktopWindowsDelegate(IntPtr hWnd, IntPtr lParam);

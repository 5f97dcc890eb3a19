using System;
using System.Runtime.InteropServices;

/// <summary>
/// The few user32 window calls the chart's controls make (window device context, layered and
/// topmost tool tip windows, forwarded mouse wheel messages). Where user32 is not there (Mono on
/// Linux), each call does nothing and reports failure, so the callers fall back to what the
/// framework draws itself.
/// </summary>
internal static class ConverterRegistry
{
    private const string User32 = "user32.dll";

    [DllImport(User32, EntryPoint = "GetDCEx")]
    private static extern IntPtr NativeGetDCEx(IntPtr hWnd, IntPtr hrgnClip, int flags);

    [DllImport(User32, EntryPoint = "ReleaseDC")]
    private static extern int NativeReleaseDC(IntPtr hWnd, IntPtr hdc);

    [DllImport(User32, EntryPoint = "SendMessage")]
    private static extern IntPtr NativeSendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

    [DllImport(User32, EntryPoint = "SetWindowPos")]
    private static extern bool NativeSetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int x, int y, int cx, int cy, int flags);

    [DllImport(User32, EntryPoint = "ShowWindow")]
    private static extern bool NativeShowWindow(IntPtr hWnd, int command);

    [DllImport(User32, EntryPoint = "DestroyWindow")]
    private static extern bool NativeDestroyWindow(IntPtr hWnd);

    [DllImport(User32, EntryPoint = "SetLayeredWindowAttributes")]
    private static extern bool NativeSetLayeredWindowAttributes(IntPtr hWnd, int colorKey, byte alpha, int flags);

    /// <summary>A device context of the window (flags as GetDCEx); IntPtr.Zero when none is had.</summary>
    public static IntPtr GetDCEx(IntPtr hWnd, int clipRegion, int flags)
    {
        try
        {
            return NativeGetDCEx(hWnd, (IntPtr)clipRegion, flags);
        }
        catch (DllNotFoundException)
        {
            return IntPtr.Zero;
        }
        catch (EntryPointNotFoundException)
        {
            return IntPtr.Zero;
        }
    }

    public static void ReleaseDC(IntPtr hWnd, IntPtr hdc)
    {
        try
        {
            NativeReleaseDC(hWnd, hdc);
        }
        catch (DllNotFoundException)
        {
        }
        catch (EntryPointNotFoundException)
        {
        }
    }

    public static IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam)
    {
        try
        {
            return NativeSendMessage(hWnd, msg, wParam, lParam);
        }
        catch (DllNotFoundException)
        {
            return IntPtr.Zero;
        }
        catch (EntryPointNotFoundException)
        {
            return IntPtr.Zero;
        }
    }

    /// <summary>Places the window after the given one (-1 topmost, -2 not topmost) at a position and size.</summary>
    public static bool SetWindowPos(IntPtr hWnd, int insertAfter, int x, int y, int cx, int cy, int flags)
    {
        try
        {
            return NativeSetWindowPos(hWnd, (IntPtr)insertAfter, x, y, cx, cy, flags);
        }
        catch (DllNotFoundException)
        {
            return false;
        }
        catch (EntryPointNotFoundException)
        {
            return false;
        }
    }

    public static bool ShowWindow(IntPtr hWnd, int command)
    {
        try
        {
            return NativeShowWindow(hWnd, command);
        }
        catch (DllNotFoundException)
        {
            return false;
        }
        catch (EntryPointNotFoundException)
        {
            return false;
        }
    }

    public static bool DestroyWindow(IntPtr hWnd)
    {
        try
        {
            return NativeDestroyWindow(hWnd);
        }
        catch (DllNotFoundException)
        {
            return false;
        }
        catch (EntryPointNotFoundException)
        {
            return false;
        }
    }

    public static bool SetLayeredWindowAttributes(IntPtr hWnd, int colorKey, byte alpha, int flags)
    {
        try
        {
            return NativeSetLayeredWindowAttributes(hWnd, colorKey, alpha, flags);
        }
        catch (DllNotFoundException)
        {
            return false;
        }
        catch (EntryPointNotFoundException)
        {
            return false;
        }
    }

    /// <summary>A colour as the 0x00BBGGRR value the window calls take.</summary>
    public static int RGB(byte red, byte green, byte blue)
    {
        return red | (green << 8) | (blue << 16);
    }
}

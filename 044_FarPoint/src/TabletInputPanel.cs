/*
 * Wraps the Windows touch keyboard (TabTip.exe). It registers a window message, finds the panel's
 * window to report visibility and bounds, launches the program from the Common Program Files
 * folder and sends a message to close it. A 32-bit process first works out whether it runs on
 * 64-bit Windows, so that it picks the native rather than the x86 shared-files folder.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.InteropServices;

/// <summary>
/// Wraps access to the Windows Ink TabTip.exe application
/// </summary>
internal class TabletInputPanel
{
    /// <summary>
    /// Cached id from RegisterWindowMessage; zero means it has not been registered yet.
    /// </summary>
    private static int _openingMessageId;

    private delegate bool IsWow64ProcessDelegate([In] IntPtr handle, [Out] out bool isWow64Process);

    [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
    private static extern int RegisterWindowMessage(string message);

    [DllImport("kernel32", SetLastError = true)]
    private static extern IntPtr LoadLibrary(string dllname);

    [DllImport("kernel32", SetLastError = true)]
    private static extern IntPtr GetProcAddress(IntPtr hModule, string procname);

    public static int TabletInputPanelOpeningMessageId
    {
        get
        {
            // RegisterWindowMessage returns zero on failure, so a failed registration is retried
            // on the next access.
            if (TabletInputPanel._openingMessageId == 0)
            {
                TabletInputPanel._openingMessageId = TabletInputPanel.RegisterWindowMessage("TabletInputPanelOpening");
            }
            return _openingMessageId;
        }
    }

    public static bool IsKeyboardVisible
    {
        get
        {
            IntPtr handlePen = TabletInputPanel.GetHandlePen();
            // Visible only when the window is found, is still a valid window and is shown.
            return !(handlePen == IntPtr.Zero) && (NativeMethods.IsWindow(handlePen) && NativeMethods.IsWindowVisible(handlePen));
        }
    }

    public static Rectangle GetKeyboardBounds()
    {
        IntPtr handlePen = TabletInputPanel.GetHandlePen();
        if (handlePen == IntPtr.Zero)
        {
            return Rectangle.Empty;
        }
        // If the handle is no longer a valid window, rect keeps its default zero fields and an
        // all-zero rectangle comes back.
        NativeMethods.MeasureItemInfo rect = default(NativeMethods.MeasureItemInfo);
        if (NativeMethods.IsWindow(handlePen))
        {
            NativeMethods.GetWindowRect(handlePen, ref rect);
        }
        // GetWindowRect gives edges, so width and height are derived, e.g. Left 0 and Right 1280
        // give a width of 1280.
        return new Rectangle(rect.Left, rect.Top, rect.Right - rect.Left, rect.Bottom - rect.Top);
    }

    private static IntPtr GetHandlePen()
    {
        // Looks the panel's window up by class name; IntPtr.Zero means it was not found.
        return NativeMethods.FindWindow("IPTip_Main_Window", "");
    }

    private static bool Is32orHigherOS()
    {
        // True for a 64-bit process, or for a 32-bit process that IsProcess64 finds running on
        // 64-bit Windows.
        if (IntPtr.Size == 8 || (IntPtr.Size == 4 && TabletInputPanel.IsProcess64()))
        {
            return true;
        }
        return false;
    }

    private static TabletInputPanel.IsWow64ProcessDelegate GetIsWow64ProcessDelegate()
    {
        // IsWow64Process is resolved at run time, so a kernel32 without it yields null instead of
        // failing to bind.
        IntPtr intPtr = TabletInputPanel.LoadLibrary("kernel32");
        if (intPtr != IntPtr.Zero)
        {
            IntPtr procAddress = TabletInputPanel.GetProcAddress(intPtr, "IsWow64Process");
            if (procAddress != IntPtr.Zero)
            {
                return ((TabletInputPanel.IsWow64ProcessDelegate)(Marshal.GetDelegateForFunctionPointer(procAddress, typeof(TabletInputPanel.IsWow64ProcessDelegate))));
            }
        }
        return null;
    }

    private static bool IsProcess64()
    {
        // Only a 32-bit process (4-byte pointers) goes on to check; a 64-bit process returns false
        // here.
        if (IntPtr.Size != 4)
        {
            return false;
        }
        // Major and minor are tested separately, so version 6.1 takes this branch while 10.0, with
        // minor 0, falls through to IsWow64Process.
        if (System.Environment.OSVersion.Version.Major >= 6 && System.Environment.OSVersion.Version.Minor >= 1)
        {
            // Windows sets ProgramW6432 for 32-bit processes only on 64-bit systems.
            return !string.IsNullOrEmpty(Environment.GetEnvironmentVariable("ProgramW6432"));
        }
        TabletInputPanel.IsWow64ProcessDelegate isWow64ProcessDelegate = TabletInputPanel.GetIsWow64ProcessDelegate();
        if (isWow64ProcessDelegate == null)
        {
            return false;
        }
        bool result;
        // A false return means the call failed, which is treated as not running under WOW64.
        bool isProcess64 = isWow64ProcessDelegate(Process.GetCurrentProcess().Handle, out result);
        if (!isProcess64)
        {
            return false;
        }
        return result;
    }

    private static string GetCommonProgramFilesPath()
    {
        if (TabletInputPanel.IsProcess64())
        {
            // In a WOW64 process the CommonProgramFiles special folder maps to the x86 folder, so
            // this variable supplies the native path instead.
            return Environment.GetEnvironmentVariable("CommonProgramW6432");
        }
        return Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFiles);
    }

    /// <summary>
    /// Launches the TabTip.exe program from the common file location
    /// </summary>
    public static void OpenKeyboard()
    {
        using (Process process = new Process())
        {
            string commonProgramFilesPath = TabletInputPanel.GetCommonProgramFilesPath();
            string text = commonProgramFilesPath + "\\microsoft shared\\ink\\TabTip.exe";
            // A missing TabTip.exe makes the call a silent no-op.
            if (!System.IO.File.Exists(text))
            {
                return;
            }
            process.StartInfo.FileName = text;
            process.StartInfo.UseShellExecute = true;
            // Disposing the Process object afterward only releases its handle; the launched
            // keyboard keeps running.
            process.Start();
        }
    }

    /// <summary>
    /// Send a close message to the TabTip window to close the panel
    /// </summary>
    public static void CloseKeyboard()
    {
        IntPtr handlePen = TabletInputPanel.GetHandlePen();
        if (handlePen != IntPtr.Zero)
        {
            // Nothing is sent when the panel window is not found.
            NativeMethods.SendMessage(handlePen, 274, new IntPtr(61536), IntPtr.Zero);
        }
    }
}

/*
 * Declares the user32 and gdi32 calls for showing, positioning and painting layered windows.
 * UpdateLayeredWindow takes its image from a memory DC made with CreateCompatibleDC, with a bitmap
 * selected into it. Each GetDC must be matched by ReleaseDC, and each created DC and object must
 * be freed with DeleteDC and DeleteObject.
 */
using System;
using System.Runtime.InteropServices;

/// <summary>
/// Window and device-context calls of the layered caret gripper windows.
/// </summary>
internal static class NativeMethods
{
	[DllImport("user32.dll")]
	internal static extern bool IsWindowVisible(IntPtr hWnd);

	[DllImport("user32.dll")]
	internal static extern bool SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int x, int y, int cx, int cy, uint flags);

	[DllImport("user32.dll")]
	internal static extern bool ShowWindow(IntPtr hWnd, uint cmdShow);

	[DllImport("user32.dll")]
	internal static extern IntPtr GetDC(IntPtr hWnd);

	[DllImport("user32.dll")]
	internal static extern int ReleaseDC(IntPtr hWnd, IntPtr hDC);

	/// <summary>
	/// The structures are passed by ref because the native call takes pointers to them.
	/// </summary>
	[DllImport("user32.dll")]
	internal static extern bool UpdateLayeredWindow(IntPtr hWnd, IntPtr hdcDst, ref NativeConstants.PointWrapper pptDst, ref NativeConstants.NativePoint psize, IntPtr hdcSrc, ref NativeConstants.PointWrapper pptSrc, int crKey, ref NativeConstants.PackedBytes pblend, int flags);

	[DllImport("gdi32.dll")]
	internal static extern IntPtr CreateCompatibleDC(IntPtr hDC);

	[DllImport("gdi32.dll")]
	internal static extern IntPtr SelectObject(IntPtr hDC, IntPtr hObject);

	[DllImport("gdi32.dll")]
	internal static extern bool DeleteObject(IntPtr hObject);

	[DllImport("gdi32.dll")]
	internal static extern bool DeleteDC(IntPtr hDC);
}

using System;
using System.Runtime.InteropServices;

namespace FarPoint.Win
{
	/// <summary>
	/// Tells the text input framework what kind of input a window takes, so a touch keyboard
	/// can offer the fitting layout. Input scopes exist only on Windows; elsewhere nothing is set.
	/// </summary>
	internal static class InputScopeHelper
	{
		/// <summary>
		/// Sets the input scope of hwnd; Inherit clears it back to the default.
		/// </summary>
		internal static void ApplyInputScope(IntPtr hwnd, InputScopeNameValue scope)
		{
			if (hwnd == IntPtr.Zero || Environment.OSVersion.Platform != PlatformID.Win32NT)
			{
				return;
			}
			int value = scope == InputScopeNameValue.Inherit ? (int)InputScopeNameValue.Default : (int)scope;
			SetInputScope(hwnd, value);
		}

		[DllImport("msctf.dll")]
		private static extern int SetInputScope(IntPtr hwnd, int inputScope);
	}
}

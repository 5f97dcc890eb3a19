using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace FarPoint.Win
{
	/// <summary>
	/// Theme drawing calls of the controls and the device test that decides whether themed
	/// drawing may be used.
	/// </summary>
	internal static class VisualStyle
	{
		private const int TECHNOLOGY = 2;
		private const int DT_RASDISPLAY = 1;

		[StructLayout(LayoutKind.Sequential)]
		public struct RECT
		{
			public int left;
			public int top;
			public int right;
			public int bottom;
		}

		/// <summary>
		/// Whether a control with the given VisualStyles setting draws themed: never when set to
		/// Off, and otherwise only when the application draws its client areas with visual styles
		/// and the system supports them.
		/// </summary>
		public static bool UseVisualStyles(VisualStyleState state, VisualStyles visualStyles)
		{
			if (visualStyles == VisualStyles.Off)
			{
				return false;
			}
			bool clientAreas = state == VisualStyleState.ClientAreaEnabled || state == VisualStyleState.ClientAndNonClientAreasEnabled;
			return clientAreas && VisualStyleRenderer.IsSupported;
		}

		/// <summary>
		/// Device capability index of hdc. Where there is no GDI (not Windows) the only device is
		/// the raster display GDI+ draws on, so TECHNOLOGY answers DT_RASDISPLAY and other indexes 0.
		/// </summary>
		public static int GetDeviceCaps(IntPtr hdc, int index)
		{
			if (Environment.OSVersion.Platform != PlatformID.Win32NT)
			{
				return index == TECHNOLOGY ? DT_RASDISPLAY : 0;
			}
			return NativeGetDeviceCaps(hdc, index);
		}

		[DllImport("gdi32.dll", EntryPoint = "GetDeviceCaps")]
		private static extern int NativeGetDeviceCaps(IntPtr hdc, int index);

		[DllImport("uxtheme.dll")]
		public static extern int DrawThemeBackground(IntPtr hTheme, IntPtr hdc, int partId, int stateId, ref RECT rect, ref RECT clipRect);

		[DllImport("uxtheme.dll")]
		public static extern int GetThemeInt(IntPtr hTheme, int partId, int stateId, int propId, ref int value);
	}
}

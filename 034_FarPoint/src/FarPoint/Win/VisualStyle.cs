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
		/// Device capability index of hdc (see NativeGdi.GetDeviceCaps).
		/// </summary>
		public static int GetDeviceCaps(IntPtr hdc, int index)
		{
			return NativeGdi.GetDeviceCaps(hdc, index);
		}

		[DllImport("uxtheme.dll")]
		public static extern int DrawThemeBackground(IntPtr hTheme, IntPtr hdc, int partId, int stateId, ref RECT rect, ref RECT clipRect);

		/// <summary>
		/// The file, colour scheme and size names of the current visual style (uxtheme
		/// GetCurrentThemeName); each buffer gets at most its given number of characters.
		/// </summary>
		[DllImport("uxtheme.dll", CharSet = CharSet.Unicode)]
		public static extern int GetCurrentThemeName(System.Text.StringBuilder themeFileName, int maxNameChars, System.Text.StringBuilder colorName, int maxColorChars, System.Text.StringBuilder sizeName, int maxSizeChars);

		[DllImport("uxtheme.dll")]
		public static extern int GetThemeInt(IntPtr hTheme, int partId, int stateId, int propId, ref int value);

		/// <summary>Sets the foreground mix mode of hdc; returns the previous one (the grid's focus frames draw inverted with it).</summary>
		[DllImport("gdi32.dll")]
		public static extern int SetROP2(IntPtr hdc, int mode);

		/// <summary>Paints a rectangle with the brush selected into hdc, combined by a raster operation.</summary>
		[DllImport("gdi32.dll")]
		public static extern bool PatBlt(IntPtr hdc, int x, int y, int width, int height, int rop);

		/// <summary>Creates a solid GDI brush of a colour (free it with NativeGdi.DeleteObject).</summary>
		[DllImport("gdi32.dll")]
		public static extern IntPtr CreateSolidBrush(int color);
	}
}

using System;
using System.Drawing;
using System.Drawing.Text;
using System.Runtime.InteropServices;

/// <summary>
/// Native text calls of the layout engine: Uniscribe itemizing and visual ordering, and GDI
/// text measuring and drawing on a device context.
/// </summary>
internal static class ScriptNative
{
	private const int DT_SINGLELINE = 0x20;
	private const int DT_NOCLIP = 0x100;
	private const int DT_CALCRECT = 0x400;
	private const int DT_NOPREFIX = 0x800;
	private const int DT_RTLREADING = 0x20000;
	private const int DT_HIDEPREFIX = 0x100000;
	private const int COLOR_GRAYTEXT = 17;

	/// <summary>
	/// SSA_ flags of ScriptStringAnalyse: b tab expansion, h glyph generation, i right-to-left
	/// reading, k hotkey underlining, m font linking.
	/// </summary>
	[Flags]
	internal enum ScriptItemFlags
	{
		a = 0x1,
		b = 0x2,
		c = 0x4,
		d = 0x8,
		e = 0x10,
		f = 0x20,
		g = 0x40,
		h = 0x80,
		i = 0x100,
		j = 0x200,
		k = 0x400,
		l = 0x800,
		m = 0x1000
	}

	/// <summary>
	/// SCRIPT_CONTROL.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	internal struct ScriptAnalysis
	{
		public uint bits;
	}

	/// <summary>
	/// SCRIPT_STATE.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	internal struct ScriptControl
	{
		public ushort bits;
	}

	/// <summary>
	/// SCRIPT_TABDEF.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	internal struct ScriptState
	{
		public int cTabStops;
		public int iScale;
		public IntPtr pTabStops;
		public int iTabOrigin;
	}

	/// <summary>
	/// SCRIPT_ANALYSIS: IsRightToLeft is the right-to-left flag of the run, IsLayoutRightToLeft its right-to-left layout
	/// flag.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	internal struct RunAnalysis
	{
		public ushort bits;
		public ushort state;

		public bool IsRightToLeft
		{
			get { return (bits & 0x0400) != 0; }
		}

		public bool IsLayoutRightToLeft
		{
			get { return (bits & 0x0800) != 0; }
		}
	}

	/// <summary>
	/// SCRIPT_ITEM: where a run starts and how it is to be shaped (analysis).
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	internal struct ScriptItem
	{
		public int iCharPos;
		public RunAnalysis analysis;
	}

	[StructLayout(LayoutKind.Sequential)]
	private struct RECT
	{
		public int left;
		public int top;
		public int right;
		public int bottom;
	}

	/// <summary>
	/// ScriptStringAnalyse: analyses text for ordering; items receives the analysis, freed by
	/// ScriptStringFree.
	/// </summary>
	[DllImport("usp10.dll", EntryPoint = "ScriptStringAnalyse", CharSet = CharSet.Unicode)]
	internal static extern int ScriptStringAnalyse(IntPtr hdc, string text, int length, int glyphs, int charset, ScriptItemFlags flags, int reqWidth,
		ref ScriptAnalysis control, ref ScriptControl state, int[] dx, ref ScriptState tabdef, byte[] inClass, ref IntPtr items);

	/// <summary>
	/// ScriptStringGetOrder: the visual position of each character.
	/// </summary>
	[DllImport("usp10.dll", EntryPoint = "ScriptStringGetOrder")]
	internal static extern int ScriptStringGetOrder(IntPtr analysis, int[] order);

	/// <summary>
	/// ScriptItemize: splits text into runs of one script and direction.
	/// </summary>
	[DllImport("usp10.dll", EntryPoint = "ScriptItemize", CharSet = CharSet.Unicode)]
	internal static extern int ScriptItemize(string text, int length, int maxItems, ref ScriptAnalysis control, ref ScriptControl state, IntPtr items, ref int itemCount);

	/// <summary>
	/// ScriptStringFree.
	/// </summary>
	[DllImport("usp10.dll", EntryPoint = "ScriptStringFree")]
	internal static extern int ScriptStringFree(ref IntPtr analysis);

	[DllImport("user32.dll", CharSet = CharSet.Unicode)]
	private static extern int DrawTextW(IntPtr hdc, string text, int length, ref RECT rect, int format);

	[DllImport("gdi32.dll")]
	private static extern int SetTextColor(IntPtr hdc, int color);

	[DllImport("user32.dll")]
	private static extern int GetSysColor(int index);

	private static int PrefixFlags(HotkeyPrefix prefix)
	{
		switch (prefix)
		{
			case HotkeyPrefix.None:
				return DT_NOPREFIX;
			case HotkeyPrefix.Hide:
				return DT_HIDEPREFIX;
			default:
				return 0;
		}
	}

	/// <summary>
	/// The size of one line of text in the font selected into hdc.
	/// </summary>
	internal static Size MeasureText(IntPtr hdc, string text, int length, HotkeyPrefix prefix)
	{
		RECT r = new RECT();
		DrawTextW(hdc, text, length, ref r, DT_CALCRECT | DT_SINGLELINE | PrefixFlags(prefix));
		return new Size(r.right - r.left, r.bottom - r.top);
	}

	/// <summary>
	/// Draws one line of text at bounds; an odd embedding level reads right to left.
	/// </summary>
	internal static void DrawText(IntPtr hdc, Rectangle bounds, string text, int length, HotkeyPrefix prefix, int level)
	{
		Draw(hdc, bounds, text, length, PrefixFlags(prefix) | ((level & 1) != 0 ? DT_RTLREADING : 0));
	}

	/// <summary>
	/// Draws one line of text in the disabled (gray) color.
	/// </summary>
	internal static void DrawDisabledText(IntPtr hdc, Rectangle bounds, string text, int length, HotkeyPrefix prefix, int level)
	{
		int old = SetTextColor(hdc, GetSysColor(COLOR_GRAYTEXT));
		DrawText(hdc, bounds, text, length, prefix, level);
		SetTextColor(hdc, old);
	}

	/// <summary>
	/// Draws one line of text left to right.
	/// </summary>
	internal static void DrawTextLeftToRight(IntPtr hdc, Rectangle bounds, string text, int length, HotkeyPrefix prefix)
	{
		Draw(hdc, bounds, text, length, PrefixFlags(prefix));
	}

	private static void Draw(IntPtr hdc, Rectangle bounds, string text, int length, int format)
	{
		RECT r = new RECT();
		r.left = bounds.Left;
		r.top = bounds.Top;
		r.right = bounds.Right;
		r.bottom = bounds.Bottom;
		DrawTextW(hdc, text, length, ref r, format | DT_SINGLELINE | DT_NOCLIP);
	}
}

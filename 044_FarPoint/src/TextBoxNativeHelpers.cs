/*
 * Formula text box helpers: Win32 constants and user32 P/Invoke declarations, plus routines that
 * bold the parenthesis matching the one at the caret, count net parenthesis depth, read the edit
 * caret through a native message, test the OS version, and turn calc-engine references into A1 or
 * R1C1 text. The highlighter changes fonts by moving the box's own selection over each character,
 * so it brackets that work with BeginUpdate and EndUpdate and puts the caret and top line back at
 * the end. All reference text comes from FormulaEngine; UnparseCellRange joins two cell texts with
 * an operator the caller supplies.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;//for APIs
using System.Security;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.Win;
using FarPoint.Win.Spread;

/// <summary>
/// Marks the class so the runtime skips its per-call stack walk for unmanaged code permission on
/// these native calls.
/// </summary>
[SuppressUnmanagedCodeSecurity]
internal class TextBoxNativeHelpers
{
	#region Constants

	public const int ExStyleLayoutRtl = 0x20000;
	public const int GwlHwndParent = (-8);
	public const int WindowLongOffsetMinus26 = (-26);
	public const int SwMinimize = 2;
	public const int Zero = 0;
	public const int MinusOne = (-1);
	public const uint SwShowNoActivate = 4;
	public const uint SwShow = 5;
	public const uint SwHide = 0;
	public const int WindowLongOffset28 = 28;
	public const int WindowStyle134 = 134;
	public const int GwlExStyle = (-20);
	public const int WindowStyle128 = 128;
	public const int WsClipSiblings = 0x8000000;
	public const int WindowStyle8 = 8;
	public const int WsExAppWindow = 0x40000;
	public const uint WsPopup = 0x80000000;
	public const int WmCommand71 = 71;
	public const int WmMessage277 = 277;
	public const int WmMessage11 = 11;
	public const int WindowStyle1024 = 1024;
	public const int WmMessage1245 = 1245;
	public const int WmMessage1246 = 1246;
	public const int WmMessage1083 = 1083;
	public const int WmMessage1093 = 1093;
	/// <summary>
	/// EM_GETSEL returns the selection start in the low word and the end in the high word;
	/// GetEditSelectionStart relies on this layout.
	/// </summary>
	public const int EmGetSel = 0xB0;
	public const int WmMessage24 = 24;
	public const int WmMessage48 = 48;
	public const int WmMessage641 = 641;
	public const int WmMessage269 = 269;
	public const int WmMessage270 = 270;
	public const int WmMessage183 = 183;
	public const int Five = 5;
	public const int Four = 4;

	public const char OpenParenChar = '(';
	public const char CloseParenChar = ')';
	public const char UnderscoreChar = '_';
	public const char DotChar = '.';
	public const char HashChar = '#';
	#endregion

	#region Windows API

	[DllImport("user32.dll", EntryPoint = "ShowWindow")]
	public static extern bool ShowWindow(IntPtr hWnd, uint nCmdShow);

	[DllImport("user32.dll", EntryPoint = "UpdateWindow")]
	public static extern bool UpdateWindow(IntPtr hWnd);

	/// <summary>
	/// The SendMessage overloads differ only in marshalling; this one passes lParam as a pointer to
	/// the caller's Point, which the window can read or fill.
	/// </summary>
	[DllImport("user32.dll", EntryPoint = "SendMessage")]
	public static extern int SendMessage(IntPtr hWnd, int msg, int wParam, ref Point lParam);

	[DllImport("user32", EntryPoint = "SendMessage", CharSet = CharSet.Auto)]
	public static extern IntPtr SendMessage(IntPtr hWnd, int msg, int wParam, IntPtr lParam);

	[DllImport("user32", EntryPoint = "SendMessage", CharSet = CharSet.Auto)]
	public static extern int SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

	[DllImport("user32.dll", EntryPoint = "SendMessage", CharSet = CharSet.Auto)]
	public static extern IntPtr SendMessage(IntPtr hWnd, int msg, int wParam, int lParam);

	[DllImport("user32", EntryPoint = "PostMessage", CharSet = CharSet.Auto)]
	public static extern int PostMessage(IntPtr hWnd, int msg, int wParam, IntPtr lParam);

	[DllImport("user32", EntryPoint = "TranslateMessage")]
	public static extern int TranslateMessage(ref Message msg);

	[DllImport("user32.dll", EntryPoint = "SetWindowLong")]
	public static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);

	[DllImport("user32.dll", EntryPoint = "GetWindowLong")]
	public static extern int GetWindowLong(IntPtr hWnd, int nIndex);

	[DllImport("user32.dll", EntryPoint = "SetParent")]
	public static extern IntPtr SetParent(IntPtr hWndChild, IntPtr hWndNewParent);
	#endregion

	#region Method
	/// <summary>
	///  bolds the parenthesis matching the one next to the caret
	/// </summary>
	/// <param name="eb"></param>
	static public void HighlightMatchingParentheses(FormulaTextBox eb)
	{
		// The method works by overwriting the selection, so a user selection is left alone and
		// nothing is restyled.
		if (eb.SelectionLength > 0)
			return;

		String s = eb.Text;
		if (s == null || s == String.Empty) return;
		// Recorded before any selection moves so the scroll position can be put back at the end.
		int topLine = eb.GetTopLineIndex();
		eb.BeginUpdate();
		int pos = s.Length;
		int start = eb.SelectionStart; 
		// Right means the caret sits just after a ')' and left means it sits just before a '(';
		// both need focus, so an unfocused box only has its old bolds cleared.
		bool right = start > 1 && eb.HasFocusAndEnabled;
		if (right) right = s[start - 1].Equals(TextBoxNativeHelpers.CloseParenChar);
		bool left = start < pos - 1 && eb.HasFocusAndEnabled;
		if (left) left = s[start].Equals(TextBoxNativeHelpers.OpenParenChar);
		bool colorChanged = false;
		// First pass un-bolds every parenthesis, so an earlier highlighted pair loses its bold
		// before the new pair is chosen.
		for (int i = 0; i < pos; ++i)
		{
			char m = s[i];
			if (m.Equals(TextBoxNativeHelpers.OpenParenChar) || m.Equals(TextBoxNativeHelpers.CloseParenChar))
			{
				colorChanged = true;
				eb.SelectionStart = i;
				eb.SelectionLength = 1;

				if ((eb.SelectionFont.Style & FontStyle.Bold) == FontStyle.Bold)
					eb.SelectionFont = new Font(eb.SelectionFont, FontStyle.Regular);
			}
		}
		if (left)
		{   //left bracket
			// Scans forward from just past the '(' and counts nested opens; the first ')' met
			// while nopen is zero is the match. For "((a)b)" with the caret at 0: index 1 makes
			// nopen 1, index 3 brings it to 0, index 5 breaks with i = 5.
			int i = start+1;
			int nopen = 0;
			for (; i < pos; ++i)
			{
				char c = s[i];
				if (c.Equals(TextBoxNativeHelpers.OpenParenChar))
				{
					nopen++;
					continue;
				}
				if (c.Equals(TextBoxNativeHelpers.CloseParenChar))
				{
					if (nopen == 0)
						break;
					nopen--;
				}
			}
			// When the scan runs off the end there is no match, and left is cleared so it no
			// longer asks for the caret restore.
			if (i < pos)
			{
				colorChanged = true;
				eb.SelectionStart = start;
				eb.SelectionLength = 1;
				eb.SelectionFont = new Font(eb.SelectionFont, FontStyle.Bold);
				eb.SelectionStart = i;
				eb.SelectionLength = 1;
				eb.SelectionFont = new Font(eb.SelectionFont, FontStyle.Bold);
			}
			else left = false;
		}
		if (right)
		{	//right bracket
			// start - 1 is the ')' itself, so the leftward scan begins one character before it and
			// mirrors the forward case, counting nested closes.
			int i = start-1 - 1;
			int nclose = 0;
			for (; i > 0; --i)
			{
				char c = s[i];
				if (c.Equals(TextBoxNativeHelpers.CloseParenChar))
				{
					nclose++;
					continue;
				}
				if (c.Equals(TextBoxNativeHelpers.OpenParenChar))
				{
					if (nclose == 0)
						break;
					nclose--;
				}
			}
			if (i > 0)
			{
				colorChanged = true;
				eb.SelectionStart = start-1;
				eb.SelectionLength = 1;
				eb.SelectionFont = new Font(eb.SelectionFont, FontStyle.Bold);
				eb.SelectionStart = i;
				eb.SelectionLength = 1;
				eb.SelectionFont = new Font(eb.SelectionFont, FontStyle.Bold);
			}
			else right = false;
		}
		// Collapses the selection back onto the original caret after the loops have moved it.
		if ((left | right | colorChanged))
		{
			eb.SelectionLength = 0;
			eb.SelectionStart = start;
		}
		eb.EndUpdate(true);
		// Scrolls back to the top line recorded earlier, because setting SelectionStart can scroll
		// the box.
		eb.EndUpdateScroll(topLine);
	}
	/// <summary>
	/// Returns opens minus closes without regard to order: "SUM((A1)" with '(' and ')' gives 1,
	/// ")(" gives 0, and extra closes give a negative value.
	/// </summary>
	static public int CountNetDepth(string s, char open, char close)
	{
		int unclosed = 0;

		for (int i = 0; i < s.Length; ++i)
		{
			char c = s[i];
			if (c.Equals(open))
			{	//open
				unclosed++;
				continue;
			}
			if (c.Equals(close))
			{	//close
				unclosed--;
				continue;
			}
		}

		return unclosed;
	}
	static public int GetEditSelectionStart(Control host)
	{
		int result = SendMessage(host.Handle, TextBoxNativeHelpers.EmGetSel, IntPtr.Zero, IntPtr.Zero);
		// Keeps only the low word, the selection start; a result of 0x00050003 yields 3.
		result = result & 0xFFFF;
		return result;
	}
	public static bool IsXpOrNewer
	{
		get
		{
			return IsWindowsNtXpOrNewer;
		}
	}
	public static bool IsWindowsNtXpOrNewer
	{
		get
		{
			// True only on the NT platform at version 5.1 or above; IsXpOrNewer returns the same
			// value.
			OperatingSystem os = System.Environment.OSVersion;
			bool win32 = os.Platform == PlatformID.Win32NT;
			return (win32 && os.Version.CompareTo(new Version(5, 1, 0, 0)) >= 0);
		}
	}

	public static string UnparseRangeReference(RangeReference rangeReference, IReferenceSource context, IReferenceSource origin, bool isR1C1, bool isMinRange)
	{

		// With isMinRange set, a one-cell range whose two corners share the same relation is
		// written as its top-left cell alone, not in range form.
		if (isMinRange && (rangeReference.IsOneCell() && (rangeReference.Relation == rangeReference.Relation2)))
		{
			if (isR1C1 == false)
			{
				return GrapeCity.CalcEngine.FormulaEngine.UnparseA1Reference(rangeReference.TopLeft, context, origin);
			}
			else
			{
				return GrapeCity.CalcEngine.FormulaEngine.UnparseR1C1Reference(rangeReference.TopLeft, context, origin);
			}
		}
		else
		{
			if (isR1C1 == false)
			{
				return GrapeCity.CalcEngine.FormulaEngine.UnparseA1Reference(rangeReference, context, origin);
			}
			return GrapeCity.CalcEngine.FormulaEngine.UnparseR1C1Reference(rangeReference, context, origin);
		}
	}

	public static string UnparseCellRange(CellReference c1, CellReference c2, bool r1c1, string operatorString)
	{
		// The builder comes from a shared cache, and GetStringAndRelease hands it back, so it must
		// not be touched after either return.
		System.Text.StringBuilder sbResult = GrapeCity.CalcEngine.StringBuilderCache.Acquire(16);
		string str;
		if (r1c1)
		{
			// These overloads take no context or origin, unlike the calls in
			// UnparseRangeReference.
			str = GrapeCity.CalcEngine.FormulaEngine.UnparseR1C1Reference(c1);
			sbResult.Append(str);
			sbResult.Append(operatorString);
			str = GrapeCity.CalcEngine.FormulaEngine.UnparseR1C1Reference(c2);
			sbResult.Append(str);
			return GrapeCity.CalcEngine.StringBuilderCache.GetStringAndRelease(sbResult);
		}
		else
		{
			string temp = GrapeCity.CalcEngine.FormulaEngine.UnparseA1Reference(c1);
			sbResult.Append(temp);
			sbResult.Append(operatorString);
			temp = GrapeCity.CalcEngine.FormulaEngine.UnparseA1Reference(c2);
			sbResult.Append(temp);
			return GrapeCity.CalcEngine.StringBuilderCache.GetStringAndRelease(sbResult);
		}
	}

	internal static int GetTextLineHeight(FormulaTextBox textBox)
	{
		GrapeCity.Native.WindowsGraphics windowsGraphics = GrapeCity.Native.WindowsGraphics.GetMeasuringGraphics(null);
		// Falls back to Control.DefaultFont when the box has no font, so a height is always
		// measured.
		Font font = textBox.Font ?? Control.DefaultFont;
		GrapeCity.Native.WindowsFont windowsFont = windowsGraphics.GetWindowsFont(font.ToSCFont(GrapeCity.Spreadsheet.Color.Empty), 0, contextValidatedForSynthesizedFonts: true);
		int lineHeight = windowsFont.GetLineHeight();
		// The native font is deleted and the measuring graphics disposed before returning, leaving
		// only the measured line height.
		windowsGraphics.Delete(windowsFont);
		windowsGraphics.Dispose();
		return lineHeight;
	}

	internal static void RedrawTextBox(FormulaTextBox textBox)
	{
		// The Frame flag includes the non-client border in the invalidation along with the client
		// area.
		NativeMethods.RedrawWindow(textBox.Handle, IntPtr.Zero, IntPtr.Zero, NativeMethods.RedrawFlags.Frame | NativeMethods.RedrawFlags.Invalidate);
	}
	#endregion
}

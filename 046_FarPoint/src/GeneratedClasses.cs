/*
 * Keeps formula references in spreadsheet cells and provides the Win32 and text helpers a formula
 * text box uses. FormulaReference stores each relative part of a range as an offset from an anchor
 * cell (row, column). It builds its display text through NativeMethods.FormatReference and turns
 * the range back into absolute CellRanges when asked. BelongsTo decides whether a reference
 * applies to a sheet; when two sources are set, it tests a span of 3D sheet indexes. NativeMethods
 * wraps user32 calls, bolds the matching pair of parentheses at the caret, counts bracket balance,
 * measures line height, and formats references as A1 or R1C1 text.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Security;
using System.Text;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;
using GrapeCity.CalcEngine;
using GrapeCity.CalcEngine.BuiltInFunctions;
using GrapeCity.Spreadsheet.Win;

/// <summary>
/// A reference inside a formula: its range, the sheet or span of sheets it targets, the anchor cell
/// that its relative parts are measured from, its display text, and flags for how it is shown.
/// </summary>
internal class FormulaReference
{
	/// <summary>
	/// Parameter names do not match the fields they fill: range sets Index, expression the text,
	/// sheet and workbook the two sources, formula the sheet name and text the label. A backColor
	/// of 0 gives Color.Empty, so HasColor is false; any other value is read as ARGB. Row and
	/// column stay 0, so ToAbsolute resolves against cell 0,0.
	/// </summary>
	public FormulaReference(int range, string expression, int backColor, RangeReference location, IReferenceSource sheet, IReferenceSource workbook, string formula, string text)
	{
		this.Index = range;
		this.text = expression;
		this.Color = ((backColor == 0) ? Color.Empty : Color.FromArgb(backColor));
		this.Source = sheet;
		this.EndSource = workbook;
		this.Range = location;
		this.sheetName = formula;
		this.label = text;
	}

	internal FormulaReference(RalraNo sp, IReferenceSource refSource, string expression, int row, int col, bool absoluteReference)
	{
		this.row = row;
		this.column = col;
		this.absoluteReference = absoluteReference;
		this.Source = refSource;
		this.EndSource = null;
		this.text = expression;
	}

	public FormulaReference(RalraNo sp, IReferenceSource refSource, RangeReference reference, int row, int col, bool absoluteReference)
	{
		this.row = row;
		this.column = col;
		this.absoluteReference = absoluteReference;
		this.Source = refSource;
		this.EndSource = null;
		// The stored Range is kept exactly as passed. Only the text is built from the anchored
		// form when absoluteReference is false, the same rule as the relation-based constructor
		// below.
		string expression = NativeMethods.FormatReference(absoluteReference ? reference : reference.ToContextWithoutReorder(row, col), refSource, null, absoluteReference, true);
		this.text = expression;
		this.Range = reference;
	}

	/// <summary>
	/// The text is stored as given and never reformatted, so the caller must keep expression and
	/// reference in agreement.
	/// </summary>
	public FormulaReference(RalraNo sp, IReferenceSource refSource, IReferenceSource otherRef, RangeReference reference, int row, int col, bool absoluteReference, string expression)
	{
		this.row = row;
		this.column = col;
		this.absoluteReference = absoluteReference;
		this.Source = refSource;
		this.EndSource = otherRef;
		this.text = expression;
		this.Range = reference;
	}

	public FormulaReference(RalraNo sp, IReferenceSource refSource, IReferenceSource otherRef, RangeReference reference, int row, int col, bool absoluteReference, CellRelation relation, CellRelation relation2)
	{
		// An empty reference leaves every field at its default: Index -1 and empty text, so
		// IsInvalid is true.
		if (!reference.IsEmpty())
		{
			// ccount holds the row span and rcount the column span. Only whether either is above 1
			// matters below.
			int ccount = reference.Row2 - reference.Row + 1;
			int rcount = reference.Column2 - reference.Column + 1;
			bool row2rel = (relation & CellRelation.RowRelative) > CellRelation.Absolute;
			bool row2rel2 = (relation2 & CellRelation.RowRelative) > CellRelation.Absolute;
			bool col2rel = (relation & CellRelation.ColumnRelative) > CellRelation.Absolute;
			bool col2rel2 = (relation2 & CellRelation.ColumnRelative) > CellRelation.Absolute;
			// Whole-column references keep -1 rows and shift only the columns. Relations are
			// rebuilt from the column bits alone. Example: columns 4..6 anchored at column 2, both
			// ends column-relative, become offsets 2..4.
			if (reference.IsWholeColumn)
			{
				reference = new RangeReference(-1, col2rel ? (reference.Column - col) : reference.Column, col2rel ? CellRelation.ColumnRelative : CellRelation.Absolute, -1, col2rel2 ? (reference.Column2 - col) : reference.Column2, col2rel2 ? CellRelation.ColumnRelative : CellRelation.Absolute);
			}
			else if (reference.IsWholeRow)
			{
				// The same as the column case for whole rows: columns stay -1 and only
				// row-relative ends are shifted by the anchor row.
				reference = new RangeReference(row2rel ? (reference.Row - row) : reference.Row, -1, row2rel ? CellRelation.RowRelative : CellRelation.Absolute, row2rel2 ? (reference.Row2 - row) : reference.Row2, -1, row2rel2 ? CellRelation.RowRelative : CellRelation.Absolute);
			}
			else if (rcount > 1 || ccount > 1)
			{
				// Worked case: rows 5..7, column 2, anchor (3,1), both ends fully relative. ccount
				// is 3, so this branch runs and yields rows 2..4, column 1, with the relations
				// passed through unchanged.
				reference = new RangeReference(row2rel ? (reference.Row - row) : reference.Row, col2rel ? (reference.Column - col) : reference.Column, relation, row2rel2 ? (reference.Row2 - row) : reference.Row2, col2rel2 ? (reference.Column2 - col) : reference.Column2, relation2);
			}
			else
			{
				// A single cell takes both ends from the top-left, so Row2 and Column2 are not
				// read. Each end can still carry its own relation.
				reference = new RangeReference(row2rel ? (reference.Row - row) : reference.Row, col2rel ? (reference.Column - col) : reference.Column, relation, row2rel2 ? (reference.Row - row) : reference.Row, col2rel2 ? (reference.Column - col) : reference.Column, relation2);
			}
			this.row = row;
			this.column = col;
			this.absoluteReference = absoluteReference;
			this.Source = refSource;
			this.EndSource = otherRef;
			// absoluteReference is the R1C1 flag (FormatReference's a1 argument picks R1C1 when
			// true): R1C1 text is written from the offsets, A1 text needs the relative parts moved
			// back onto the anchor with their relations kept. Range keeps the offset form.
			string expression = NativeMethods.FormatReference(absoluteReference ? reference : reference.ToContextWithoutReorder(row, col), refSource, otherRef, absoluteReference, true);
			this.text = expression;
			this.Range = reference;
		}
	}

	/// <summary>
	/// Maps the top-left of a model range to view positions on the active sheet, and returns null
	/// when the range or the active sheet is null. An index of -1 or one past the sheet's bounds is
	/// not mapped. Example: Row -1, Column 3, ColumnCount 1 on a 100-row sheet gives (0, view
	/// column of 3, 100, 1).
	/// </summary>
	public static CellRange ToViewRange(RalraNo sp, CellRange range)
	{
		if (range != null && sp.ActiveSheet != null)
		{
			int currentTopRow = range.Row;
			// Only indexes inside the sheet are mapped. A -1 start stays -1 so the whole-row or
			// whole-column handling below can catch it.
			if (currentTopRow > -1 && currentTopRow < sp.ActiveSheet.Rows.Count)
			{
				currentTopRow = sp.ActiveSheet.GetViewRowFromModelRow(range.Row);
			}
			int currentLeftCol = range.Column;
			if (currentLeftCol > -1 && currentLeftCol < sp.ActiveSheet.Columns.Count)
			{
				currentLeftCol = sp.ActiveSheet.GetViewColumnFromModelColumn(range.Column);
			}
			int rowCount = range.RowCount;
			int colCount = range.ColumnCount;
			// A -1 start is treated as spanning the whole axis: the start becomes 0 and the count
			// becomes the sheet's full count.
			if (currentTopRow == -1)
			{
				currentTopRow = 0;
				rowCount = sp.ActiveSheet.RowCount;
			}
			if (currentLeftCol == -1)
			{
				currentLeftCol = 0;
				colCount = sp.ActiveSheet.ColumnCount;
			}
			return new CellRange(currentTopRow, currentLeftCol, rowCount, colCount);
		}
		return null;
	}

	/// <summary>
	/// Only the top-left cell is tested, and a null range gives false.
	/// </summary>
	public static bool IsRangeOffset(RalraNo sp, CellRange range)
	{
		return range != null && FormulaReference.IsCellOffset(sp, range.Row, range.Column);
	}

	/// <summary>
	/// True when the view index differs from the model index on either axis. Unlike ToViewRange,
	/// this needs sp.ActiveSheet to be non-null, since there is no check.
	/// </summary>
	public static bool IsCellOffset(RalraNo sp, int row, int col)
	{
		int viewRow = sp.ActiveSheet.GetViewRowFromModelRow(row);
		int viewCol = sp.ActiveSheet.GetViewColumnFromModelColumn(col);
		return viewRow != row || viewCol != col;
	}

	/// <summary>
	/// False for a null sheet or data model. With two sources, the sheet's 3D index must lie
	/// between theirs in either order. With one source, the sheet's worksheet must be that very
	/// object. With no source and a non-empty range, the reference belongs only to the sheet that
	/// its owning spread is editing. Every other case gives true.
	/// </summary>
	public bool BelongsTo(SheetView sheet)
	{
		if (sheet == null)
		{
			return false;
		}
		if (sheet.DataModel == null)
		{
			return false;
		}
		if (this.Source != null)
		{
			if (this.EndSource != null)
			{
				int min = this.Source.Get3DReferenceIndex();
				int max = this.EndSource.Get3DReferenceIndex();
				// Example: Source index 4 and EndSource index 2 swap to the span 2..4. A sheet at
				// index 3 belongs; one at index 5 does not.
				if (min > max)
				{
					int tmp = min;
					min = max;
					max = tmp;
				}
				int index = ((IReferenceSource)sheet.Worksheet).Get3DReferenceIndex();
				if (index < min || index > max)
				{
					return false;
				}
			}
			else if ((object)this.Source != (object)sheet.Worksheet)
			{
				return false;
			}
		}
		else if (!this.Range.IsEmpty())
		{
			RalraNo spread = sheet.GetFirstOwnerSpread();
			if (spread != null)
			{
				return spread.ActiveView.EditingSheetView == sheet;
			}
		}
		return true;
	}

	/// <summary>
	/// Resolves the stored offsets against the anchor with ToAbsolute, and gives null when Range is
	/// empty.
	/// </summary>
	public CellRange ToCellRange(RalraNo sp)
	{
		if (this.Range.IsEmpty())
		{
			return null;
		}
		RangeReference absolute = this.Range.ToAbsolute(this.row, this.column);
		return new CellRange(absolute);
	}

	/// <summary>
	/// Unlike ToCellRange, this has no empty check: it resolves Range whatever it holds.
	/// </summary>
	public RangeReference GetAbsoluteReference()
	{
		return this.Range.ToAbsolute(this.row, this.column);
	}

	/// <summary>
	/// The same result as ToCellRange, wrapped in a one-element array, or null for an empty range.
	/// </summary>
	public CellRange[] ToCellRanges(RalraNo sp)
	{
		if (this.Range.IsEmpty())
		{
			return null;
		}
		RangeReference absolute = this.Range.ToAbsolute(this.row, this.column);
		return new CellRange[]
		{
			new CellRange(absolute)
		};
	}

	public override string ToString()
	{
		return this.text;
	}

	/// <summary>
	/// Every constructor except the first leaves Index at -1, so those references stay invalid
	/// until Index is assigned.
	/// </summary>
	public bool IsInvalid
	{
		get
		{
			return this.Index == -1 || this.IsError || this.IsCircular || string.IsNullOrEmpty(this.text);
		}
	}

	public EncodeType Encoding2
	{
		get
		{
			return this.encoding;
		}
		set
		{
			this.encoding = value;
		}
	}

	public bool IsHidden
	{
		get
		{
			return this.hidden;
		}
		set
		{
			this.hidden = value;
		}
	}

	public bool IsEditing
	{
		get
		{
			return this.editing;
		}
		set
		{
			this.editing = value;
		}
	}

	public bool IsReadOnly
	{
		get
		{
			return this.readOnly;
		}
		set
		{
			this.readOnly = value;
		}
	}

	public bool IsSelected
	{
		get
		{
			return this.selected;
		}
		set
		{
			this.selected = value;
		}
	}

	public bool IsError
	{
		get
		{
			return this.error;
		}
		set
		{
			this.error = value;
		}
	}

	public bool IsCircular
	{
		get
		{
			return this.circular;
		}
		set
		{
			this.circular = value;
		}
	}

	/// <summary>
	/// A read-only view of the Index field.
	/// </summary>
	public int Index2
	{
		get
		{
			return this.Index;
		}
	}

	public string Text
	{
		get
		{
			return this.text;
		}
		set
		{
			this.text = value;
		}
	}

	public FarPoint.CalcEngine.Expression Expression
	{
		get
		{
			return this.expression;
		}
		set
		{
			this.expression = value;
		}
	}

	public int Row
	{
		get
		{
			return this.row;
		}
		set
		{
			this.row = value;
		}
	}

	public int Column
	{
		get
		{
			return this.column;
		}
		set
		{
			this.column = value;
		}
	}

	public bool IsAbsolute
	{
		get
		{
			return this.absoluteReference;
		}
		set
		{
			this.absoluteReference = value;
		}
	}

	public int SortKey2
	{
		get
		{
			return this.sortKey;
		}
		set
		{
			this.sortKey = value;
		}
	}

	/// <summary>
	/// Only the first constructor can set Color, so references from the other constructors report
	/// false.
	/// </summary>
	public bool HasColor
	{
		get
		{
			return !this.Color.IsEmpty;
		}
	}

	/// <summary>
	/// Narrower than !IsInvalid: this ignores the error and circular flags and needs only an index
	/// and text.
	/// </summary>
	public bool IsDefined
	{
		get
		{
			return this.Index > -1 && !string.IsNullOrEmpty(this.text);
		}
	}

	internal string SheetName
	{
		get
		{
			return this.sheetName;
		}
		set
		{
			this.sheetName = value;
		}
	}

	internal string Label
	{
		get
		{
			return this.label;
		}
		set
		{
			this.label = value;
		}
	}

	private FarPoint.CalcEngine.Expression expression;

	private int row;

	private int column;

	private bool absoluteReference;

	internal Color Color;

	internal bool Marked;

	/// <summary>
	/// Each relative part is held as an offset from row and column. ToAbsolute with that anchor
	/// turns it back into sheet positions.
	/// </summary>
	internal RangeReference Range;

	internal IReferenceSource Source;

	/// <summary>
	/// A non-null EndSource marks a 3D span from Source to EndSource, which BelongsTo tests by
	/// index.
	/// </summary>
	internal IReferenceSource EndSource;

	private string sheetName;

	private string label;

	private int sortKey = -1;

	/// <summary>
	/// -1 means unassigned; IsInvalid and IsDefined both test this value.
	/// </summary>
	internal int Index = -1;

	/// <summary>
	/// Starts empty, which on its own makes IsInvalid true and IsDefined false.
	/// </summary>
	private string text = string.Empty;

	private EncodeType encoding;

	private bool hidden;

	private bool editing;

	private bool readOnly;

	private bool selected;

	private bool error;

	private bool circular;
}

/// <summary>
/// SuppressUnmanagedCodeSecurity skips the code-access security stack walk on each call into the
/// imported functions.
/// </summary>
[SuppressUnmanagedCodeSecurity]
internal class NativeMethods
{
	[DllImport("user32.dll", EntryPoint = "ShowWindow")]
	public static extern bool ShowWindow(IntPtr hWnd, uint nCmdShow);

	[DllImport("user32.dll", EntryPoint = "UpdateWindow")]
	public static extern bool UpdateWindow(IntPtr handle);

	/// <summary>
	/// This overload passes the address of a Point as lParam, so the called window can read or fill
	/// it.
	/// </summary>
	[DllImport("user32.dll", EntryPoint = "SendMessage")]
	public static extern int SendMessage(IntPtr handle, int msg, int wParam, ref Point point);

	[DllImport("user32", EntryPoint = "SendMessage", CharSet = CharSet.Auto)]
	public static extern IntPtr SendMessage(IntPtr hWnd, int message, int wParam, IntPtr lParam);

	[DllImport("user32", EntryPoint = "SendMessage", CharSet = CharSet.Auto)]
	public static extern int SendMessage(IntPtr hWnd, int Msg, IntPtr wParam, IntPtr lParam);

	[DllImport("user32.dll", EntryPoint = "SendMessage", CharSet = CharSet.Auto)]
	public static extern IntPtr SendMessage(IntPtr hWnd, int Msg, int wParam, int lParam);

	[DllImport("user32", EntryPoint = "PostMessage", CharSet = CharSet.Auto)]
	public static extern int PostMessage(IntPtr hWnd, int Msg, int wParam, IntPtr lParam);

	[DllImport("user32", EntryPoint = "TranslateMessage")]
	public static extern int TranslateMessage(ref System.Windows.Forms.Message msg);

	[DllImport("user32.dll", EntryPoint = "SetWindowLong")]
	public static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);

	[DllImport("user32.dll", EntryPoint = "GetWindowLong")]
	public static extern int GetWindowLong(IntPtr hWnd, int nIndex);

	[DllImport("user32.dll", EntryPoint = "SetParent")]
	public static extern IntPtr SetParent(IntPtr a, IntPtr b);

	public static bool IsXpOrLater
	{
		get
		{
			return NativeMethods.IsNtXpOrLater;
		}
	}

	/// <summary>
	/// True only on NT platforms at version 5.1 or above. For example, 5.0 gives false and 6.1
	/// gives true.
	/// </summary>
	public static bool IsNtXpOrLater
	{
		get
		{
			OperatingSystem os = Environment.OSVersion;
			bool isWinOS = os.Platform == PlatformID.Win32NT;
			return isWinOS && os.Version.CompareTo(new Version(5, 1, 0, 0)) >= 0;
		}
	}

	/// <summary>
	/// Does nothing while text is selected or when the box is empty. It first clears bold from
	/// every bolded parenthesis. Then, if the caret sits just before '(' or just after ')', it
	/// finds the partner and bolds both. The selection is moved to read and set fonts, so the caret
	/// is restored afterwards.
	/// </summary>
	public static void HighlightParentheses(FormulaTextBox textBox)
	{
		if (((TextBoxBase)textBox).SelectionLength != 0)
		{
			return;
		}
		string text = ((Control)textBox).Text;
		if (text == null || text == string.Empty)
		{
			return;
		}
		// The line is recorded before any selection change, so the view can be scrolled back to it
		// at the end.
		int start = textBox.GetCurrentLine();
		textBox.BeginUpdate();
		int length = text.Length;
		int selectionStart = textBox.SelectionStart;
		bool pRight = false;
		// True when the character before the caret is ')'. Both checks need the box to be focused
		// and enabled.
		if (selectionStart > 1 && textBox.IsFocusedAndEnabled)
		{
			pRight = text[selectionStart - 1].Equals(')');
		}
		bool pLeft = false;
		if (selectionStart < length - 1 && textBox.IsFocusedAndEnabled)
		{
			pLeft = text[selectionStart].Equals('(');
		}
		bool pOr = false;
		// Each parenthesis is selected to read its font. Only bold ones are rewritten, so a match
		// from an earlier call is cleared.
		for (int i = 0; i < length; i++)
		{
			char myChar = text[i];
			if (myChar.Equals('(') || myChar.Equals(')'))
			{
				pOr = true;
				textBox.SelectionStart = i;
				((TextBoxBase)textBox).SelectionLength = 1;
				bool nPMatched = (textBox.SelectionFont.Style & FontStyle.Bold) == FontStyle.Bold;
				if (nPMatched)
				{
					textBox.SelectionFont = new Font(textBox.SelectionFont, FontStyle.Regular);
				}
			}
		}
		if (pLeft)
		{
			// Scans forward from after the '(' with a depth counter. Example: "(a(b)c)" with the
			// caret at 0 raises depth at index 2, lowers it at 4, and stops at 6, so indexes 0 and
			// 6 are bolded.
			int paren = selectionStart + 1;
			int numParens = 0;
			while (paren < length)
			{
				char myChar;
				myChar = text[paren];
				if (myChar.Equals('('))
				{
					numParens++;
				}
				else if (myChar.Equals(')'))
				{
					if (numParens == 0)
					{
						break;
					}
					numParens--;
				}
				paren++;
			}
			// Reaching the end of the text means no partner was found, so nothing is bolded and
			// pLeft is cleared.
			if (paren < length)
			{
				textBox.SelectionStart = selectionStart;
				((TextBoxBase)textBox).SelectionLength = 1;
				textBox.SelectionFont = new Font(textBox.SelectionFont, FontStyle.Bold);
				textBox.SelectionStart = paren;
				((TextBoxBase)textBox).SelectionLength = 1;
				textBox.SelectionFont = new Font(textBox.SelectionFont, FontStyle.Bold);
			}
			else
			{
				pLeft = false;
			}
		}
		if (pRight)
		{
			// Starts two places before the caret to skip the ')' itself. Example: "x(a(b)c)" with
			// the caret at 8 scans 6 down to 1, passing the pair at 5 and 3, and bolds indexes 7
			// and 1.
			int paren = selectionStart - 2;
			int numParens = 0;
			while (paren > 0)
			{
				char myChar;
				myChar = text[paren];
				if (myChar.Equals(')'))
				{
					numParens++;
				}
				else if (myChar.Equals('('))
				{
					if (numParens == 0)
					{
						break;
					}
					numParens--;
				}
				paren--;
			}
			if (paren > 0)
			{
				textBox.SelectionStart = selectionStart - 1;
				((TextBoxBase)textBox).SelectionLength = 1;
				textBox.SelectionFont = new Font(textBox.SelectionFont, FontStyle.Bold);
				textBox.SelectionStart = paren;
				((TextBoxBase)textBox).SelectionLength = 1;
				textBox.SelectionFont = new Font(textBox.SelectionFont, FontStyle.Bold);
			}
			else
			{
				pRight = false;
			}
		}
		// The caret is put back only when the selection was moved, that is, when any parenthesis
		// exists.
		if (pLeft || pRight || pOr)
		{
			((TextBoxBase)textBox).SelectionLength = 0;
			textBox.SelectionStart = selectionStart;
		}
		textBox.EndUpdate(true);
		textBox.ScrollCaretToLine(start);
	}

	/// <summary>
	/// Returns opening minus closing characters without regard to order. For example, "SUM((A1)"
	/// gives 1, and ")(" gives 0.
	/// </summary>
	public static int CountNetChars(string s, char open, char close)
	{
		int ucount = 0;
		for (int i = 0; i < s.Length; i++)
		{
			char ch = s[i];
			if (ch.Equals(open))
			{
				ucount++;
			}
			else if (ch.Equals(close))
			{
				ucount--;
			}
		}
		return ucount;
	}

	public static int GetSelectionStart(Control c)
	{
		// Keeps only the low 16 bits of the reply, so the result always lies in 0..65535.
		int result = NativeMethods.SendMessage(c.Handle, NativeMethods.GetSelectionCode, IntPtr.Zero, IntPtr.Zero);
		result &= 65535;
		return result;
	}

	public static string FormatReference(RangeReference reference, IReferenceSource source, IReferenceSource otherSource, bool a1, bool single)
	{
		// A single cell whose two ends share one relation is written as one cell. When single is
		// false, or the relations differ, the range form is used even for one cell.
		if (single && reference.IsOneCell() && reference.Relation == reference.Relation2)
		{
			if (!a1)
			{
				return FormulaEngine.UnparseA1Reference(reference.TopLeft, source, otherSource);
			}
			return FormulaEngine.UnparseR1C1Reference(reference.TopLeft, source, otherSource);
		}
		else
		{
			if (!a1)
			{
				return FormulaEngine.UnparseA1Reference(reference, source, otherSource);
			}
			return FormulaEngine.UnparseR1C1Reference(reference, source, otherSource);
		}
	}

	public static string FormatRangeText(CellReference first, CellReference last, bool r1c1, string separator)
	{
		// The pooled builder is handed back by GetStringAndRelease on both return paths.
		StringBuilder sb = StringBuilderCache.Acquire(16);
		string text;
		if (r1c1)
		{
			text = FormulaEngine.UnparseR1C1Reference(first);
			sb.Append(text);
			sb.Append(separator);
			text = FormulaEngine.UnparseR1C1Reference(last);
			sb.Append(text);
			return StringBuilderCache.GetStringAndRelease(sb);
		}
		text = FormulaEngine.UnparseA1Reference(first);
		sb.Append(text);
		sb.Append(separator);
		text = FormulaEngine.UnparseA1Reference(last);
		sb.Append(text);
		return StringBuilderCache.GetStringAndRelease(sb);
	}

	internal static int MeasureLineHeight(FormulaTextBox textBox)
	{
		GrapeCity.Native.WindowsGraphics graphics = GrapeCity.Native.WindowsGraphics.GetMeasuringGraphics((GrapeCity.Spreadsheet.Workbook)null);
		// Falls back to Control.DefaultFont when the box has no font. The native font is deleted
		// and the graphics disposed before the height is returned.
		Font font = ((Control)textBox).Font ?? System.Windows.Forms.Control.DefaultFont;
		GrapeCity.Native.WindowsFont wf = graphics.GetWindowsFont(font.ToSCFont(GrapeCity.Spreadsheet.Color.Empty), 0, true);
		int lineHeight = wf.GetLineHeight();
		graphics.Delete(wf);
		graphics.Dispose();
		return lineHeight;
	}

	internal static void RedrawControl(FormulaTextBox textBox)
	{
		// Invalidates the whole window, including its frame, so the border is drawn again along
		// with the client area.
		NativeMethods2.RedrawWindow(((Control)textBox).Handle, IntPtr.Zero, IntPtr.Zero, NativeMethods2.WindowFlags.Invalidate | NativeMethods2.WindowFlags.Frame);
	}

	public const int ExtendedStyleFlag = 131072;

	public const int StyleIndexMinus8 = -8;

	public const int StyleIndexMinus26 = -26;

	public const int Two = 2;

	public const int Zero = 0;

	public const int MinusOne = -1;

	public const uint FlagFour = 4U;

	public const uint FlagFive = 5U;

	public const uint FlagZero = 0U;

	public const int Code28 = 28;

	public const int Code134 = 134;

	public const int MinusTwenty = -20;

	public const int Code128 = 128;

	public const int Code134217728 = 134217728;

	public const int Eight = 8;

	public const int Code262144 = 262144;

	public const uint HighBitFlag = 2147483648U;

	public const int Code71 = 71;

	public const int Code277 = 277;

	public const int Eleven = 11;

	public const int Code1024 = 1024;

	public const int Code1245 = 1245;

	public const int Code1246 = 1246;

	public const int Code1083 = 1083;

	public const int Code1093 = 1093;

	public const int GetSelectionCode = 176;

	public const int Code24 = 24;

	public const int Code48 = 48;

	public const int Code641 = 641;

	public const int Code269 = 269;

	public const int Code270 = 270;

	public const int Code183 = 183;

	public const int Five = 5;

	public const int Four = 4;

	public const char OpenParen = '(';

	public const char CloseParen = ')';

	public const char Underscore = '_';

	public const char Dot = '.';

	public const char Hash = '#';
}

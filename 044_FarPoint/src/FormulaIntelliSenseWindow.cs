/*
 * Floating window for a formula text box that shows a function's argument help as rich text laid
 * out against the workbook. SetFunction records the function, argument index and overload, and
 * discards the built text. ShowWindowCore rebuilds that text, sizes the window to fit and keeps it
 * on screen. Hovering an item reformats that span and re-lays the text; clicking the item raises
 * ItemSelected with its index, and clicks elsewhere drag the window.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using GrapeCity.CalcEngine;
using GrapeCity.Drawing;
using GrapeCity.Native;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Localization;
using GrapeCity.Spreadsheet.UI;
using GrapeCity.Spreadsheet.Win;
using Font = GrapeCity.Spreadsheet.Font;
using Color = GrapeCity.Spreadsheet.Color;
using TextFormatFlags = GrapeCity.Native.TextFormatFlags;

internal sealed class FormulaIntelliSenseWindow : FloatingWindowBase
{
	private const int MaxLayoutWidth = 1240;

	private const int LeftMargin = 5;

	private const int TopMargin = 3;

	private const TextFormatFlags LayoutFlags = 0;

	private Function _function;

	private int _argumentIndex;

	private int _selectedOverload;

	private FunctionIntelliSense _intelliSense;

	private RichTextLayout _layout;

	private int _highlightStart;

	private int _highlightLength;

	private int _highlightItem;

	private SizeInt _textSize;

	/// <summary>
	/// Hides the base OwnerControl and returns the argument index; Workbook reaches the real owner
	/// through base.OwnerControl.
	/// </summary>
	internal new int OwnerControl => _argumentIndex;

	private Workbook Workbook => ((FormulaTextBox)base.OwnerControl).Spread.Workbook;

	internal event EventHandler<ItemChangedEventArgs> ItemSelected;

	private void OnItemSelected(int index)
	{
		ItemSelected?.Invoke(this, new ItemChangedEventArgs(index));
	}

	public FormulaIntelliSenseWindow(FormulaTextBox owner)
		: base(owner, true)
	{
		DoubleBuffered = true;
		FormBorderStyle = FormBorderStyle.FixedToolWindow;
		BackColor = System.Drawing.Color.White;
		AccessibleName = owner.Spread.Name + "_IntellisenseWindow";
	}

	/// <summary>
	/// Acts only when one of the three values differs. Clearing _intelliSense makes the next
	/// ShowWindowCore build new text, and the highlight marker is dropped because that text
	/// replaces the formatted one.
	/// </summary>
	public void SetFunction(Function function, int argumentIndex, int selectedOverload)
	{
		if (_function != function || _argumentIndex != argumentIndex || _selectedOverload != selectedOverload)
		{
			_function = function;
			_argumentIndex = argumentIndex;
			_selectedOverload = selectedOverload;
			_intelliSense = null;
			_highlightStart = -1;
			Invalidate();
		}
	}

	internal bool HasFunction()
	{
		// A negative argument index counts as having no function.
		return _function != null && _argumentIndex >= 0;
	}

	private Rect GetTextArea()
	{
		Size size = Size;
		return new Rect(5, 3, size.Width - 5, size.Height - 3);
	}

	/// <summary>
	/// The unbounded form measures at most 1240 wide with no height limit, for sizing; the bounded
	/// form uses the current text area after a highlight change. Both replace _layout and
	/// _textSize.
	/// </summary>
	private void LayoutText(bool unbounded)
	{
		FormatResult formatResult = FormatResult.Create(_intelliSense.Text);
		WindowsGraphics.TextPaintingData textData = WindowsGraphics.TextPaintingData.Empty;
		Rect layoutArea = (unbounded ? new Rect(5, 3, 1240, int.MaxValue) : GetTextArea());
		using (Graphics graphics = CreateGraphics())
		{
			SpreadWindowGraphics spreadWindowGraphics = new SpreadWindowGraphics(graphics);
			_layout = spreadWindowGraphics.LayoutRichText(Workbook, _intelliSense.Text, layoutArea, ref textData, 0, wrap: true);
			_textSize = _layout.Size;
			spreadWindowGraphics.Dispose();
		}
	}

	protected override void ShowWindowCore(bool activate, Form owner)
	{
		if (_intelliSense == null)
		{
			Font font = Font.ToSCFont(Color.FromArgb(ForeColor.ToArgb()));
			_intelliSense = IntelliSenseItems.GetFunctionIntelliSense(Workbook, _function, _argumentIndex, _selectedOverload, font);
			LayoutText(true);
			// The window is the text plus both margins: text of 300×40 gives 310×46.
			Size = new Size(_textSize.Width + 10, _textSize.Height + 6);
		}
		Rectangle workingArea = Screen.GetWorkingArea(this);
		// Pulls the window left or up so its right and bottom edges stay inside the working area.
		// A right edge of 2000, width 310 and area right 1920 give x 1610; the window is never
		// moved right or down.
		Point location = new Point(Math.Min(workingArea.Right, Right) - Width, Math.Min(workingArea.Bottom, Bottom) - Height);
		SetPosition(location);
		base.ShowWindowCore(activate, owner);
		AccessibleDescription = _intelliSense.Text.Text;
	}

	protected override void OnPaint(PaintEventArgs e)
	{
		SpreadWindowGraphics spreadWindowGraphics = new SpreadWindowGraphics(e.Graphics);
		spreadWindowGraphics.DrawText(Workbook, _layout);
		spreadWindowGraphics.Dispose();
	}

	/// <summary>
	/// A click on an item is consumed and turns dragging off; anywhere else, dragging is turned on
	/// and the event goes to the base.
	/// </summary>
	protected override void OnMouseDown(MouseEventArgs e)
	{
		int item = HitTestItem(e.X, e.Y, out var start, out var end);
		if (item > -1)
		{
			Draggable = false;
			OnItemSelected(item);
		}
		else
		{
			Draggable = true;
			base.OnMouseDown(e);
		}
	}

	private int HitTestItem(int x, int y, out int start, out int end)
	{
		if (GetTextArea().Contains(x, y))
		{
			RichTextLayout.HitTestInfo hitTestInfo;
			using (Graphics graphics = CreateGraphics())
			{
				SpreadWindowGraphics spreadWindowGraphics = new SpreadWindowGraphics(graphics);
				hitTestInfo = _layout.HitTest(spreadWindowGraphics, x, y);
				spreadWindowGraphics.Dispose();
			}
			if (hitTestInfo.HitTest)
			{
				int line = ((LanguagePackage.GetOverloads(_function) == 1) ? 0 : hitTestInfo.LineIndex);
				return _intelliSense.HitTest(line, hitTestInfo.Index, out start, out end);
			}
		}
		end = -1;
		start = -1;
		return -2;
	}

	protected override void OnMouseMove(MouseEventArgs e)
	{
		int item = HitTestItem(e.X, e.Y, out var start, out var end);
		if (item > -1)
		{
			// Reformats only when a different item is entered; the old span is restored first, so
			// only one span is underlined at a time.
			if (_highlightStart != start)
			{
				if (_highlightStart != -1)
				{
					RestoreHighlightedText();
				}
				_highlightItem = item;
				_highlightStart = start;
				// end is inclusive: start 10 and end 14 give length 5.
				_highlightLength = end - start + 1;
				Font font = Font.ToSCFont(Color.FromArgb(-16776961));
				if (item == _intelliSense.SelectedIndex)
				{
					font.Bold = true;
				}
				font.Underline = UnderlineStyle.Single;
				_layout.Text.Format(start, _highlightLength, font);
				LayoutText(false);
				Invalidate();
			}
			// A hand cursor over items and a move cursor elsewhere match the click and drag
			// behaviour in OnMouseDown.
			Cursor = Cursors.Hand;
		}
		else
		{
			ClearHighlight();
			Cursor = Cursors.SizeAll;
		}
		base.OnMouseMove(e);
	}

	private void ClearHighlight()
	{
		if (_highlightStart != -1)
		{
			RestoreHighlightedText();
			LayoutText(false);
			Invalidate();
		}
	}

	protected override void OnMouseLeave(EventArgs e)
	{
		ClearHighlight();
		base.OnMouseLeave(e);
	}

	/// <summary>
	/// Puts back the normal colour and removes the underline, keeping bold for the selected item,
	/// then marks nothing as highlighted; callers re-lay and repaint.
	/// </summary>
	private void RestoreHighlightedText()
	{
		Font font = Font.ToSCFont(Color.FromArgb(ForeColor.ToArgb()));
		if (_highlightItem == _intelliSense.SelectedIndex)
		{
			font.Bold = true;
		}
		font.Underline = UnderlineStyle.None;
		_layout.Text.Format(_highlightStart, _highlightLength, font);
		_highlightStart = -1;
	}
}

/*
 * Shows a floating tool window, anchored to a FormulaTextBox, with the help text for one overload
 * of a calc function and the current argument. SetFunction records the function, overload and
 * argument and drops the cached text. ShowInternal rebuilds the text, lays it out to measure it,
 * resizes the window and keeps it on screen. Mouse moves hit-test the laid-out text and restyle
 * the item under the cursor; clicks on an item raise ItemClicked with its index, while clicks
 * elsewhere let the window be dragged.
 */
using System;
using System.Drawing.Drawing2D;
using GrapeCity.Spreadsheet;
using GrapeCity.Drawing;
using GrapeCity.CalcEngine;
using System.Linq;
using FarPoint.Win.Spread;
using GrapeCity.Spreadsheet.UI;
using GrapeCity.Spreadsheet.Win;
using WindowsGraphics = GrapeCity.Native.WindowsGraphics;
using LP = GrapeCity.Spreadsheet.Localization.LanguagePackage;

internal sealed class IntelliSenseWindow : AnchoredFloatingForm
{
    /// <summary>
    /// cellWidth is the layout width used when measuring. The border constants are the left and top
    /// insets, and the window adds each one twice to the measured size.
    /// </summary>
    const int cellWidth = 1240;
    const int cellBorderWidth = 5;
    const int cellBorderHeight = 3;
    const GrapeCity.Native.TextFormatFlags textFormatFlags = 0;

    GrapeCity.CalcEngine.Function _function;
    int _overloadPosition;
    int _argument;
    FunctionIntelliSense _intelliSense;
    RichTextLayout _result;
    /// <summary>
    /// Start and length of the highlighted text run; -1 means nothing is highlighted.
    /// </summary>
    int _rangeIndex;
    int _rangeLength;
    SizeInt _size;

    EventHandler<IntelliSenseItemEventArgs> _itemClicked;
    public IntelliSenseWindow(FormulaTextBox owner)
        : base(owner, true)
    {
        this.DoubleBuffered = true;
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
        this.BackColor = System.Drawing.Color.White;

        AccessibleName = owner.Spread.Name + "_IntellisenseWindow";
    }

    internal event EventHandler<IntelliSenseItemEventArgs> ItemClicked
    {
        add { _itemClicked += value; }
        remove { _itemClicked -= value; }
    }

    void OnItemClicked(int index)
    {
        if (_itemClicked != null)
            _itemClicked(this, new IntelliSenseItemEventArgs(index));
    }

    /// <summary>
    /// Only a real change resets the cache, so the text is rebuilt on the next show and any
    /// highlight is forgotten.
    /// </summary>
    public void SetFunction(GrapeCity.CalcEngine.Function function, int overloadPosition, int argument)
    {
        if (_function != function || _overloadPosition != overloadPosition || _argument != argument)
        {
            _function = function;
            _overloadPosition = overloadPosition;
            _argument = argument;
            _intelliSense = null;
            _rangeIndex = -1;
            Invalidate();
        }
    }

    internal bool HasFunction()
    {
        return _function != null && _overloadPosition >= 0;
    }

    /// <summary>
    /// Hides the base member and returns the overload position; Workbook goes through
    /// base.AnchorControl to reach the owning FormulaTextBox.
    /// </summary>
    internal new int AnchorControl => _overloadPosition;

    GrapeCity.Spreadsheet.Workbook Workbook => ((FormulaTextBox)base.AnchorControl).Spread.Workbook;

    Rect ClientRect
    {
        get
        {
            var size = Size;
            return new Rect(cellBorderWidth, cellBorderHeight, size.Width - cellBorderWidth, size.Height - cellBorderHeight);
        }
    }

    /// <summary>
    /// With measureText true, the text is laid out at cellWidth with unbounded height so that _size
    /// gets its natural size. With false, the current ClientRect is used after a restyle. The
    /// result replaces _result, which OnPaint and HitTest read.
    /// </summary>
    void FormatResult(bool measureText)
    {
        var formatResult = GrapeCity.Spreadsheet.FormatResult.Create(_intelliSense.Text);
        var paintingData = WindowsGraphics.TextPaintingData.Empty;
        var layoutPosition = measureText ? new Rect(cellBorderWidth, cellBorderHeight, cellWidth, int.MaxValue) : ClientRect;
        using (var g = CreateGraphics())
        {
            var wg = new SpreadWindowGraphics(g, 0);
            _result = wg.LayoutRichText(Workbook, _intelliSense.Text, layoutPosition, ref paintingData, textFormatFlags, true);
            _size = _result.Size;
            wg.Dispose();
        }
    }

    /// <summary>
    /// The text is built only after SetFunction has cleared it. The window size is the text size
    /// plus both borders on each axis; for example, 300 x 40 text gives 310 x 46. The location then
    /// pulls the window back inside the working area: a right edge of 2000 with a working-area
    /// right of 1920 and width 310 gives X = 1610, and a window already inside keeps its position.
    /// </summary>
    protected override void ShowInternal(bool activate, System.Windows.Forms.Form owner)
    {
        if (_intelliSense == null)
        {
            var font = Font.ToSCFont(GrapeCity.Spreadsheet.Color.FromArgb(ForeColor.ToArgb()));
            _intelliSense = IntelliSenseItems.GetFunctionIntelliSense(Workbook, _function, _overloadPosition, _argument, font, true, "...");
            FormatResult(true);
            Size = new System.Drawing.Size(_size.Width + cellBorderWidth * 2, _size.Height + cellBorderHeight * 2);
        }
        var screen = System.Windows.Forms.Screen.GetWorkingArea(this);
        var p = new System.Drawing.Point(Math.Min(screen.Right, Right) - Width, Math.Min(screen.Bottom, Bottom) - Height);
        SetLocation(p);
        base.ShowInternal(activate, owner);
        AccessibleDescription = _intelliSense.Text.Text;
    }

    protected override void OnPaint(System.Windows.Forms.PaintEventArgs pe)
    {
        var wg = new SpreadWindowGraphics(pe.Graphics, 0);
        wg.DrawText(Workbook, _result);
        wg.Dispose();
    }

    /// <summary>
    /// IsDraggable is set before base handling: a hit on an item only raises ItemClicked, and any
    /// other point lets the base class start a drag.
    /// </summary>
    protected override void OnMouseDown(System.Windows.Forms.MouseEventArgs e)
    {
        int index, start, length;
        index = HitTest(e.X, e.Y, out start, out length);
        if (index > -1)
        {
            IsDraggable = false;
            OnItemClicked(index);
        }
        else
        {
            IsDraggable = true;
            base.OnMouseDown(e);
        }
    }

    /// <summary>
    /// Returns the item index under the point, or -2 with start and length at -1 when the point is
    /// outside ClientRect or on no text. For a function with exactly one overload, the line index
    /// is forced to 0 before the IntelliSense data is asked.
    /// </summary>
    private int HitTest(int x, int y, out int start, out int length)
    {
        if (ClientRect.Contains(x, y))
        {
            var hitResult = RichTextLayout.HitTestInfo.Empty;
            using (var g = CreateGraphics())
            {
                var wg = new SpreadWindowGraphics(g, 0);
                hitResult = _result.HitTest(wg, x, y);
                wg.Dispose();
            }
            if (hitResult.HitTest)
            {
                var lineIndex = LP.GetOverloads(_function) == 1 ? 0 : hitResult.LineIndex;
                return _intelliSense.HitTest(lineIndex, hitResult.Index, out start, out length);
            }
        }
        start = length = -1;

        return -2;
    }

    /// <summary>
    /// Item index of the highlighted run, so RestoreFont knows whether to keep it bold.
    /// </summary>
    int _rangeCol;

    /// <summary>
    /// Restyles only when the run under the cursor changes. The previous run gets its font back,
    /// and the new one turns blue and underlined, or bold as well if it is the selected item. The
    /// text is then laid out again and repainted.
    /// </summary>
    protected override void OnMouseMove(System.Windows.Forms.MouseEventArgs e)
    {
        int index, start, length;
        index = HitTest(e.X, e.Y, out start, out length);
        if (index > -1)
        {
            if (_rangeIndex != start)
            {
                if (_rangeIndex != -1)
                {
                    RestoreFont();
                }
                _rangeCol = index;
                _rangeIndex = start;
                // length is used as an inclusive end position: start 10 and length 14 give a run
                // of 5 characters.
                _rangeLength = length - start + 1;
                var font = Font.ToSCFont(GrapeCity.Spreadsheet.Color.FromArgb(unchecked((int)0xFF0000FF)));
                if (index == _intelliSense.SelectedIndex)
                    font.Bold = true;
                font.Underline = GrapeCity.Spreadsheet.UnderlineStyle.Single;
                _result.Text.Format(start, _rangeLength, font);
                FormatResult(false);
                Invalidate();
            }
            Cursor = System.Windows.Forms.Cursors.Hand;
        }
        else
        {
            // Off any item, the highlight is dropped and the move cursor is shown.
            ResetRange();
            Cursor = System.Windows.Forms.Cursors.SizeAll;
        }
        base.OnMouseMove(e);
    }

    void ResetRange()
    {
        if (_rangeIndex != -1)
        {
            RestoreFont();
            FormatResult(false);
            Invalidate();
        }
    }

    protected override void OnMouseLeave(EventArgs e)
    {
        ResetRange();
        base.OnMouseLeave(e);
    }

    /// <summary>
    /// Reapplies the normal colour with no underline to the highlighted run, keeping bold for the
    /// selected item, and marks no run as highlighted. Callers lay the text out again afterwards.
    /// </summary>
    void RestoreFont()
    {
        var font = Font.ToSCFont(GrapeCity.Spreadsheet.Color.FromArgb(ForeColor.ToArgb()));
        if (_rangeCol == _intelliSense.SelectedIndex)
            font.Bold = true;
        font.Underline = GrapeCity.Spreadsheet.UnderlineStyle.None;
        _result.Text.Format(_rangeIndex, _rangeLength, font);
        _rangeIndex = -1;
    }
}

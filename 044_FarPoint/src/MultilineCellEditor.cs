/*
 * Provides a multiline in-place text editor for spreadsheet cells, where Alt+Enter inserts a line
 * break instead of committing the edit. Initialize binds the editor to a worksheet, registers a
 * process-wide message filter and loads the text with bare line feeds expanded to CR LF. Detach
 * clears the worksheet and removes that filter, so the two calls should be paired. The formula
 * check reads the current text and, for a leading plus or minus, parses it against the active
 * cell.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using FarPoint.Win;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.UI;
using SSWorksheet = GrapeCity.Spreadsheet.Worksheet;

internal sealed class MultilineCellEditor : InputTextBox, IFormulaEditor, IEditorSupport
{
    /// <summary>
    /// Swallows, before any control sees it, message 260 whose lParam has bit 29 set (536870912 is
    /// 2^29) and whose wParam is 13, Enter's key code.
    /// </summary>
    private class AltEnterMessageFilter : IMessageFilter
    {
        /// <summary>
        /// One shared instance, so that Detach removes the same object that Initialize added.
        /// </summary>
        public static AltEnterMessageFilter Instance;

        static AltEnterMessageFilter()
        {
            Instance = new AltEnterMessageFilter();
        }

        public bool PreFilterMessage(ref Message msg)
        {
            if (((uint)msg.Msg == 260) && ((msg.LParam.ToInt64() & 536870912) != 0) && (msg.WParam == (IntPtr)13))
            {
                return true;
            }
            return false;
        }
    }

    internal float ScaleFactor;
    private SSWorksheet _worksheet;

    public MultilineCellEditor(float scaleFactor)
    {
        this.RightToLeft = RightToLeft.No;
        this.BorderStyle = BorderStyle.None;
        this.Multiline = true;
        this.ScaleFactor = scaleFactor;
    }

    public override Color BackColor
    {
        get => base.BackColor;
        set
        {
            // Transparent becomes the window color, and any partial alpha is made opaque: for
            // example ARGB(128, 255, 0, 0) is stored as (255, 255, 0, 0).
            if (value.IsKnownColor && value.ToKnownColor() == KnownColor.Transparent)
            {
                base.BackColor = SystemColors.Window;
            }
            else if (value.A != 255)
            {
                base.BackColor = Color.FromArgb(255, value);
            }
            else
            {
                base.BackColor = value;
            }
        }
    }

    protected override bool ProcessKeyMessage(ref Message msg)
    {
        // Alt+Enter replaces the selection with a newline, keeps the caret visible and marks the
        // text as changed. It returns true so the key is not passed on.
        if ((msg.WParam == (IntPtr)13) && (ModifierKeys == Keys.Alt))
        {
            SelectedText = Environment.NewLine;
            ScrollToCaret();
            Modified = true;
            return true;
        }
        return base.ProcessKeyMessage(ref msg);
    }

    protected override bool ProcessKeyEventArgs(ref Message msg)
    {
        // Character code 10 typed with only Ctrl held is reported as handled and is therefore
        // dropped.
        if ((msg.WParam == (IntPtr)10) && (ModifierKeys == Keys.Control))
        {
            return true;
        }

        return base.ProcessKeyEventArgs(ref msg);
    }

    bool IFormulaEditor.IsFormulaValue
    {
        get
        {
            string text = this.Text;
            // Text of one character, such as "=" or "-", is never a formula. Text starting with
            // "=" always is.
            if (text.Length > 1)
            {
                switch (text[0])
                {
                    case '+':
                    case '-':
                        // The active cell is taken from the sheet being edited when the adapter
                        // reports a valid index, but parsing still uses the bound worksheet.
                        // Leading plus or minus text counts as a formula only if parsing yields an
                        // expression.
                        SSWorksheet worksheet = this._worksheet;
                        if (this._worksheet is SpreadWorksheetAdapter adapter)
                        {
                            RalraNo ralraNo = adapter.ActiveView.RalraNo;
                            int index = ralraNo.GetRootWorkbook().EditingSheetViewIndex;
                            if (index > -1)
                            {
                                worksheet = ralraNo.Sheets[index].Worksheet;
                            }
                        }

                        worksheet.View.GetActiveCell(out int row, out int column);
                        return UIHelper.ParseInput(this._worksheet, this.Text, null, row, column, out _, out Expression exp, out _) && (exp != null);
                    case '=':
                        return true;
                    default:
                        break;
                }
            }

            return false;
        }
    }

    ISubEditor IEditorSupport.SubEditor => null;
    /// <summary>
    /// UserError, SubEditorClosed and SubEditorOpening ignore subscriptions, so handlers are never
    /// called. AfterFocus forwards to GotFocus.
    /// </summary>
    event SuperEdit.UserErrorEventHandler IEditorSupport.UserError
    {
        add
        {
        }
        remove
        {
        }
    }
    event EventHandler IEditorSupport.AfterFocus
    {
        add => this.GotFocus += value;
        remove => this.GotFocus -= value;
    }
    event EventHandler IEditorSupport.SubEditorClosed
    {
        add
        {
        }
        remove
        {
        }
    }
    event GeneralEditor.SubEditorCancelEventHandler IEditorSupport.SubEditorOpening
    {
        add
        {
        }
        remove
        {
        }
    }

    public void Detach()
    {
        this._worksheet = null;
        Application.RemoveMessageFilter(AltEnterMessageFilter.Instance);
    }

    bool IEditorSupport.ShouldResentMouseEvent(Point location) => false;

    internal void Initialize(SSWorksheet worksheet, string text, Color foreColor, Color backColor, HorizontalAlignment alignment, Font font, EditorState state)
    {
        this._worksheet = worksheet;
        Application.AddMessageFilter(AltEnterMessageFilter.Instance);
        // Inserts CR before each LF not already preceded by one. For example, "a\nb" finds LF at
        // 1, becomes "a\r\nb" with index 2, and the next search from 3 finds nothing. Note that
        // length keeps the original count.
        if (Environment.NewLine == "\r\n")
        {
            int length = text.Length;
            if (length != 0)
            {
                int index = text.IndexOf('\n');
                if (index >= 0)
                {
                    do
                    {
                        if ((index == 0) || (text[index - 1] != '\r'))
                        {
                            text = text.Insert(index, "\r");
                            index++;
                        }

                        if (index == length)
                        {
                            break;
                        }

                        index = text.IndexOf('\n', index + 1);
                    }
                    while (index > 0);
                }
            }
        }

        this.Text = text;
        this.ForeColor = foreColor;
        // This goes through the BackColor override, so transparent or translucent colors are
        // adjusted.
        this.BackColor = backColor;
        this.TextAlign = alignment;
        this.Font = font;
    }

    /// <summary>
    /// Only the Text field of the passed value is set.
    /// </summary>
    public void SetValueText(ref CellValue value, string text) => value.Text = text;

    int IEditorSupport.SelectionStart
    {
        get => this.SelectionStart;
        set => this.SelectionStart = value;
    }
}

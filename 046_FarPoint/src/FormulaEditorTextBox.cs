/*
 * A multiline text box edits a cell's text or formula and routes keys according to an edit-mode
 * flag. BeginEdit loads the text, colors, font and alignment, registers a shared message filter
 * and picks the starting mode from how editing began; Release clears the worksheet and removes
 * that filter, so each BeginEdit should be followed by one Release. While the flag is off, the
 * arrow keys are left to the surrounding dialog handling; while it is on, they move the caret, and
 * F2 toggles the flag. IsFormulaValue decides from the leading character, and a parse for '+' or
 * '-', whether the text counts as a formula.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Security;
using System.Security.Permissions;
using System.Windows.Forms;

using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Spread.CellType;
using Excel = FarPoint.Excel;
using FarPoint.Win;
using HorizontalAlignment = System.Windows.Forms.HorizontalAlignment;

/// <summary>
/// Editor class used in formula editor.
/// </summary>
internal sealed class FormulaEditorTextBox : InputTextBox, IFormulaEditor, IEditorSupport
{
    /// <summary>
    /// Parse mode passed to ParseInput when IsFormulaValue checks text that starts with '+' or '-'.
    /// </summary>
    private const GrapeCity.Spreadsheet.UI.ParseInputMode FormulaParseMode = (GrapeCity.Spreadsheet.UI.ParseInputMode)1;

    internal float ScaleFactor;

    private GrapeCity.Spreadsheet.Worksheet _worksheet;
    /// <summary>
    /// True while the arrow keys act on the caret inside the text; BeginEdit sets it and F2 toggles
    /// it.
    /// </summary>
    private bool _editMode;

	/// <summary>
	/// formula edit box constructor
	/// </summary>
	public FormulaEditorTextBox(float fontSize)
    {
        RightToLeft = RightToLeft.No;
		BorderStyle = BorderStyle.None;
        Multiline = true;
        // The font size is stored unchanged; nothing in this class reads ScaleFactor.
        ScaleFactor = fontSize;
    }

    /// <summary>
    /// Determines whether the specified key is an input key.
    /// </summary>
    /// <param name="keyData">the keycode</param>
    protected override bool IsInputKey(Keys keyData)

    {
        // Outside edit mode the arrow keys are reported as non-input keys, so they go to
        // dialog-key processing instead of moving the caret.
        if (!_editMode)
        {
            // Masking with 0xffff keeps only the key code, so Shift+Left is treated the same as
            // Left.
            Keys key = (Keys)((int)keyData & 0xffff);
            switch (key)
            {
                case Keys.Up:
                case Keys.Down:
                case Keys.Left:
                case Keys.Right:
                    return false;

            }
        }

        return IsInputKeyBase(keyData);
    }

    /// <summary>
    /// Process a dialog key
    /// </summary>
    /// <param name="keyData">The keycode to process</param>
    /// <returns>Returns true if the key was processed</returns>
    protected override bool ProcessDialogKey(Keys keyData)

    {
        // F2 flips between caret editing and arrow-key navigation, then falls through to normal
        // dialog-key handling.
        if (keyData == Keys.F2)
        {
            _editMode = !_editMode;
        }
        return base.ProcessDialogKey(keyData);
    }

    /// <summary>
    /// Processes a keyboard message.
    /// </summary>
    /// <param name="msg">Message</param>
    /// <param name="keyData">The keycode</param>
    /// <returns>True if the message was processed.</returns>
    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)

    {
        if (_editMode)
        {
            // In edit mode, Up jumps to the start of the text and Down to the end, and returning
            // true keeps the base handling from also acting on the key.
            Keys key = (Keys)((int)keyData & 0xFFFF);
            switch (key)
            {
                case Keys.Up:
                    this.Select(0, 0);
                    return true;
                case Keys.Down:
                    this.Select(this.TextLength, 0);
                    return true;
            }
        }
        return base.ProcessCmdKey(ref msg, keyData);
    }



    /// <summary>
    /// Gets or sets the background color.
    /// </summary>
    public override Color BackColor
    {
        get
        {
            return base.BackColor;
        }
        set
        {
            // A text box cannot show a transparent or partly transparent background, so
            // Transparent becomes the window color and any other color is made opaque.
            if (value.IsKnownColor && value.ToKnownColor() == KnownColor.Transparent)
            {
                base.BackColor = SystemColors.Window;
            }
            else if (value.A != 255)
            {
                // For example, ARGB (128, 10, 20, 30) becomes (255, 10, 20, 30), keeping the RGB
                // part.
                base.BackColor = Color.FromArgb(255, value);
            }
            else
            {
                base.BackColor = value;
            }
        }
    }

    /// <summary>
    /// Processes the key message.
    /// </summary>
    /// <param name="m">The message to process.</param>
    protected override bool ProcessKeyMessage(ref Message m)

    {
        // Ctrl+Enter inserts a line break at the caret, scrolls it into view and marks the text as
        // changed, instead of letting Enter commit the edit.
        if ((int)m.WParam == 13 && ModifierKeys == Keys.Control)
        {
            SelectedText = Environment.NewLine;
            ScrollToCaret();
            Modified = true;
            return true;
        }
        else
        {
            return base.ProcessKeyMessage(ref m);
        }
    }

    /// <summary>
    /// Processes the key event args.
    /// </summary>
    /// <param name="m">A <see cref="T:System.Windows.Forms.Message" />, passed by reference, that represents the message to process.</param>
    protected override bool ProcessKeyEventArgs(ref Message m)
    {
        // A line-feed character (code 10) arriving with only Alt held is consumed, so it adds
        // nothing to the text.
        if ((int)m.WParam == 10 && ModifierKeys == Keys.Alt)
        {
            return true;
        }
        else
        {
            return base.ProcessKeyEventArgs(ref m);
        }
    }

	#region IFormulaEditor member
	bool IFormulaEditor.IsFormulaValue
	{
		get
		{
            string text = Text;
            // One character alone, such as "=" or "-", never counts as a formula.
            if (text.Length > 1)
            {
                char c = text[0];
                switch (c)
                {
                    // Text beginning with '+' or '-' counts as a formula only if it parses into an
                    // expression; for example "-5" may parse to a plain value with a null
                    // expression and return false.
                    case '+':
                    case '-':
                        {
                            GrapeCity.Spreadsheet.Worksheet worksheet = _worksheet;
                            SpreadWorksheet2 spreadWorksheet = worksheet as SpreadWorksheet2;
                            if (spreadWorksheet != null)
                            {
                                // When a sheet view is being edited in the root workbook, the
                                // active cell is read from that sheet instead of this editor's
                                // worksheet.
                                RalraNo ralraNo = spreadWorksheet.SheetView.RalraNo;
                                int editingSheetViewIndex = ralraNo.GetRootWorkbook().EditingSheetViewIndex;
                                if (editingSheetViewIndex > -1)
                                {
                                    worksheet = ralraNo.Sheets[editingSheetViewIndex].Worksheet;
                                }
                            }
                            int row;
                            int col;
                            worksheet.View.GetActiveCell(out row, out col);
                            GrapeCity.CalcEngine.IPrimitiveValue value;
                            GrapeCity.CalcEngine.Expression expression;
                            int length;
                            return GrapeCity.Spreadsheet.UI.UIHelper.ParseInput(_worksheet, Text, null, row, col, out value, out expression, out length, FormulaParseMode) && expression != null;
                        }
                    // Any text of two or more characters starting with '=' is accepted without
                    // parsing.
                    case '=':
                        return true;
                }
            }
            return false;
        }
	}
	#endregion

	#region IEditorSupport member
	/// <summary>
	/// No sub-editor is offered, and the UserError, SubEditorClosed and SubEditorOpening handlers
	/// are discarded because their accessors do nothing.
	/// </summary>
	ISubEditor IEditorSupport.SubEditor
    {
        get { return null; }
    }
	event FarPoint.Win.SuperEdit.UserErrorEventHandler IEditorSupport.UserError
	{
		add	{}
		remove {}
	}
    /// <summary>
    /// AfterFocus subscribers are attached directly to the control's GotFocus event.
    /// </summary>
    event EventHandler IEditorSupport.AfterFocus
    {
		add{GotFocus += value;}
		remove{GotFocus -= value;}
    }
	event EventHandler IEditorSupport.SubEditorClosed
	{
		add{}
		remove{}
	}
	event FarPoint.Win.Spread.CellType.GeneralEditor.SubEditorCancelEventHandler IEditorSupport.SubEditorOpening
	{
		add{}
		remove{}
	}
	#endregion

    /// <summary>
    /// Releases the worksheet and removes the message filter.
    /// </summary>
    public void Release()
    {
        // Must pair with BeginEdit so the shared filter does not keep swallowing Alt+Enter after
        // editing ends.
        _worksheet = null;
        Application.RemoveMessageFilter(EnterKeyFilter.Instance);
    }

    /// <summary>
    /// Always false, so mouse events are never re-sent to this editor.
    /// </summary>
    bool IEditorSupport.ShouldResentMouseEvent(Point ptMouseAbsoluteLocation)
    {
        return false;
    }

    internal void BeginEdit(GrapeCity.Spreadsheet.Worksheet worksheet, string text, Color foreColor, Color backColor, HorizontalAlignment alignment, Font font, EditorState2 options)
    {
        _worksheet = worksheet;
        // Registers the filter that discards Alt+Enter key-down messages for the whole application
        // during the edit.
        Application.AddMessageFilter(EnterKeyFilter.Instance);

        // Bare '\n' line breaks are turned into "\r\n" so that the multiline box shows them as
        // line breaks; for "a\nb", '\r' is inserted at index 1, giving "a\r\nb".
        if (Environment.NewLine == "\r\n")
        {
            int length = text.Length;
            if (length != 0)
            {
                int num = text.IndexOf('\n');
                if (num >= 0)
                {
                    do
                    {
                        // Inserting '\r' shifts the '\n' one place right, so num is advanced to
                        // keep pointing at it.
                        if (num == 0 || text[num - 1] != '\r')
                        {
                            text = text.Insert(num, "\r");
                            num++;
                        }
                        // Stops when the '\n' is the last character, since nothing follows it to
                        // search.
                        if (num == text.Length - 1)
                        {
                            break;
                        }
                        num = text.IndexOf('\n', num + 1);
                    }
                    while (num > 0);
                }
            }
        }
        Text = text;
        ForeColor = foreColor;
        BackColor = backColor;
        TextAlign = alignment;
        Font = font;

        // With no triggering event the editor starts in caret-edit mode; a mouse start uses edit
        // mode only when there is text, and any other event, such as a typed key, starts in
        // navigation mode.
        if (options.EventArguments == null)
        {
            _editMode = true;
        }
        else if (options.EventArguments is MouseEventArgs)
        {
            _editMode = TextLength > 0;
        }
        else
        {
            _editMode = false;
        }
    }

    /// <summary>
    /// Copies b into the Text of the referenced cell value.
    /// </summary>
    public void WriteValue(ref GrapeCity.CalcEngine.CellValue a, string b)
    {
        a.Text = b;
    }

    /// <summary>
    /// Exposes the text box's caret position through the interface unchanged.
    /// </summary>
    int IEditorSupport.SelectionStart
	{
		get
		{
			return SelectionStart;
		}
		set
		{
			SelectionStart = value;
		}
	}

    /// <summary>
    /// The message filter...
    /// </summary>
    private class EnterKeyFilter : IMessageFilter
    {
        /// <summary>
        /// One shared instance, so BeginEdit and Release add and remove the same filter object.
        /// </summary>
        public static EnterKeyFilter Instance;

        static EnterKeyFilter()
        {
            Instance = new EnterKeyFilter();
        }

        /// <summary>
        /// Filters out a message before it is dispatched.
        /// </summary>
        /// <param name="m">The message to be dispatched. You cannot modify this message.</param>
        /// <returns>
        /// true to filter the message and stop it from being dispatched; false to allow the message to continue to the next filter or control.
        /// </returns>
        public bool PreFilterMessage(ref Message m)
        {
            // Only system key-down messages (WM_SYSKEYDOWN) are examined; every other message
            // passes through.
            if (m.Msg == 0x104)
            {
                // Bit 29 of LParam is the context flag that is set when Alt is held, so Alt+Enter
                // is dropped before any control receives it.
                bool flag = ((int)m.LParam & 0x20000000) != 0;
                if (flag && (int)m.WParam == 13)
                {
                    return true;
                }
            }
            return false;
        }
    }
}

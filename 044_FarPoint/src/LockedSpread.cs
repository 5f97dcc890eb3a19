using System;
using System.Windows.Forms;
using FarPoint.Win.Spread;

#pragma warning disable
/// <summary>
/// Read-only spreadsheet view: mouse-button events, keyboard and focus are swallowed so the hosted
/// sheet can only be looked at. OnMouseDown passes through only when allowSelection was given,
/// mouse wheel only while IsDirty is true.
/// </summary>
internal class LockedSpread : RalraNo
{
    private bool isDirty;
    private bool allowSelection;
    private bool workbook;
    private bool isInitialized2;

    internal bool IsDirty
    {
        get { return this.isDirty; }
        set { this.isDirty = value; }
    }

    /// <summary>
    /// Allows keyboard inputs.
    /// </summary>
    internal bool Workbook
    {
        get { return this.workbook; }
        set { this.workbook = value; }
    }

    /// <summary>
    /// Allows processing character inputs.
    /// </summary>
    internal bool IsInitialized2
    {
        get { return this.isInitialized2; }
        set { this.isInitialized2 = value; }
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="LockedSpread"/> class.
    /// </summary>
    /// <param name="source">This instance is constructed from.</param>
    /// <param name="allowSelection">true if allows selection</param>
    public LockedSpread(RalraNo source = null, bool allowSelection = false) : base(source == null ? LegacyBehaviors.None : source.LegacyBehaviors)
    {
        // IsDirty starts true, so mouse wheel scrolling works until a caller clears it.
        this.IsDirty = true;
        // Workbook starts false, so dialog and command keys are swallowed until a caller sets it.
        this.Workbook = false;

        // Exactly one sheet is kept; the ActiveSheet settings below assume it is that sheet.
        this.Sheets.Count = 1;
        GrapeCity.Spreadsheet.Workbook workbook1 = (GrapeCity.Spreadsheet.Workbook)this.AsWorkbook();
        // Without a source the default compatibility features and theme of a new workbook stay in
        // effect.
        if (source != null)
        {
            GrapeCity.Spreadsheet.Workbook workbook2 = (GrapeCity.Spreadsheet.Workbook)source.AsWorkbook();
            workbook1.CompatibleFeatures.CopyFrom(workbook2.CompatibleFeatures);
            // The theme is applied after the compatible features are copied, so the copy sees the
            // same features as the source.
            this.AsWorkbook().ApplyTheme(source.AsWorkbook().Theme);
        }
        this.AutoClipboard = false;
        this.MoveActiveOnFocus = false;
        this.RetainSelectionBlock = false;
        this.SelectionBlockOptions = SelectionBlockOptions.None;
        this.AllowDragDrop = false;
        this.AllowDragFill = false;
        this.TabStripPolicy = TabStripPolicy.Never;
        this.VerticalScrollBarPolicy = ScrollBarPolicy.Never;
        this.HorizontalScrollBarPolicy = ScrollBarPolicy.Never;

        this.ActiveSheet.ColumnHeader.Visible = false;
        this.ActiveSheet.RowHeader.Visible = false;
        this.ActiveSheet.ColumnFooter.Visible = false;
        this.ActiveSheet.VerticalGridLine.Width = 0;
        this.ActiveSheet.HorizontalGridLine.Width = 0;
        this.ActiveSheet.SelectionStyle = SelectionStyles.None;
        // With TabStop off, Tab navigation skips this control.
        this.TabStop = false;
        this.BorderStyle = System.Windows.Forms.BorderStyle.None;
        this.allowSelection = allowSelection;
    }

    /// <summary>
    /// Every cursor assignment is forced to the arrow, so hover over cells or edges never shows a
    /// resize or edit cursor.
    /// </summary>
    public override Cursor Cursor
    {
        get
        {
            return base.Cursor;
        }
        set
        {
            base.Cursor = Cursors.Arrow;
        }
    }

    protected override void OnMouseDown(MouseEventArgs e)
    {
        if (this.allowSelection)
            base.OnMouseDown(e);
    }

    /// <summary>
    /// Raises the <see cref="E:System.Windows.Forms.Control.MouseWheel"></see> event.
    /// </summary>
    /// <param name="e">A <see cref="T:System.Windows.Forms.MouseEventArgs"></see> that contains the event data.</param>
    protected override void OnMouseWheel(MouseEventArgs e)
    {
        if (this.IsDirty)
            base.OnMouseWheel(e);
    }

    protected override void OnMouseClick(MouseEventArgs e)
    {
        //nothing
    }

    protected override void OnMouseCaptureChanged(EventArgs e)
    {
        //nothing
    }

    /// <summary>
    /// Raises the <see cref="E:System.Windows.Forms.Control.MouseDoubleClick"></see> event.
    /// </summary>
    /// <param name="e">A <see cref="T:System.Windows.Forms.MouseEventArgs"></see> that contains the event data.</param>
    protected override void OnMouseDoubleClick(MouseEventArgs e)
    {
        //nothing
    }

    /// <summary>
    /// Raises the <see cref="E:System.Windows.Forms.Control.MouseUp"></see> event.
    /// </summary>
    /// <param name="e">A <see cref="T:System.Windows.Forms.MouseEventArgs"></see> that contains the event data.</param>
    protected override void OnMouseUp(MouseEventArgs e)
    {
        //nothing
    }

    /// <summary>
    /// Processes a dialog key.
    /// </summary>
    /// <param name="keyData">One of the <see cref="T:System.Windows.Forms.Keys"></see> values that represents the key to process.</param>
    /// <returns>true if the key was processed by the control; otherwise, false.</returns>
    protected override bool ProcessDialogKey(Keys keyData)
    {
        // Returning true marks the key as handled, so neither this control nor its parent form
        // sees it.
        if (!this.Workbook)
            return true;
        return base.ProcessDialogKey(keyData);
    }

    protected override void OnDialogKey(DialogKeyEventArgs e)
    {
        if (!this.Workbook)
        {
            e.Handled = true;
            return;
        }
        base.OnDialogKey(e);
    }

    protected override void OnKeyDown(KeyEventArgs e)
    {
        e.Handled = true;
    }

    protected override void OnKeyPress(KeyPressEventArgs e)
    {
        e.Handled = true;
    }

    protected override void OnKeyUp(KeyEventArgs e)
    {
        e.Handled = true;
    }

    /// <summary>
    /// Processes a command key.
    /// </summary>
    /// <param name="msg">A System.Windows.Forms.Message, passed by reference, that represents the Win32 message to process.</param>
    /// <param name="keyData">One of the <see cref="T:System.Windows.Forms.Keys"></see> values that represents the key to process.</param>
    /// <returns>true if the character was processed by the control; otherwise, false.</returns>
    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
        // A zero result with true stops the message here while Workbook is false.
        if (!this.Workbook)
        {
            msg.Result = IntPtr.Zero;
            return true;
        }
        return base.ProcessCmdKey(ref msg, keyData);
    }

    protected override bool ProcessDialogChar(char charCode)
    {
        // Character input is gated separately from keys, by IsInitialized2.
        if (!this.IsInitialized2)
            return true;
        return base.ProcessDialogChar(charCode);
    }

    /// <summary>
    /// Every key message is swallowed without regard to the flags, so the base control never sees
    /// them.
    /// </summary>
    protected override bool ProcessKeyEventArgs(ref Message m)
    {
        m.Result = IntPtr.Zero;
        return true;
    }

    protected override bool ProcessKeyMessage(ref Message m)
    {
        m.Result = IntPtr.Zero;
        return true;
    }

    protected override bool ProcessKeyPreview(ref Message m)
    {
        m.Result = IntPtr.Zero;
        return true;
    }

    protected override void OnPreviewKeyDown(PreviewKeyDownEventArgs e)
    {
        //do nothing
    }
}
#pragma warning restore

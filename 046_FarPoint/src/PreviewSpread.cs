/*
 * Builds a read-only, single-sheet spreadsheet control for previews. It takes legacy behaviours,
 * compatibility features and the theme from an optional source control, then hides headers, grid
 * lines, scroll bars and tabs and turns off selection, clipboard and drag features. Mouse down
 * reaches the base only when enabled at construction, and the wheel only while IsRendering is
 * true. Dialog keys and command keys pass only while the Workbook flag is set, and dialog
 * characters only while IsInitialized is set. All other key messages, and the remaining mouse
 * events, are swallowed, and any cursor that is assigned becomes the arrow.
 */
using FarPoint.Win.Spread;
using GrapeCity.Spreadsheet;
using System;
using System.Windows.Forms;
using Workbook = GrapeCity.Spreadsheet.Workbook;

internal class PreviewSpread : RalraNo
{
    /// <summary>
    /// Without view, the base gets no legacy behaviours, and the theme and compatibility features
    /// keep their defaults. The enable argument is stored for OnMouseDown only.
    /// </summary>
    internal PreviewSpread(RalraNo view = null, bool enable = false) : 
        base(view == null? FarPoint.Win.Spread.LegacyBehaviors.None : view.LegacyBehaviors)
    {
        //Initialize the member variables.
        this.IsRendering = true;
        // IsRendering starts true, so the wheel scrolls. Workbook starts false, so dialog keys and
        // command keys are swallowed. IsInitialized is left false, so dialog characters are
        // swallowed too.
        this.Workbook = false;
        Sheets.Count = 1;
        // Both workbooks must be GrapeCity Workbook instances for the CompatibleFeatures copy to
        // run.
        Workbook thisSpread = AsWorkbook() as Workbook;
        if (view != null)
        {
            Workbook baseSpread = view.AsWorkbook() as Workbook;
            thisSpread.CompatibleFeatures.CopyFrom(baseSpread.CompatibleFeatures);
            AsWorkbook().ApplyTheme(view.AsWorkbook().Theme);
        }
        //Change the RalraNo properties to setup the grid.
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
        this.TabStop = false;           
        this.BorderStyle = BorderStyle.None;
        this.enableMouseEvents = enable;
    }

    /// <summary>
    /// Set only by the constructor, and checked only in OnMouseDown.
    /// </summary>
    bool enableMouseEvents;
    bool enableDefaultMouseWheel;
    bool enableKeyEvents;
    bool enablePreviewKeys;

    //Property to enable/disable the default mouse wheel effect.
    internal new bool IsRendering
    {
        // The new modifier hides the base member of the same name, so these flags are reached only
        // through a PreviewSpread-typed reference. A RalraNo-typed reference gets the base member
        // instead.
        get { return this.enableDefaultMouseWheel; }
        set { this.enableDefaultMouseWheel = value; }
    }
    //Property to enable/disable the default key processing.
    internal new bool Workbook
    {
        get { return this.enablePreviewKeys; }
        set { this.enablePreviewKeys = value; }
    }
    //Property to enable/disable the dialog character processing.
    internal new bool IsInitialized
    {
        get { return this.enableKeyEvents; }
        set { this.enableKeyEvents = value; }
    }
    public override Cursor Cursor
    {
        get 
        {
            return base.Cursor;
        }
        set 
        {
            // The assigned value is discarded, so the preview always shows the arrow cursor.
            base.Cursor = Cursors.Arrow;
        }
    }
    protected override void OnMouseDown(MouseEventArgs e)
    {
        if (enableMouseEvents)
            base.OnMouseDown(e);
    }

    protected override void OnMouseWheel(MouseEventArgs e)
    {
        if (IsRendering)
            base.OnMouseWheel(e);
    }

    /// <summary>
    /// Click, capture change, double-click and mouse up never reach the base, whatever the flags
    /// say.
    /// </summary>
    protected override void OnMouseClick(MouseEventArgs e)
    {
        //Do nothing
    }
 
    protected override void OnMouseCaptureChanged(EventArgs e)
    {
        //Do nothing
    }
    protected override void OnMouseDoubleClick(MouseEventArgs e)
    {
        //Do nothing
    }
    protected override void OnMouseUp(MouseEventArgs e)
    {
        //Do nothing            
    }
    protected override bool ProcessDialogKey(Keys keyData)
    {
        if (Workbook)
            return base.ProcessDialogKey(keyData);
        else
            return true;
    }
    protected override void OnDialogKey(DialogKeyEventArgs e)
    {
        if (Workbook)
            base.OnDialogKey(e);
        else
            e.Handled = true;            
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
    /// While the Workbook flag is false, every command key is reported as handled with a zero
    /// result, so it stops here.
    /// </summary>
    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
        if (Workbook)
            return base.ProcessCmdKey(ref msg, keyData);
        else
        {
            msg.Result = IntPtr.Zero;
            return true;
        }
    }
    protected override bool ProcessDialogChar(char charCode)
    {
        if (IsInitialized)
            return base.ProcessDialogChar(charCode);  // Process any dialog characters in this message
        else
            return true;
    }
    /// <summary>
    /// These three return true unconditionally, so key messages reaching the window are treated as
    /// handled and the base never raises key events from them.
    /// </summary>
    protected override bool ProcessKeyEventArgs(ref Message msg)
    {
        msg.Result = IntPtr.Zero;
        return true;
    }

    protected override bool ProcessKeyMessage(ref Message msg)
    {
        msg.Result = IntPtr.Zero;
        return true;
    }
    protected override bool ProcessKeyPreview(ref Message msg)
    {
        msg.Result = IntPtr.Zero;
        return true;
    }
    /// <summary>
    /// Left empty, so the PreviewKeyDown event is not raised.
    /// </summary>
    protected override void OnPreviewKeyDown(PreviewKeyDownEventArgs e)
    {
    }
}

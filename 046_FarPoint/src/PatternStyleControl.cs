/*
 * Shows eighteen spreadsheet fill patterns as a grid of six columns of eighteen-pixel cells,
 * painting each cell with that pattern's GDI brush. Moving the mouse onto a different cell shows
 * that cell's localized tooltip. Clicking, or pressing Enter, makes the focused cell the
 * selection, and SelectedFill returns it. DrawItem passes the workbook given to SetWorkbook into
 * brush creation. Size is recomputed from the DPI scale factor at construction and on every
 * ScaleControl.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using GrapeCity.Spreadsheet;
using System.Drawing.Drawing2D;
using GrapeCity.Spreadsheet.Extensions.Gdi;
using System.Resources;
using System.ComponentModel;
using FarPoint.Win;
using FarPoint.Win.DPISupporting;
using FarPoint.Win.Spread;

class PatternStyleControl : GridBase {
    private System.Windows.Forms.ToolTip toolTip = null;
    private const int ColumnCount = 6;
    private const int RowCount = 3;
    private const int CellSpacing = 6;
    private const int CellSize = 18;
    private Control owner = null;
    private List<GrapeCity.Spreadsheet.Fill> fills;
    private List<string> toolTips;
    /// <summary>
    /// Index of the cell last seen under the mouse, with -1 meaning none. It lets OnMouseMove act
    /// once per cell change rather than on every move.
    /// </summary>
    private int lastHoverIndex = -1;
    private System.Drawing.Color focusFillColor = System.Drawing.Color.FromArgb(211, 240, 224);
    private System.Drawing.Color focusBorderColor = System.Drawing.Color.FromArgb(134, 191, 160);
    private System.Drawing.Color selectedColor = System.Drawing.Color.FromArgb(67, 148, 103);
    private Workbook workbook;
    private ComponentResourceManager resources = new ComponentResourceManager(typeof(FormatCells));
    public PatternStyleControl()
        : base() {
        toolTip = new ToolTip();

        // Order matters: index i here and in toolTips describe the same cell, and both lists must
        // stay the same length.
        fills = new List<Fill>() { new Fill(GrapeCity.Spreadsheet.PatternType.Solid),
            new Fill(PatternType.Gray75), new Fill(PatternType.Gray50), new Fill(PatternType.Gray25),
            new Fill(PatternType.Gray16), new Fill(PatternType.Gray8),
            new Fill(PatternType.Horizontal), new Fill(PatternType.Vertical), new Fill(PatternType.Down), new Fill(PatternType.Up),
            new Fill(PatternType.Checker), new Fill(PatternType.SemiGray75), new Fill(PatternType.LightHorizontal), 
            new Fill(PatternType.LightVertical), new Fill(PatternType.LightDown), new Fill(PatternType.LightUp), 
            new Fill(PatternType.Grid), new Fill(PatternType.CrissCross) };

        toolTips = new List<string>() {resources.GetString("PatternStyleControl.TextTip1"), resources.GetString("PatternStyleControl.TextTip2"),
            resources.GetString("PatternStyleControl.TextTip3"), resources.GetString("PatternStyleControl.TextTip4"), 
            resources.GetString("PatternStyleControl.TextTip5"), resources.GetString("PatternStyleControl.TextTip6"),
            resources.GetString("PatternStyleControl.TextTip7"), resources.GetString("PatternStyleControl.TextTip8"),
            resources.GetString("PatternStyleControl.TextTip9"), resources.GetString("PatternStyleControl.TextTip10"),
            resources.GetString("PatternStyleControl.TextTip11"), resources.GetString("PatternStyleControl.TextTip12"),
            resources.GetString("PatternStyleControl.TextTip13"), resources.GetString("PatternStyleControl.TextTip14"),
            resources.GetString("PatternStyleControl.TextTip15"), resources.GetString("PatternStyleControl.TextTip16"),
            resources.GetString("PatternStyleControl.TextTip17"), resources.GetString("PatternStyleControl.TextTip18")};

        CellWidth = CellSize;
        CellHeight = CellSize;
        Columns = ColumnCount;
        Spacing = CellSpacing;
        HoverSelect = true;
        // Goes through base because this class's own ShowGridLines property hides the inherited
        // one and stores a Control instead.
        base.ShowGridLines = false;
        this.ScaleFactor = DPIUtils.ScaleFactor;
        // Runs after ScaleFactor is assigned, so the preferred size reflects scaled cells.
        this.Size = GetPreferredSize(this.Size);
        this.BackColor = System.Drawing.SystemColors.Window;
    }

    public override int ItemCount {
        get { return this.fills.Count; }
    }

    internal void SetWorkbook(Workbook a) {
        this.workbook = a;
    }

    /// <summary>
    /// Only stores and returns the owner control; it does not touch the grid-line setting.
    /// </summary>
    public Control ShowGridLines {
        set {
            this.owner = value;
        }
        get {
            return this.owner;
        }
    }
    public GrapeCity.Spreadsheet.Fill SelectedFill() {
        // SelectedIndex must be 0 to 17; -1 makes the List indexer throw
        // ArgumentOutOfRangeException.
        return this.fills[SelectedIndex];
    }
    protected override void ScaleControl(System.Drawing.SizeF a, BoundsSpecified b) {
        base.ScaleControl(a, b);
        this.ScaleFactor = DPIUtils.ScaleFactor;
        this.Size = GetPreferredSize(this.Size);
    }
    protected override void OnMouseMove(MouseEventArgs a) {
        base.OnMouseMove(a);
        // Skips unchanged focus so the tooltip is not re-shown while the pointer stays in one
        // cell. Leaving all cells (-1) hides it.
        if (this.lastHoverIndex != FocusedIndex) {
            if (FocusedIndex != -1) {
                int y = (int)(this.ScaleFactor * CellHeight);
                toolTip.AutoPopDelay = 2000;
                toolTip.AutomaticDelay = 5000;
                Point Tipforsquare = a.Location;
                // Offsets the tip one scaled cell height below the pointer. For example, a
                // ScaleFactor of 1.5 gives 27 pixels.
                Tipforsquare.Y += y;
                toolTip.Show(toolTips[FocusedIndex], this, Tipforsquare, 8000);
            }
            else toolTip.Hide(this);
            this.lastHoverIndex = FocusedIndex;
        }
    }

    protected override void OnClick(EventArgs a) {
        base.OnClick(a);
        SelectedIndex = FocusedIndex;
        this.IsClickFocusing = true;
    }

    protected override void DrawFocus(System.Drawing.Graphics a, System.Drawing.Rectangle b) {
        int y = (int)(this.ScaleFactor * Spacing);
        Pen pen1 = new Pen(focusBorderColor);
        // The band width is half the scaled spacing, so spacing 6 at scale 1 gives a 3-pixel inset
        // band. The thin border is drawn after it so it sits on top.
        Pen pen2 = new Pen(focusFillColor, (y / 2));
        pen2.Alignment = PenAlignment.Inset;
        pen1.Alignment = PenAlignment.Inset;
        a.DrawRectangle(pen2, b);
        a.DrawRectangle(pen1, b);
        pen1.Dispose();
        pen2.Dispose();
    }
    protected override void DrawItem(System.Drawing.Graphics a, System.Drawing.Rectangle b, int c) {
        bool isDispose = true;
        // ToGdiBrush reports through isDispose whether the caller owns the brush. The brush is
        // disposed only in that case.
        System.Drawing.Brush fillBrush = fills[c].ToGdiBrush(workbook, ref b, out isDispose);
        a.FillRectangle(fillBrush, b);
        if (isDispose) {
            fillBrush.Dispose();
        }
    }
    protected override void OnKeyDown(KeyEventArgs a) {
        switch (a.KeyCode) {
            case Keys.Enter:
                if (this.FocusedIndex == -1) return;
                System.Drawing.Rectangle pos = this.GetItemBounds(this.FocusedIndex);
                // Simulates a left click at the focused cell's top-left corner. Routing through
                // OnClick sets the selection and the click-focus flag the same way a mouse click
                // does.
                this.OnClick(new MouseEventArgs(MouseButtons.Left, 1, pos.X, pos.Y, 0));// button, clicks, x, y, delta
                break;
            default:
                base.OnKeyDown(a);
                break;
        }
    }
}

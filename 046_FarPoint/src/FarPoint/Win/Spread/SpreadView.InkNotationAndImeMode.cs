/*
 * Keeps this view's screen and input state in step with the active sheet. It repaints the cells a
 * table-style option touches, paints preview rows, measures frozen and scrolled column widths, and
 * places note indicators. It also drives an ink overlay through a host object: ShowInkNotation
 * creates the host and adds its control, OnInkNotationSave reads the ink bounds and image and
 * turns them into a sheet shape, and HideInkNotation removes the control and drops the host, so
 * the GetInk* helpers work only between those two calls. For IME, SetAutoImeMode picks an IME mode
 * for the active cell from data validation or cell style, and ApplyImeMode maps the cell's input
 * scope onto the window and its IME mode. Goal seek and undo-manager access are handed on to the
 * data model and to a parent view.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;
using FarPoint.Win.Text;
using FarPoint.Win.Spread.UndoRedo;
using FarPoint.Win.Spread.DrawingSpace;

namespace FarPoint.Win.Spread
{
    
#pragma warning disable
    /// <summary>
    /// <para class="clsSpreadView">Represents a view of the selected worksheet.</para>
    /// <para class="clsSpreadView">SpreadView views a sheet in a workbook. A worksheet may have one or more views of the sheet. Each view has its own selections.</para>
    /// </summary>
    public partial class SpreadView : System.Runtime.Serialization.ISerializable, IDisposable, IPageLayoutMetrics
    {
        /// <summary>
        /// Handles a change to one table option, named by e.ColumnName, by choosing the cell range
        /// whose look depends on it. That range is repainted only when the event's sender is the
        /// sheet this view is showing. Any other option name leaves the range null, so nothing is
        /// invalidated.
        /// </summary>
        internal void InvalidateTableStyleCells(object o, TableViewEventArgs e)
        {            
            SheetView sender = o as SheetView;
            CellRange changedCellRange = null;
            var tvRelation = e.View;
            switch (e.ColumnName)
            {
                // Style name and banding can change every data cell of the table, so the whole
                // data range is repainted.
                case "StyleName":
                case "BandedRows":
                case "BandedColumns":
                    changedCellRange = new CellRange(tvRelation.DataRange.Row, tvRelation.DataRange.Column, tvRelation.DataRange.RowCount, tvRelation.DataRange.ColumnCount);
                    break;
                case "TotalRowVisible":
                    // When the total row turns on, two rows are repainted from the row above the
                    // total row, because the row before it can change its look too. When it turns
                    // off, two rows are repainted from LastRowIndex across the table's width.
                    if (tvRelation.TotalRowVisible)
                    {
                        // finalColumn is the table's last column: start 2 with 3 columns gives 4.
                        // It grows by one when the cached active cell is on the total row in that
                        // last column, that column is not the sheet's last one, and it is not the
                        // last leading frozen column.
                        int finalColumn = tvRelation.DataRange.Column + tvRelation.DataRange.ColumnCount - 1;
                        if (cachedActiveRow > 0 && cachedActiveColumn > 0 && cachedActiveRow == tvRelation.TotalRowIndex && finalColumn == cachedActiveColumn && finalColumn < tvRelation.Owner.ColumnCount - 1)
                            if (tvRelation.Owner.FrozenColumnCount == 0 || finalColumn != tvRelation.Owner.FrozenColumnCount - 1)
                                finalColumn++;
                        // Width is counted inclusively from the table's first column. For example,
                        // start 2 and finalColumn 5 give 4 columns.
                        changedCellRange = new CellRange(tvRelation.TotalRowIndex - 1, tvRelation.DataRange.Column, 2, (finalColumn - tvRelation.DataRange.Column) + 1);
                    }
                    else
                        changedCellRange = new CellRange(tvRelation.LastRowIndex, tvRelation.DataRange.Column, 2, tvRelation.DataRange.ColumnCount);
                    break;
                case "FirstColumn":
                    // The first-column option affects only the table's first data column, over the
                    // full data height.
                    changedCellRange = new CellRange(tvRelation.DataRange.Row, tvRelation.DataRange.Column, tvRelation.DataRange.RowCount, 1);
                    break;
                case "LastColumn":
                    // The last column is start + count - 1. For example, start 2 with 3 columns
                    // gives column 4, over the full data height.
                    changedCellRange = new CellRange(tvRelation.DataRange.Row, tvRelation.DataRange.Column + tvRelation.DataRange.ColumnCount - 1, tvRelation.DataRange.RowCount, 1);
                    break;
            }
            // Cells are invalidated only for the sheet shown in this view, and only when a range
            // was chosen above.
            if (this.activeSheetView != null && this.activeSheetView == sender && changedCellRange != null)
            {
                this.InvalidateCells(changedCellRange.Row, changedCellRange.Column, changedCellRange.RowCount, changedCellRange.ColumnCount);
            }
        }

        /// <summary>
        /// Disposes each non-null horizontal scroll bar. The array and its entries are left in
        /// place.
        /// </summary>
        private void DisposeHorizontalScrollBars()
        {
            if (this.horizontalScrollBars != null)
            {
                foreach (SpreadHScrollBar b in this.horizontalScrollBars)
                {
                    if (b != null)
                    {
                        (b as IDisposable).Dispose();
                    }
                }
            }
        }

        /// <summary>
        /// Disposes each non-null vertical scroll bar. The array and its entries are left in place.
        /// </summary>
        private void DisposeVerticalScrollBars()
        {
            if (this.verticalScrollBars != null)
            {
                foreach (SpreadVScrollBar b in this.verticalScrollBars)
                {
                    if (b != null)
                    {
                        (b as IDisposable).Dispose();
                    }
                }
            }
        }

        /// <summary>
        /// Exit handler that ShowInkNotation gives to the ink host. It closes the overlay without
        /// turning the ink into a shape.
        /// </summary>
        public void OnInkNotationExit(object o, EventArgs e)
        {
            this.HideInkNotation();
        }

        /// <summary>
        /// Save handler that turns the current ink into a transparent picture rectangle on the
        /// active sheet. The host reports bounds relative to the ink viewport, so the widths of
        /// every column left of the viewport's left column and the heights of every row above its
        /// top row are added to move the shape into sheet coordinates.
        /// </summary>
        public void OnInkNotationSave(object o, EventArgs e)
        {
            RectangleShape rShape = new RectangleShape();
            // The viewport indexes, bounds and image all come from the ink host. They must be read
            // before HideInkNotation, which sets the host to null.
            int rowViewportIndex = this.GetViewportTopRow(this.GetInkRowViewport());
            int leftColumn = this.GetViewportLeftColumn(this.GetInkColumnViewport());
            Rectangle rectangle = this.GetInkBounds();
            Image image = this.GetInkImage();
            int offsetX = 0;
            int offsetY = 0;
            int index = 1;
            string name = string.Empty;
            SheetView activeSheet = this.GetSheetView();
            // The offset sums rows 0 to top-1 of the active sheet. For example, a top row of 3
            // with rows 20 pixels high gives offsetY 60.
            for (int j = 0; j < rowViewportIndex; j++)
            {
                offsetY += this.Sheets[this.ActiveSheetIndex].GetRowHeight(j);
            }
            for (int i = 0; i < leftColumn; i++)
            {
                offsetX += this.Sheets[this.ActiveSheetIndex].GetColumnWidth(i);
            }
            // The overlay is closed only after all ink data has been read.
            this.HideInkNotation();
            // Finds the first free name by counting up from inkShape1. For example, if inkShape1
            // and inkShape2 exist, the shape is named inkShape3.
            do
            {
                int shapeNumber = index++;
                name = "inkShape" + shapeNumber.ToString();
            }
            while (activeSheet.GetShape(name) != null);
            rShape.Name = name;
            // A transparent fill, an empty border and a zero outline leave only the ink picture
            // visible.
            rShape.BackColor = Color.Transparent;
            rShape.Picture = image;
            rShape.Border = new EmptyBorder();
            rShape.ShapeOutlineThickness = 0f;
            // Shifts the rectangle from viewport coordinates to sheet coordinates using the sums
            // above.
            rectangle.Offset(offsetX, offsetY);
            rShape.SetBounds(rectangle);
            activeSheet.AddShape(rShape);
            this.Invalidate();
        }

        /// <summary>
        /// Sends the ink host the pixel rectangle of the pane it draws in, using the given layout's
        /// start and size for that pane. This keeps the overlay aligned with the pane after the
        /// layout changes.
        /// </summary>
        internal void UpdateInkNotationBounds(GridLayout2 inkNotation)
        {
            int x = inkNotation.GetColumnStart(this.GetInkColumnViewport());
            int y = inkNotation.GetRowStart(this.GetInkRowViewport());
            int width = inkNotation.GetColumnSize(this.GetInkColumnViewport());
            int height = inkNotation.GetRowSize(this.GetInkRowViewport());
            Rectangle rectangle = new Rectangle(x, y, width, height);
            // Host methods are called indirectly, so arguments are passed as an object array.
            object[] objArray = new object[] { rectangle };
            this.inkNotationHost.InvokeMethodWithArgs(this.inkNotationHost.SetNotationRectangleMethod, objArray);
        }

        /// <summary>
        /// Starts the ink overlay and returns whether it could. A host that offers no start method
        /// is discarded and false is returned, so the next call tries a fresh host.
        /// </summary>
        internal bool ShowInkNotation(int ink, int mode, Color color, int thickness)
        {
            if (this.inkNotationHost == null)
            {
                this.inkNotationHost = new InkProxyLoader();
            }
            // The host gets the spread control, the ink settings and the two handlers in this file
            // that call back into the view when the user exits or saves.
            object[] objArray = new object[] { this.spreadControl, ink, mode, color, thickness, new EventHandler(this.OnInkNotationExit), new EventHandler(this.OnInkNotationSave) };
            if (this.inkNotationHost.NotationStartMethod == null)
            {
                // Resetting the host to null keeps later ink calls from using a host that cannot
                // run.
                this.inkNotationHost = null;
                return false;
            }
            this.inkNotationHost.InvokeMethodWithArgs(this.inkNotationHost.NotationStartMethod, objArray);
            // The control returned by the host is added to the spread control, and HideInkNotation
            // later removes it through the same call.
            this.spreadControl.Controls.Add((Control)this.inkNotationHost.InvokeMethod(this.inkNotationHost.ControlMethod));
            // Custom layout is turned on and every layout is reset so that panes are laid out
            // again while the overlay is shown.
            isCustomLayoutEnabled = true;
            this.ResetAllLayouts(false);

            return true;
        }

        /// <summary>
        /// Undoes ShowInkNotation: it stops the host, removes its control, repaints, turns custom
        /// layout off and drops the host. It needs a live host, and after it the GetInk* methods
        /// cannot be used until ShowInkNotation runs again.
        /// </summary>
        internal void HideInkNotation()
        {
            this.inkNotationHost.InvokeMethod(this.inkNotationHost.NotationStopMethod);
            this.spreadControl.Controls.Remove((Control)this.inkNotationHost.InvokeMethod(this.inkNotationHost.ControlMethod));
            this.Invalidate();
            isCustomLayoutEnabled = false;
            this.inkNotationHost = null;
        }

        /// <summary>
        /// Uses the column pane the host reports. A result of -1 means the host names none, so the
        /// active column viewport is used instead.
        /// </summary>
        internal int GetInkColumnViewport()
        {
            int index = (int)this.inkNotationHost.InvokeMethod(this.inkNotationHost.ColumnPaneIndexMethod);
            if (index == -1)
            {
                index = this.GetActiveColumnViewportIndex();
            }
            return index;
        }

        /// <summary>
        /// Uses the row pane the host reports. A result of -1 falls back to the active row
        /// viewport.
        /// </summary>
        internal int GetInkRowViewport()
        {
            int index = (int)this.inkNotationHost.InvokeMethod(this.inkNotationHost.RowPaneIndexMethod);
            if (index == -1)
            {
                index = this.GetActiveRowViewportIndex();
            }
            return index;
        }

        /// <summary>
        /// Returns the ink's bounds in viewport coordinates, which OnInkNotationSave moves into
        /// sheet coordinates.
        /// </summary>
        internal Rectangle GetInkBounds()
        {
            return (Rectangle)this.inkNotationHost.InvokeMethod(this.inkNotationHost.InkRectangleMethod);
        }

        /// <summary>
        /// Returns the drawn ink as an image, which becomes the picture of the saved shape.
        /// </summary>
        internal Image GetInkImage()
        {
            return (Image)this.inkNotationHost.InvokeMethod(this.inkNotationHost.InkImageMethod);
        }

        /// <summary>
        /// Asks the ink host to repaint its overlay.
        /// </summary>
        internal void RefreshInkNotation()
        {
            this.inkNotationHost.InvokeMethod(this.inkNotationHost.InvalidateMethod);
        }        

        /// <summary>
        /// Performs a Goal Seek calculation for the specified cell in the active sheet.
        /// </summary>
        /// <param name="variableSheet">The index of the sheet that contains the variable cell.</param>
        /// <param name="variableRow">The row index of the variable cell.</param>
        /// <param name="variableColumn">The column index of the variable cell.</param>
        /// <param name="formulaSheet">The index of the sheet the formula cell belongs to.</param>
        /// <param name="formulaRow">The row index of the formula cell.</param>
        /// <param name="formulaColumn">The column index of the formula cell.</param>
        /// <param name="desiredResult">The target value of the formula cell.</param>
        /// <returns>True if successful; otherwise False.</returns>
        public bool GoalSeek(int variableSheet, int variableRow, int variableColumn, int formulaSheet, int formulaRow, int formulaColumn, double desiredResult)
        {
            // Both sheets must use the default data model. If either does not, false is returned
            // and nothing is computed.
            var varModel = Sheets[variableSheet].DataModel as DefaultSheetDataModel;
            var formulaModel = Sheets[formulaSheet].DataModel as DefaultSheetDataModel;
            if (varModel == null || formulaModel == null)
                return false;

            // The variable sheet's model runs the search and is given the formula sheet's model,
            // so the two cells may sit on different sheets.
            return varModel.GoalSeek(variableRow, variableColumn, formulaModel, formulaRow, formulaColumn, desiredResult);
        }

        /// <summary>
        /// Specifies whether the control supports undo and redo actions.
        /// </summary>
        public bool AllowUndo
        {
            get { return allowUndo; }
            set { allowUndo = value; }
        }
        /// <summary>
        /// Gets or Sets UndoManager
        /// </summary>
        public UndoManager UndoManager
        {
            get
            {
                // A child view returns its parent's undo manager, so all views of one parent share
                // one undo history. Otherwise a manager is created the first time it is needed.
                if (parentView2 != null) return parentView2.UndoManager;
                if (undoManager == null) undoManager = new UndoManager(this, -1);
                return undoManager;
            }
            set
            {
                // In a child view the setter writes to the parent. In a root view, null is
                // replaced by a new manager, so the getter never returns null.
                if (parentView2 != null) parentView2.UndoManager = value;
                else
                {
                    if (value == null) undoManager = new UndoManager(this, -1);
                    else undoManager = value;
                }
            }
        }
        
        /// <summary>
        /// Specifies whether the control support sheet move actions.
        /// </summary>
        public bool AllowSheetMove
        {
            get { return allowSheetMove; }
            set { allowSheetMove = value; }
        }

        /// <summary>
        /// Hides the filter drop-down list when it is visible and its FilterColumnIndex equals the
        /// Row argument. This happens only for the sheet this view is showing.
        /// </summary>
        internal void NotifyEditorCellChanged(SheetView sheet, int Row)
        {
            if (sheet == GetSheetView())
            {
                if (InputState != null)
                {
                    if (InputState.FilterColumnIndex == Row && InputState.IsVisible)
                    {
                        InputState.HideFilterList();
                    }
                }
            }
        }

        /// <summary>
        /// Sets whether you can use the cell resevation.
        /// </summary>
        [FpDescriptionAttribute("RalraNo.AllowEditorReservedLocations")]
        public bool AllowEditorReservedLocations
        {
            get { return this.allowReservedLocations; }
            set
            {
                this.allowReservedLocations = value;
            }
        }

        /// <summary>
        /// Paints one preview row into paintRect in this order: background, grid lines, border,
        /// then text. Text is drawn only when bPrintInfoOrCompatibleMetafile is false. In that case
        /// colors and border come from sheet.PreviewRowInfo; otherwise they come from the row
        /// header style's composite info. A rectangle narrower or shorter than one pixel paints
        /// nothing.
        /// </summary>
        private void PaintPreviewRow(Graphics g, SheetView sheet, Rectangle paintRect, int row, int column, bool bPrintInfoOrCompatibleMetafile, bool bPrintSettingsOrForcePrintZebra, bool printerCompatible)
        {
            if (paintRect.Width >= 1 && paintRect.Height >= 1)
            {
                GridLine horzGrid = sheet.HorizontalGridLine;
                GridLine vertGrid = sheet.VerticalGridLine;
                bool flipped = this.IsRightToLeftLayout();
                int columnIndex = sheet.PreviewRowInfo.ColumnIndex;
                StyleInfo info = new StyleInfo();
                Color backColor;
                IBorder border;
                // Colors are turned to grayscale only when the print-settings flag is set and the
                // print info does not show color.
                bool printingZebra = bPrintSettingsOrForcePrintZebra && !sheet.PrintInfo.ShowColor;
                int sheetIndex = sheet.RalraNo.Sheets.IndexOf(sheet);
                if (bPrintInfoOrCompatibleMetafile)
                {
                    sheet.RowHeaderStyleModel.GetCompositeInfo(-1, -1, -1, info);
                    backColor = info.BackColor;
                    border = info.Border;
                }
                else
                {
                    backColor = sheet.PreviewRowInfo.BackColor;
                    border = sheet.PreviewRowInfo.Border;
                }
                // An empty back color becomes white, so the fill and the border strips below
                // always have a color.
                if (backColor == Color.Empty)
                {
                    backColor = Color.White;
                }

                backColor = printingZebra ? ElementWindowless.ToGrayscale(backColor) : backColor;

                using (Brush brush = new SolidBrush(backColor))
                {
                    g.FillRectangle(brush, paintRect);
                }

                // In print-info mode, grid lines come from an enhanced row header renderer when
                // the style has one, and from DrawGridLines otherwise. In the other mode they are
                // drawn only when the print info shows the grid.
                if (bPrintInfoOrCompatibleMetafile)
                {
                    EnhancedRowHeaderRenderer enhancedRenderer = info.Renderer as EnhancedRowHeaderRenderer;
                    if (enhancedRenderer != null)
                    {
                        Appearance appearance = new Appearance();
                        info.GetAppearance(appearance);
                        // The renderer's appearance follows the view's right-to-left layout.
                        if (flipped)
                        {
                            appearance.RightToLeft = true;
                        }
                        else
                        {
                            appearance.RightToLeft = false;
                        }

                        enhancedRenderer.PaintCellGridLine(g, paintRect.X, paintRect.Y, paintRect.Width, paintRect.Height, appearance);
                    }
                    else
                        this.DrawGridLines(g, paintRect.X, paintRect.Y, paintRect.Width, paintRect.Height, horzGrid, vertGrid, backColor, flipped, printingZebra);
                }
                else if (sheet.PrintInfo.ShowGrid)
                {
                    this.DrawGridLines(g, paintRect.X, paintRect.Y, paintRect.Width, paintRect.Height, horzGrid, vertGrid, backColor, flipped, printingZebra);
                }

                int x = 0;
                int y = 0;
                int width = 0;
                int height = 0;
                // With a border, the border rectangle is measured first, and it becomes the text
                // area later on.
                if (border != null)
                {
                    int leadingHLinesTop = 0;
                    int leadingHLinesBottom = 0;
                    int leadingVLinesLeft = 0;
                    int leadingVLinesRight = 0;

                    // Gets the grid line thickness on each side, which decides how far the border
                    // reaches past the cell.
                    this.GetGridLineSizes(sheet, vertGrid, horzGrid, out leadingVLinesLeft, out leadingHLinesTop, out leadingHLinesBottom, out leadingVLinesRight);

                    int actualLeft = 0;
                    int actualTop = 0;
                    int actualBottom = 0;

                    this.ComputeBorderSizes(leadingHLinesTop, leadingHLinesBottom, leadingVLinesRight, out actualLeft, out actualTop, out actualBottom);

                    int leftOuterH = 0;
                    int rightOuterH = 0;
                    int topOuterV = 0;
                    int bottomOuterV = 0;

                    // Outer border sizes are taken from info.Border, the row header style's
                    // border.
                    this.GetBorderGridSizes(sheet, info.Border, vertGrid, horzGrid, out topOuterV, out leftOuterH, out rightOuterH, out bottomOuterV);
                    int cellX = paintRect.X;
                    int cellY = paintRect.Y;
                    int cellWidth = paintRect.Width;
                    int cellHeight = paintRect.Height;
                    Rectangle borderPaintingRect = this.GetCellRectangle2(sheet, info.Border, vertGrid, horzGrid, cellX, cellY, cellWidth, cellHeight);

                    x = borderPaintingRect.X;
                    y = borderPaintingRect.Y;
                    width = borderPaintingRect.Width;
                    height = borderPaintingRect.Height;
                    // A side's strip is filled with the background only when its outer size is
                    // positive and the strip has extent. For example, cellHeight 20, actualBottom
                    // 1 and leftOuterH 2 fill a strip 2 wide and 21 high that starts 1 pixel above
                    // the cell.
                    bool fillLeft = (leftOuterH > 0) && ((cellHeight + actualBottom) > 0);
                    bool fillTop = (topOuterV > 0) && ((cellWidth + actualLeft) + actualTop) > 0;
                    bool fillRight = (rightOuterH > 0) && ((cellHeight + actualBottom) > 0);
                    bool fillBottom = (bottomOuterV > 0) && ((cellWidth + actualLeft) + actualTop) > 0;
                    bool fillBorder = !backColor.IsEmpty & (fillLeft | fillTop | fillRight | fillBottom);
                    if (fillBorder)
                    {
                        SolidBrush borderBrush = new SolidBrush(backColor);

                        if (fillLeft)
                            g.FillRectangle(borderBrush, (cellX - actualLeft), (cellY - actualBottom), leftOuterH, (cellHeight + actualBottom));
                        if (fillTop)
                            g.FillRectangle(borderBrush, (cellX - actualLeft), (cellY - actualBottom), (cellWidth + actualLeft + actualTop), topOuterV);
                        if (fillRight)
                            g.FillRectangle(borderBrush, (cellX + cellWidth + actualTop) - rightOuterH, (cellY - actualBottom), rightOuterH, (cellHeight + actualBottom));
                        if (fillBottom)
                            g.FillRectangle(borderBrush, (cellX - actualLeft), (cellY + cellHeight) - bottomOuterV, (cellWidth + actualLeft + actualTop), bottomOuterV);
                        // The strip brush is created here, so it is disposed here.
                        borderBrush.Dispose();
                    }
                    // The border is moved left by the scrolled width of the column viewport,
                    // scaled by the sheet zoom, so it follows horizontally scrolled columns.
                    int scrollOffset = (int)(GetScrolledColumnOffset(sheet, GetViewportLeftColumn(column)) * sheet.ScaleDimensionX);
                    this.PaintBorder(g, cellX - actualLeft - scrollOffset, cellY - actualBottom, cellWidth + actualLeft + actualTop, cellHeight + actualBottom, border, flipped, printingZebra, bPrintSettingsOrForcePrintZebra);
                }
                // Text is drawn only outside print-info mode.
                if (!bPrintInfoOrCompatibleMetafile)
                {
                    // While printing, painting stops when the current page's start column is
                    // greater than both stored page-state values for this sheet.
                    if (bPrintSettingsOrForcePrintZebra)
                    {
                        int pageValue = sheet.PrintInfo.printSession[sheet.PrintInfo.currentPageIndex].StartColumn;

                        if ((pageValue > this.spreadControl.PageState.RowHeights[sheetIndex]) && (pageValue > this.spreadControl.PageState.ColumnBreaks[sheetIndex]))
                        {
                            return;
                        }
                    }
                    // A column of -1, or one equal to the viewport layout's column count, gets no
                    // text.
                    if (this.IsPrintRowExcluded(column))
                    {
                        return;
                    }
                    
                    object value = null;
                    // The value is read only when the configured preview column lies inside the
                    // sheet. The cell type is looked up either way.
                    if (sheet.PreviewRowInfo.ColumnIndex < sheet.ColumnCount)
                    {
                        value = sheet.GetValue(row, columnIndex);
                    }
                    string text = string.Empty;
                    ICellType cellType = sheet.GetCellType(row, columnIndex);
                    // Text is formatted even for a null value when the cell type is an edit or
                    // formatter type, so those types can produce text without a value.
                    if (((value != null) || (cellType is EditBaseCellType)) || (cellType is IFormatter2))
                    {
                        if (cellType != null)
                        {
                            text = cellType.Format(value);
                        }
                        else if (value != null)
                        {
                            text = value.ToString();
                        }
                    }
                    // Handlers of PreviewRowFetch can replace the text. A null or empty result
                    // draws nothing.
                    PreviewRowFetchEventArgs e = new PreviewRowFetchEventArgs(this, row, text);
                    this.Owner.RaisePreviewRowFetch(e);
                    if (!string.IsNullOrEmpty(e.PreviewRowContent))
                    {
                        // The preview row's own font is used when set, and the owner's font
                        // otherwise.
                        Font font = (sheet.PreviewRowInfo.Font == null ? this.Owner.Font : sheet.PreviewRowInfo.Font);
                        // When printing, zoom is the print zoom and the base scale is printer DPI
                        // / 96 (or 1 when not printer compatible). On screen, zoom is the sheet
                        // scale and the base is the owner's scale. The font is scaled by their
                        // ratio: for example, zoom 1.5 over base 1.0 gives a font 1.5 times as
                        // large.
                        float zoom = bPrintSettingsOrForcePrintZebra ? sheet.PrintInfo.PrintingZoomFactor : sheet.ScaleDimensionX;
                        float ownerScale = bPrintSettingsOrForcePrintZebra ? (printerCompatible ? g.DpiX / 96f : 1f) : this.OwnerScaleDimension;
                        if (zoom != ownerScale)
                        {
                            font = FontScaler.Scale(font, zoom / ownerScale);
                        }
                        Rectangle rect = Rectangle.Empty;
                        // Text sits inside the border rectangle when there is a border and inside
                        // the whole paint rectangle otherwise. The preview padding, scaled by
                        // zoom, is then taken off.
                        if (border != null)
                        {
                            rect = new Rectangle(x, y, width, height);
                        }
                        else
                        {
                            rect = paintRect;
                        }
                        rect = BaseCellType.GetInnerRectangle(sheet.PreviewRowInfo.Padding, rect, zoom);
                        // An empty inner rectangle skips drawing, but the scaled font is still
                        // disposed below.
                        if (rect != Rectangle.Empty)
                        {
                            int offset = 0;
                            // On screen, text is shifted by the scrolled width of the column
                            // viewport. In right-to-left layout the shift is negated so it runs
                            // the other way.
                            if (!bPrintInfoOrCompatibleMetafile && !bPrintSettingsOrForcePrintZebra)
                            {
                                offset = (int)(GetScrolledColumnOffset(sheet, GetViewportLeftColumn(column)) * zoom);
                            }
                            if (flipped)
                            {
                                offset = -offset;
                            }
                            Color foreColor = sheet.PreviewRowInfo.ForeColor;
                            foreColor = printingZebra ? ElementWindowless.ToGrayscale(foreColor) : foreColor;
                            // Text wraps over several lines within the rectangle height, using the
                            // preview row's alignment.
                            DrawTextArgs args = new DrawTextArgs(g, e.PreviewRowContent, font, foreColor, new RectangleF((float)(rect.X - offset), (float)rect.Y, (float)rect.Width, (float)rect.Height))
                            {
                                HorizontalAlignment = sheet.PreviewRowInfo.HorizontalAlignment,
                                VerticalAlignment = sheet.PreviewRowInfo.VerticalAlignment,
                                WordWrap = true,
                                Multiline = true,
                                DrawRectHeight = rect.Height,
                                RightToLeft = flipped
                            };
                            TextHelper.Draw(args);
                        }
                        // Only a font scaled here is disposed. The owner's font and the preview
                        // font belong to others.
                        if (zoom != ownerScale)
                        {
                            font.Dispose();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the pixel width of the columns chosen by cur compared with beg. A cur of -1
        /// gives the visible leading frozen columns, cur equal to beg gives the visible trailing
        /// frozen columns, and any other value gives the scrollable columns: all visible columns
        /// minus both frozen groups. The result is doubled when formulas are displayed. For
        /// example, 10 columns of 50 with 2 leading and 1 trailing frozen give 350.
        /// </summary>
        private int GetFrozenColumnsWidth(SheetView sheet, int beg, int cur)
        {
            int width = 0;
            int columnCount = sheet.ColumnCount;
            int frozenColumnCount = sheet.FrozenColumnCount;
            if (cur == -1)
            {
                if (frozenColumnCount > 0)
                {
                    for (int j = 0; j < frozenColumnCount; j++)
                    {
                        // View columns are turned into model columns, so visibility and size are
                        // read for the column actually shown. Hidden columns add nothing.
                        int index = sheet.GetModelColumnFromViewColumn(j);
                        if (sheet.GetColumnVisible(index))
                        {
                            width += sheet.ColumnAxisModel.GetSize(index);
                        }
                    }
                }
            }
            else if (cur == beg)
            {
                if (sheet.FrozenTrailingColumnCount > 0)
                {
                    int counter = 0;
                    // Walks back from the last view column for FrozenTrailingColumnCount steps.
                    // Hidden columns use up a step but add no width.
                    int viewColumn = columnCount - 1;
                    while (counter < sheet.FrozenTrailingColumnCount)
                    {
                        int modelColumn = sheet.GetModelColumnFromViewColumn(viewColumn);
                        if (sheet.GetColumnVisible(modelColumn))
                        {
                            width += sheet.ColumnAxisModel.GetSize(modelColumn);
                        }
                        counter++;
                        viewColumn--;
                    }
                }
            }
            else
            {
                // For the pane just before beg, when trailing columns are frozen and not stuck to
                // the edge, and the pane's last laid-out segment is a trailing frozen column, the
                // width is the span of the laid-out segments. In right-to-left layout the segments
                // run the other way, so the ends swap. This branch returns early, without the
                // formula doubling.
                if ((cur == (beg - 1)) && (sheet.FrozenTrailingColumnCount > 0) && !sheet.IsTrailingColumnStickToEdge())
                {
                    ColumnSegmentList current = this.GetColumnPane(cur, true);
                    ColumnSegmentList spans = current;
                    if (((current != null) && (spans.Count > 0)) && (spans[spans.Count - 1].Index >= (sheet.ColumnCount - sheet.FrozenTrailingColumnCount)))
                    {
                        ColumnSegment lastSpan = spans[spans.Count - 1];
                        if (this.IsRightToLeftLayout())
                        {
                            return ((width + spans[0].End) - lastSpan.Start);
                        }
                        return (width + (lastSpan.End - spans[0].Start));
                    }
                }
                // The scrollable width starts as the total of all visible columns, and both frozen
                // groups are then subtracted.
                for (int j = 0; j < columnCount; j++)
                {
                    int index = sheet.GetModelColumnFromViewColumn(j);
                    if (sheet.GetColumnVisible(index))
                    {
                        width += sheet.ColumnAxisModel.GetSize(index);
                    }
                }
                if (frozenColumnCount > 0)
                {
                    for (int j = 0; j < frozenColumnCount; j++)
                    {
                        int index = sheet.GetModelColumnFromViewColumn(j);
                        if (sheet.GetColumnVisible(index))
                        {
                            width -= sheet.ColumnAxisModel.GetSize(index);
                        }
                    }
                }
                if (sheet.FrozenTrailingColumnCount > 0)
                {
                    int counter = 0;
                    int viewColumn = columnCount - 1;
                    while (counter < sheet.FrozenTrailingColumnCount)
                    {
                        int modelColumn = sheet.GetModelColumnFromViewColumn(viewColumn);
                        if (sheet.GetColumnVisible(modelColumn))
                        {
                            width -= sheet.ColumnAxisModel.GetSize(modelColumn);
                        }
                        counter++;
                        viewColumn--;
                    }
                }
            }
            // When formulas are displayed, the width is doubled, on every path except the early
            // return above.
            if (sheet.Worksheet.View.DisplayFormulas)
                width = 2 * width;
            return width;
        }

        /// <summary>
        /// Returns the pixel distance the scrollable area has moved: the widths of columns 0 to
        /// column-1, minus the widths of the leading frozen columns. For example, column 5 with
        /// 60-pixel columns and 1 frozen column gives 300 - 60 = 240.
        /// </summary>
        private int GetScrolledColumnOffset(SheetView sheet, int column)
        {
            int offset = 0;
            for (int i = 0; i < column; i++)
            {
                offset += sheet.GetColumnWidth(i);
            }
            int frozenColumnCount = sheet.FrozenColumnCount;
            if (frozenColumnCount > 0)
            {
                for (int j = 0; j < frozenColumnCount; j++)
                {
                    offset -= sheet.GetColumnWidth(j);
                }
            }
            return offset;
        }

        private bool IsPrintRowExcluded(int index)
        {
            // True for -1 and for an index equal to the viewport layout's column count.
            return ((index == -1) || (index == this.GetViewportLayout(true).ColumnCount));
        }

        private bool IsPrintColumnExcluded(int index)
        {
            // True for -1 and for an index equal to the viewport layout's row count.
            return ((index == -1) || (index == this.GetViewportLayout(true).RowCount));
        }

        internal bool IsRowGrouped(SheetView sheet, int rowIndex)
        {
            // A row counts as grouped only when the data model supports IGroupSupport and reports
            // it as a group.
            IGroupSupport support = sheet.DataModel as IGroupSupport;
            return ((support != null) && support.IsGroup(rowIndex));
        }

        private int[] GetNoteIndicatorPoints(BandRange rFirst, ColumnSegment cFirst, CellSpanInfo spSpan, NoteIndicatorPosition corner, int indW, int indH)
        {
            // Passes -2 for both viewport indexes, which turns off clipping to a review viewport.
            return this.GetNoteIndicatorPointsInViewport(rFirst, cFirst, spSpan, corner, indW, indH, false, -2, -2);
        }

        private int[] GetNoteIndicatorPointsInViewport(BandRange rFirst, ColumnSegment cFirst, CellSpanInfo spSpan, NoteIndicatorPosition corner, int indW, int indH, bool reviewing, int indViewportRowIndex, int indViewportColumnIndex)
        {
            bool flipped = this.IsRightToLeftLayout();
            return this.CalculateNoteIndicatorPoints(flipped, rFirst, cFirst, spSpan, corner, indW, indH, reviewing, indViewportRowIndex, indViewportColumnIndex);
        }

        /// <summary>
        /// Returns the offset [dx, dy] for a note indicator in the given corner. The cell box is
        /// the span when spSpan has Mode 0, and the first column segment and row band otherwise.
        /// For example, with width 80 and indW 6, TopLeft gives dx -74 left to right and +74 right
        /// to left. BottomRight with height 20 and indH 6 gives dy 14. Any other corner gives (0,
        /// 0).
        /// </summary>
        private int[] CalculateNoteIndicatorPoints(bool flipped, BandRange rFirst, ColumnSegment cFirst, CellSpanInfo spSpan, NoteIndicatorPosition corner, int indW, int indH, bool reviewing, int indViewportRowIndex, int indViewportColumnIndex)
        {
            bool useSpan = (spSpan != null) && (spSpan.Mode == 0);
            int left = useSpan ? spSpan.ViewColumn : cFirst.Start;
            int top = useSpan ? spSpan.ViewRow : rFirst.Start;
            int width = useSpan ? spSpan.ViewColumnCount : cFirst.Width;
            int height = useSpan ? spSpan.ViewRowCount : rFirst.Count;
            Rectangle rectangle = new Rectangle();
            // In virtual row mode while reviewing, with both viewport indexes above -2, the box is
            // clipped to that viewport so the indicator stays in its visible part.
            if ((this.isVirtualRowMode & reviewing) && ((indViewportRowIndex > -2) && (indViewportColumnIndex > -2)))
            {
                rectangle.X = GetViewportX(indViewportColumnIndex);
                rectangle.Width = GetViewportWidth(indViewportColumnIndex, true);
                rectangle.Y = GetViewportY(indViewportRowIndex);
                rectangle.Height = GetViewportHeight(indViewportRowIndex, true);
                Rectangle rect = new Rectangle(left, top, width, height);
                rect.Intersect(rectangle);
                left = rect.X;
                top = rect.Y;
                width = rect.Width;
                height = rect.Height;
            }
            int[] numArray = new int[2];
            switch (corner)
            {
                case NoteIndicatorPosition.TopLeft:
                    if (flipped)
                    {
                        numArray[0] = width - indW;
                    }
                    else
                    {
                        numArray[0] = -width + indW;
                    }
                    numArray[1] = 0;
                    break;

                case NoteIndicatorPosition.BottomLeft:
                    if (flipped)
                    {
                        numArray[0] = width - indW;
                    }
                    else
                    {
                        numArray[0] = -width + indW;
                    }
                    numArray[1] = height - indH;
                    break;

                case NoteIndicatorPosition.BottomRight:
                    numArray[0] = 0;
                    numArray[1] = height - indH;
                    break;

                default:
                    numArray[0] = 0;
                    numArray[1] = 0;
                    break;
            }
            return numArray;
        }

        /// <summary>
        /// Specifies whether to allow IME on the cell editor.
        /// </summary>
        public bool AutoImeMode
        {
            get
            {
                return (this.autoImeEnabled);
            }
            set
            {
                // The value is always stored, but the IME is reapplied only once the control's
                // window handle exists.
                this.autoImeEnabled = value;
                if (this.spreadControl.IsHandleCreated)
                {
                    this.SetAutoImeMode();

                    this.ApplyImeMode();
                }
            }
        }

        /// <summary>
        /// Adjusts an input scope to fit an IME mode. Default and Search scopes come back
        /// unchanged. On and Hiragana keep NumberFullWidth and give Default otherwise. Off and
        /// Disable turn IME-bearing scopes into AlphanumericHalfWidth. The Katakana, AlphaFull and
        /// Hangul modes give Default, and any other mode keeps the scope. For example, Off with
        /// Hiragana gives AlphanumericHalfWidth.
        /// </summary>
        private InputScopeNameValue ConvertImeMode(System.Windows.Forms.ImeMode mode, InputScopeNameValue scope)
        {
            if (scope == InputScopeNameValue.Default)
            {
                return scope;
            }
            InputScopeNameValue result = scope;

            if (scope != InputScopeNameValue.Search)
            {
                switch (mode)
                {
                    case System.Windows.Forms.ImeMode.On:
                    case System.Windows.Forms.ImeMode.Hiragana:
                        {
                            if (scope == InputScopeNameValue.NumberFullWidth)
                            {
                                result = InputScopeNameValue.NumberFullWidth;
                            }
                            else
                            {
                                result = InputScopeNameValue.Default;
                            }
                            return result;
                        }
                    case System.Windows.Forms.ImeMode.Off:
                    case System.Windows.Forms.ImeMode.Disable:
                        // These scopes need IME input, so with the IME off they become half-width
                        // alphanumeric. Other scopes pass through unchanged.
                        if (scope != InputScopeNameValue.NumberFullWidth && scope != InputScopeNameValue.Hiragana && scope != InputScopeNameValue.KatakanaFullWidth && scope != InputScopeNameValue.KatakanaHalfWidth && scope != InputScopeNameValue.AlphanumericFullWidth && scope != InputScopeNameValue.HanjaFullWidth && scope != InputScopeNameValue.HanjaHalfWidth && scope != InputScopeNameValue.Hanja)
                        {
                            result = scope;
                        }
                        else
                        {
                            result = InputScopeNameValue.AlphanumericHalfWidth;
                        }
                        return result;
                    case System.Windows.Forms.ImeMode.Katakana:
                    case System.Windows.Forms.ImeMode.KatakanaHalf:
                        {
                            result = InputScopeNameValue.Default;
                            return result;
                        }
                    case System.Windows.Forms.ImeMode.AlphaFull:
                        {
                            result = InputScopeNameValue.Default;
                            return result;
                        }
                    case System.Windows.Forms.ImeMode.HangulFull:
                        {
                            result = InputScopeNameValue.Default;
                            return result;
                        }
                    case System.Windows.Forms.ImeMode.Hangul:
                        {
                            result = InputScopeNameValue.Default;
                            return result;
                        }
                    default:
                        return result;
                }
            }
            return result;
        }

        /// <summary>
        /// Sets mode to the IME mode a scope implies and returns the scope to give the window.
        /// Scopes fully expressed by the IME mode become Default, so the IME mode alone controls
        /// input. For example, KatakanaHalfWidth gives KatakanaHalf with Default. Url, the number
        /// scopes and the alphanumeric half-width scope keep their scope. Unlisted scopes give
        /// Inherit with the scope unchanged.
        /// </summary>
        private InputScopeNameValue MapInputScopeToImeMode(InputScopeNameValue scope, ref System.Windows.Forms.ImeMode mode)
        {
            switch (scope)
            {
                case InputScopeNameValue.Url:
                case InputScopeNameValue.EmailSmtpAddress:
                case InputScopeNameValue.Number:
                case InputScopeNameValue.TelephoneNumber:
                case InputScopeNameValue.AlphanumericHalfWidth:
                    mode = System.Windows.Forms.ImeMode.Alpha;
                    break;
                case InputScopeNameValue.Hiragana:
                    mode = System.Windows.Forms.ImeMode.Hiragana;
                    scope = InputScopeNameValue.Default;
                    break;
                case InputScopeNameValue.NumberFullWidth:
                    mode = System.Windows.Forms.ImeMode.Hiragana;
                    break;
                case InputScopeNameValue.KatakanaFullWidth:
                    mode = System.Windows.Forms.ImeMode.Katakana;
                    scope = InputScopeNameValue.Default;
                    break;
                case InputScopeNameValue.KatakanaHalfWidth:
                    mode = System.Windows.Forms.ImeMode.KatakanaHalf;
                    scope = InputScopeNameValue.Default;
                    break;
                case InputScopeNameValue.AlphanumericFullWidth:
                    mode = System.Windows.Forms.ImeMode.AlphaFull;
                    scope = InputScopeNameValue.Default;
                    break;
                case InputScopeNameValue.Hanja:
                case InputScopeNameValue.HanjaHalfWidth:
                    mode = System.Windows.Forms.ImeMode.Hangul;
                    scope = InputScopeNameValue.Default;
                    break;
                case InputScopeNameValue.HanjaFullWidth:
                    mode = System.Windows.Forms.ImeMode.HangulFull;
                    scope = InputScopeNameValue.Default;
                    break;
                default:
                    mode = ImeMode.Inherit;
                    break;
            }
            return scope;
        }

        internal void ApplyImeMode()
        {
            // Nothing is done without a control or a window handle, or while the control reports
            // IsInitialized.
            if (this.spreadControl == null || !this.spreadControl.IsHandleCreated || this.spreadControl.IsInitialized)
                return;

            // The original scope is kept in scope to choose the branch below, and the mapped scope
            // is the one given to the window.
            InputScopeNameValue inputScope = GetActiveInputScope();
            InputScopeNameValue scope = inputScope;
            ImeMode imeMode = ImeMode.Inherit;
            if (inputScope != InputScopeNameValue.Default)
                inputScope = MapInputScopeToImeMode(inputScope, ref imeMode);

            NativeMethods2.SetInputScope(this.spreadControl.Handle, inputScope);

            // With a Default scope, the control's effective IME mode is reapplied only when
            // AutoImeMode is on and that mode is not NoControl. Otherwise the mode taken from the
            // scope is applied unless it is Inherit; for example, Url applies Alpha.
            if (scope == InputScopeNameValue.Default)
            {
                if (autoImeEnabled && this.spreadControl.GetEffectiveImeMode() != ImeMode.NoControl)
                {
                    this.spreadControl.ApplyImeMode(this.spreadControl.GetEffectiveImeMode());
                }
            }
            else
            {
                if (imeMode != ImeMode.Inherit)
                    this.spreadControl.ApplyImeMode(imeMode);
            }
        }

        private InputScopeNameValue GetActiveInputScope()
        {
            // Starts from the control's input scope and replaces it with the active cell style's
            // scope when the style sets one. The value ushort.MaxValue marks a scope as not set.
            InputScopeNameValue value = this.spreadControl.InputScope;

            SheetView ArSheet = this.GetActiveWorkbook().GetSheetView();
            if (ArSheet != null)
            {
                StyleExtendData style = ArSheet.GetCellStyle(ArSheet.ActiveRowIndex, ArSheet.ActiveColumnIndex);
                if (style != null && (int)style.InputScope != ushort.MaxValue)
                {
                    value = style.InputScope;
                }
            }

            return value;
        }

        /// <summary>
        /// Scrolls the active row pane when the cursor lies over the active cell. It does nothing
        /// when the cursor bounds have Y 0 or no sheet is shown. It finds the active row's band and
        /// the active column's segment in the active panes and treats the first row band as the
        /// header.
        /// </summary>
        internal void ActivateNoteUnderCursor()
        {
            Rectangle rect = NativeMessages.GetCursorBounds();
            if (rect.Y == 0)
            {
                return;
            }
            int r1 = this.GetActiveRowPaneIndex();
            int c1 = this.GetActiveColumnPaneIndex();
            SheetView sheet = this.GetSheetView();
            if (sheet != null)
            {
                RowSegmentList rows = this.GetRowPane(r1, true);
                ColumnSegmentList cols = this.GetColumnPane(c1, true);
                BandRange rSelected = null;
                ColumnSegment cSelected = null;
                BandRange rHeader = null;
                if (rows != null && rows.Count > 0)
                {
                    for (int i = 0; i < rows.Count; i++)
                    {
                        if (rows[i].Origin == sheet.ActiveRowIndex)
                        {
                            rSelected = rows[i];
                            break;
                        }
                    }
                    // The first band of the pane is the header reference, and the active row is
                    // never taken from it.
                    rHeader = rows[0];
                }
                if (cols != null && cols.Count > 0)
                {
                    for (int i = 0; i < cols.Count; i++)
                    {
                        if (cols[i].Index == sheet.ActiveColumnIndex)
                        {
                            cSelected = cols[i];
                            break;
                        }
                    }
                }
                if (cSelected != null && rSelected != null && rSelected != rHeader)
                {
                    Rectangle activeCellPos = new Rectangle(cSelected.Start, rSelected.Start, cSelected.Width, rSelected.Count);
                    Rectangle mousePos = this.spreadControl.RectangleToClient(rect);
                    if (mousePos.IntersectsWith(activeCellPos))
                    {
                        // yDiff is half the distance from the header band's start to the cursor.
                        // For example, a header at 0 and a cursor at Y 30 give 15. With an active
                        // row band of count 20, yDiff is below 20, so the active row itself is
                        // chosen.
                        int yDiff = (mousePos.Y - rHeader.Start) / 2;
                        if (yDiff > 0)
                        {
                            int closestRow = -1;
                            if (yDiff < rSelected.Count)
                            {
                                closestRow = rSelected.Origin;
                            }
                            else
                            {
                                // Otherwise the first band after the header whose distance above
                                // the active row's start is less than yDiff is chosen.
                                for (int i = 1; i < rows.Count; i++)
                                {
                                    if ((rSelected.Start - rows[i].Start) < yDiff)
                                    {
                                        closestRow = rows[i].Origin;
                                        break;
                                    }
                                }
                            }
                            // A chosen row of 0 or -1 causes no scrolling.
                            if (closestRow > 0)
                            {
                                // In touch or selection-border mode with no editor open, selection
                                // painting is refreshed before and after scrolling.
                                if (this.IsTouchStatus || PaintSelectionBorder)
                                {
                                    if (this.editorControl == null)
                                        GetActiveWorkbook().RefreshSelectionPaint();
                                }
                                // An open drop-down is closed before the viewport moves.
                                if (this.spreadControl.toolStripDropDown != null)
                                {
                                    this.spreadControl.toolStripDropDown.Close();
                                }
                                // Scrolls the active row pane so that the chosen row becomes its
                                // top row.
                                this.ScrollViewport(r1, closestRow, 0, true, true, false);
                                if (this.IsTouchStatus || PaintSelectionBorder)
                                {
                                    if (this.editorControl == null)
                                        GetActiveWorkbook().RefreshSelectionPaint();
                                }
                            }
                        }
                    }
                }
            }
        }
        private bool PaintSelectionBorder
        {
            get
            {
                return this.spreadControl.PaintSelectionBorder;
            }
        }

        /// <summary>
        /// Determines whether to allow IME on the cell editor.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected internal virtual void SetAutoImeMode()
        {
            // The IME is left alone while the control reports IsInitialized or has no window
            // handle.
            if (this.spreadControl.IsInitialized || !this.spreadControl.IsHandleCreated)
            {
                return;
            }

            SheetView ActiveSheet = GetActiveWorkbook().GetSheetView();
            System.Windows.Forms.ImeMode? newValue = null;
            System.Windows.Forms.ImeMode ime = ImeMode.Inherit;
            ImeSentenceMode newSentence = ImeSentenceMode.Inherit;
            ImeSentenceMode ime2 = ImeSentenceMode.Inherit;

            // The cell's IME settings count only with AutoImeMode on and an active sheet.
            // Otherwise ime stays Inherit, and the else branch below restores the saved mode.
            if (autoImeEnabled && ActiveSheet != null)
            {
                var style = ActiveSheet.GetStyleFormat(ActiveSheet.ActiveRowIndex, ActiveSheet.ActiveColumnIndex, true);
                // The sentence mode comes from the cell style, and Inherit leaves it unset.
                ImeSentenceMode imeSentenceMode = CellPainter.GetImeSentenceMode(ref style);
                if (imeSentenceMode != ImeSentenceMode.Inherit)
                {
                    newSentence = imeSentenceMode;
                }

                ImeMode im;
                DataValidationManager dvm = ActiveSheet.ValidationsInternal;
                // Data validation on the active cell wins when its IME mode is not NoControl, and
                // the cell style is used otherwise. The validation mode is cast to the Windows
                // Forms enum by its numeric value.
                if (dvm != null && dvm.Count > 0)
                {
                    GrapeCity.Spreadsheet.DataValidation dataValidation = ((GrapeCity.Spreadsheet.DataValidations)dvm)[ActiveSheet.ActiveRowIndex, ActiveSheet.ActiveColumnIndex];
                    if (dataValidation != null && dataValidation.IMEMode != GrapeCity.Spreadsheet.ImeMode.NoControl)
                        im = (ImeMode)dataValidation.IMEMode;
                    else
                        im = CellPainter.GetImeMode(ref style);
                }
                else
                    im = CellPainter.GetImeMode(ref style);

                if (im != ImeMode.Inherit)
                {
                    ime = im;
                }
            }


            // When the IME is disabled and the active sentence mode is NoControl, the active
            // sentence mode is set back to the control's current one.
            if (ime == ImeMode.Disable && this.spreadControl.ActiveImeSentenceMode == ImeSentenceMode.NoControl)
            {
                this.spreadControl.ActiveImeSentenceMode = this.spreadControl.CurrentSentenceMode;
            }
            // Before switching to the cell's own mode, the control's effective mode is saved once,
            // unless the control is NoControl or a mode is already saved. Leaving for a cell
            // without a mode applies the saved mode, or NoControl for a NoControl control, and
            // clears it. For example, a control in Hiragana entering an Alpha cell saves Hiragana
            // and applies Alpha, and the next plain cell applies Hiragana again.
            if (ime != ImeMode.Inherit)
            {
                if (this.spreadControl.ImeMode != ImeMode.NoControl && !this.spreadControl.PreviousImeMode.HasValue)
                {
                    this.spreadControl.PreviousImeMode = new System.Windows.Forms.ImeMode?(this.spreadControl.GetEffectiveImeMode());
                }
                newValue = new System.Windows.Forms.ImeMode?(ime);
            }
            else
            {
                newValue = this.spreadControl.ImeMode == System.Windows.Forms.ImeMode.NoControl ?
                    new System.Windows.Forms.ImeMode?(ImeMode.NoControl) : this.spreadControl.PreviousImeMode;

                this.spreadControl.PreviousImeMode = null;
            }

            // With nothing saved and no cell mode, newValue is null and the IME mode is left as it
            // is.
            if (newValue.HasValue)
            {
                this.spreadControl.ApplyImeMode(newValue.Value);
            }
            // Unless the IME ends up disabled, a focused control whose sentence mode is unknown
            // (0) or uncontrolled reads it from the window. The cell's sentence mode is then
            // resolved, with ime2 starting as Inherit.
            if (this.spreadControl.GetEffectiveImeMode() != System.Windows.Forms.ImeMode.Disable)
            {
                if (this.spreadControl.Focused && (this.spreadControl.CurrentImeSentenceMode == 0 || (this.spreadControl.ActiveImeSentenceMode == ImeSentenceMode.NoControl && (this.spreadControl.ImeSentenceMode == ImeSentenceMode.NoControl || this.spreadControl.ImeSentenceMode == ImeSentenceMode.Inherit))))
                    this.spreadControl.CurrentImeSentenceMode = spreadImeHelper.GetImeSentenceMode(this.spreadControl.Handle);
                ResolveImeSentenceMode(newSentence, ref ime2);
            }
        }
    }
}

/*
 * Sheet-level sizing, border, label, error-text and row-visibility operations, most of which turn
 * a view row or column index into a model index with GetModelRowFromViewRow or
 * GetModelColumnFromViewColumn before reading or writing an axis model or the data model.
 * Row-height and column-width setters write through WorksheetAxisModel.SetSizeInternal when the
 * axis is that type, and otherwise through plain SetSize. They then pass the index, old size and
 * new size to the notes and control containers. The outline and inside border methods walk every
 * cell of a range and rebuild each touched cell's border from the template border, side by side.
 * Row visibility checks group state first, then either the worksheet's hidden-row bits or the axis
 * flag combined with collapsed range groups.
 */
namespace FarPoint.Win.Spread
{
    using FarPoint.Win;
    using FarPoint.Win.Spread.CellType;
    using FarPoint.Win.Spread.DrawingSpace;
    using FarPoint.Win.Spread.DrawingSpace.Internal;
    using FarPoint.Win.Spread.Model;
    using GrapeCity.Spreadsheet;
    using GrapeCity.Spreadsheet.Win;
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using System.Runtime.Serialization;
    using System.ComponentModel.Design.Serialization;
    using FarPoint.Win.Spread.Design;

    public partial class SheetView : Component, ISerializeSupport, ISerializeSettings, ISerializeStyles, ISerializeData, ISerializePresentation2, ISerializePresentation, ISerializable, IDeserializationCallback, ISupportInitialize, IFilterSupport, ISerializeDrawing, ICloneable, IRangeGroupSupport, IDisposable, ISerializeSupport3, ISerializeStyles2, IImportState, ICustomTypeDescriptor
    {
        /// <summary>
        /// Row-side cache, built on first read and reused afterwards; GetCellReference links the
        /// column-side cache to it, so the two are created together on that first call.
        /// </summary>
        internal LinearRangeAxisCache CachedLinearRangeAxisManager
        {
            get
            {
                if (this.rowHeaderCache == null)
                {
                    this.rowHeaderCache = new LinearRangeAxisCache(this);
                }
                return this.rowHeaderCache;
            }
        }

        /// <summary>
        /// Maps a point (x, y) to the cell under it. The first call builds the column cache with
        /// the current ScaleDimensionX and hands it to the row cache through m_a. Later calls only
        /// write the current scale into p_b, so a zoom change between calls is picked up without
        /// rebuilding.
        /// </summary>
        public CellReference GetCellReference(int x, int y)
        {
            if (this.columnHeaderCache == null)
            {
                this.columnHeaderCache = new LinearRangeAxisCache(this, true, this.ScaleDimensionX);
                this.CachedLinearRangeAxisManager.m_a(this.columnHeaderCache);
            }
            else
            {
                this.columnHeaderCache.p_b = this.ScaleDimensionX;
            }
            // num and num2 receive the column locate results and num3 and num4 the row results;
            // only num and num3 reach the returned reference.
            int num = 0;
            int num2 = 0;
            int num3 = 0;
            int num4 = 0;
            SpreadShapesContainer.LocateColumnInSheet(this.RalraNo, this, this.columnHeaderCache, this.ScaleDimensionX, x, ref num, ref num2, false);
            SpreadShapesContainer.LocateRowInSheet(this.RalraNo, this, this.columnHeaderCache, this.ScaleDimensionX, y, ref num3, ref num4, false);
            // CellReference takes the row first, so num3 (row) comes before num (column).
            return new CellReference(num3, num);
        }

        /// <summary>
        /// Height of a view row in pixels, including the preview row. The axis size is read for the
        /// model row and counts as 0 when the row is hidden, unless ignoreVisible is set. The
        /// preview height is then added to any row that is not a group row. Example: axis size 20,
        /// preview visible with Height 15 and not a group row gives 35. The same row hidden and not
        /// ignored gives 0 + 15 = 15.
        /// </summary>
        internal int GetRowHeightForView(int row, bool ignoreVisible)
        {
            int modelRowFromViewRow = this.GetModelRowFromViewRow(row);
            bool flag = ignoreVisible || this.rowAxisModel.GetVisible(modelRowFromViewRow);
            int num2 = flag ? this.rowAxisModel.GetSize(modelRowFromViewRow) : 0;
            bool flag2 = false;
            // IsGroup is asked with the view row, not the model row, because group rows are
            // addressed by view position.
            if (this.Models.Data is IGroupSupport)
            {
                flag2 = ((IGroupSupport)this.Models.Data).IsGroup(row);
            }
            if (this.PreviewRowInfo.Visible && !flag2)
            {
                num2 += this.PreviewRowInfo.Height;
            }
            return num2;
        }

        /// <summary>
        /// Measures how tall the preview text for a row is. It returns 0 when the preview is off,
        /// and 15 when the preview column is past the last column or the final text is empty.
        /// Otherwise it measures the text, wrapped at the PrintInfo.bf width, in the preview font
        /// and rounds to the nearest pixel.
        /// </summary>
        internal int MeasurePreviewRowHeight(Graphics g, int row)
        {
            if (!this.PreviewRowInfo.Visible)
            {
                return 0;
            }
            int columnIndex = this.PreviewRowInfo.ColumnIndex;
            int defaultHeight = 15;
            // Only the upper bound is checked; a preview column of ColumnCount or more falls back
            // to the fixed 15-pixel height.
            if (columnIndex > (this.ColumnCount - 1))
            {
                return defaultHeight;
            }
            object value = this.GetValue(row, columnIndex);
            string previewRowContent = string.Empty;
            if (value != null)
            {
                // The value is turned into display text with the cell's own cell type. Without
                // one, it falls back to the active skin's renderer when that is a cell type, then
                // to UniversalCellType in flatten-style mode, and otherwise to a shared
                // GeneralCellType.
                ICellType cellType = this.GetCellType(row, columnIndex);
                if (cellType == null)
                {
                    cellType = this.RalraNo.ActiveSkin.Renderer as ICellType;
                    if (cellType == null)
                    {
                        if (this.RalraNo.Workbook.IsFlattenStyleMode())
                        {
                            cellType = UniversalCellType.Instance;
                        }
                        else
                        {
                            // generalCell is created on first need and the same instance is reused
                            // on later calls that reach this fallback.
                            if (generalCell == null)
                            {
                                generalCell = new GeneralCellType();
                            }
                            cellType = generalCell;
                        }
                    }
                }
                previewRowContent = cellType.Format(value);
            }
            if (this.RalraNo != null)
            {
                // Handlers of PreviewRowFetch may replace the text; whatever they leave in
                // PreviewRowContent is what gets measured, so a handler that clears it yields the
                // default 15.
                PreviewRowFetchEventArgs e = new PreviewRowFetchEventArgs(this.RalraNo.ActiveView, row, previewRowContent);
                this.RalraNo.RaisePreviewRowFetch(e);
                previewRowContent = e.PreviewRowContent;
            }
            if (string.IsNullOrEmpty(previewRowContent))
            {
                return defaultHeight;
            }
            // Font order is the preview font, then the owning control's font, then
            // Control.DefaultFont when there is no owner.
            Font font = this.PreviewRowInfo.Font;
            if (font == null)
            {
                if (this.RalraNo != null)
                {
                    font = this.RalraNo.Font;
                }
                else
                {
                    font = Control.DefaultFont;
                }
            }
            // The float width is truncated to an int before it is used as the wrap width for
            // MeasureString.
            int widthLimitation = (int) this.PrintInfo.bf;
            SizeF size = g.MeasureString(previewRowContent, font, widthLimitation);
            // Vertical padding is added only when it is positive. Adding 0.5 before the int cast
            // rounds the result: a height of 30.4 with padding 4 gives 34.9, which becomes 34, and
            // 30.6 with no padding gives 31.1, which becomes 31.
            if (this.PreviewRowInfo.Padding.Vertical > 0)
            {
                return (int) ((size.Height + this.PreviewRowInfo.Padding.Vertical) + 0.5);
            }
            return (int) (size.Height + 0.5);
        }

        /// <summary>
        /// Sets a view row's height in pixels. A new value is stored on the model row. When the
        /// value equals the stored size on a worksheet axis outside initialization, the call is
        /// treated as a visibility request instead: a height already 0 set to 0 hides the row, and
        /// a positive unchanged height shows it. That path returns before the containers are told
        /// anything.
        /// </summary>
        public void SetRowHeight(int row, int value)
        {
            int modelRowFromViewRow = this.GetModelRowFromViewRow(row);
            int size = this.rowAxisModel.GetSize(modelRowFromViewRow);
            if (size != value)
            {
                WorksheetAxisModel model = this.rowAxisModel as WorksheetAxisModel;
                if (model != null)
                {
                    // Worksheet axes go through SetSizeInternal with fixed flags; any other axis
                    // model gets the plain SetSize.
                    model.SetSizeInternal(modelRowFromViewRow, value, false, true, false);
                }
                else
                {
                    this.rowAxisModel.SetSize(modelRowFromViewRow, value);
                }
            }
            else if (!this.isInitializing && (this.rowAxisModel is WorksheetAxisModel))
            {
                this.SetRowVisible(row, value > 0);
                return;
            }
            // Notes and embedded controls receive the view row with the old and new size. This
            // runs after a real change, and also for an unchanged value during initialization or
            // on a non-worksheet axis.
            this.NotesContainer.m_i(row, size, value);
            this.ControlContainer.m_am(row, size, value);
        }

        /// <summary>
        /// Applies SetRowHeight to count rows starting at row. A row of -1 makes exactly one call
        /// with -1 whatever count is, and a count of 0 or less makes no calls. Example: row 3 with
        /// count 2 sets rows 3 and 4.
        /// </summary>
        public void SetMultipleRowHeights(int row, int count, int value)
        {
            for (int i = row; i < (row + ((row == -1) ? 1 : count)); i++)
            {
                this.SetRowHeight(i, value);
            }
        }
        /// <summary>
        /// Draws a border only on the outer edge of a range; cells that lie on no edge are left
        /// alone. With a ComplexBorder template, each edge cell keeps the sides it already has from
        /// an existing ComplexBorder, and only its outer sides plus the template's diagonal
        /// settings are replaced. With any other template, each edge cell gets a fresh border of
        /// the same kind with only its outer sides drawn, which discards its previous border. A
        /// null range or null border does nothing.
        /// </summary>
        public virtual void SetOutlineBorder(CellRange cr, IBorder border)
        {
            if (!(cr == null) && (border != null))
            {
                int row = cr.Row;
                int column = cr.Column;
                int rowCount = cr.RowCount;
                int columnCount = cr.ColumnCount;
                ComplexBorderSide topSide = null;
                ComplexBorderSide bottomSide = null;
                ComplexBorderSide rightSide = null;
                ComplexBorderSide leftSide = null;
                // Stays ComplexBorderSide.Empty with no diagonal flags unless the template is a
                // ComplexBorder.
                ComplexBorderSide diagonal = ComplexBorderSide.Empty;
                bool hasDiagonalUp = false;
                bool hasDiagonalDown = false;
                bool drawLeft = true;
                bool drawRight = true;
                bool drawTop = true;
                bool drawBottom = true;
                if (border is ComplexBorder)
                {
                    ComplexBorder border2 = (ComplexBorder)border;
                    diagonal = border2.Diagonal;
                    hasDiagonalUp = border2.DiagonalUp;
                    hasDiagonalDown = border2.DiagonalDown;
                }
                else
                {
                    drawLeft = true;
                    drawRight = true;
                    drawBottom = true;
                    drawTop = true;
                }
                // A columnCount of -1 means whole rows, so the range widens to every column.
                // rowCount is checked only when columnCount is not -1. If both are -1, rowCount
                // stays -1 and the row loop runs zero times.
                if (columnCount == -1)
                {
                    column = 0;
                    columnCount = this.ColumnCount;
                }
                else if (rowCount == -1)
                {
                    row = 0;
                    rowCount = this.RowCount;
                }
                for (int i = row; i < (row + rowCount); i++)
                {
                    for (int j = column; j < (column + columnCount); j++)
                    {
                        bool changed = false;
                        if (border is ComplexBorder)
                        {
                            // An existing ComplexBorder supplies the starting sides so non-edge
                            // sides survive; any other existing border starts from all-null sides.
                            if (this.Cells[i, j].Border is ComplexBorder)
                            {
                                topSide = ((ComplexBorder)this.Cells[i, j].Border).Top;
                                bottomSide = ((ComplexBorder)this.Cells[i, j].Border).Bottom;
                                rightSide = ((ComplexBorder)this.Cells[i, j].Border).Right;
                                leftSide = ((ComplexBorder)this.Cells[i, j].Border).Left;
                            }
                            else
                            {
                                topSide = null;
                                bottomSide = null;
                                rightSide = null;
                                leftSide = null;
                            }
                            if (i == row)
                            {
                                topSide = ((ComplexBorder)border).Top;
                                changed = true;
                            }
                            if (j == column)
                            {
                                leftSide = ((ComplexBorder)border).Left;
                                changed = true;
                            }
                            // For the anchor row of a span, the bottom edge is judged by where the
                            // merged cell ends, not by its own row. Example: range rows 0 to 4
                            // (rowCount 5) with a span anchored at row 3 and RowCount 2 gives 0 +
                            // 5 - 2 = 3, so row 3 takes the bottom side. Cells that are not a span
                            // anchor use the plain last-row test.
                            CellRange spanCell = this.GetSpanCell(i, j);
                            if ((spanCell != null) && (i == spanCell.Row))
                            {
                                if (i == ((row + rowCount) - spanCell.RowCount))
                                {
                                    bottomSide = ((ComplexBorder)border).Bottom;
                                    changed = true;
                                }
                            }
                            else if (i == ((row + rowCount) - 1))
                            {
                                bottomSide = ((ComplexBorder)border).Bottom;
                                changed = true;
                            }
                            // The same span rule for the right edge: an anchor takes the right
                            // side when its span reaches the range's last column.
                            if ((spanCell != null) && (j == spanCell.Column))
                            {
                                if (j == ((column + columnCount) - spanCell.ColumnCount))
                                {
                                    rightSide = ((ComplexBorder)border).Right;
                                    changed = true;
                                }
                            }
                            else if (j == ((column + columnCount) - 1))
                            {
                                rightSide = ((ComplexBorder)border).Right;
                                changed = true;
                            }
                            if (changed)
                            {
                                // Only cells on at least one edge are rewritten, so interior cells
                                // keep whatever border they had.
                                this.Cells[i, j].Border = new ComplexBorder(leftSide, topSide, rightSide, bottomSide, diagonal, hasDiagonalUp, hasDiagonalDown);
                            }
                            changed = false;
                        }
                        else
                        {
                            // All four flags are cleared for each cell so the sides chosen for one
                            // cell do not carry over to the next.
                            drawLeft = false;
                            drawRight = false;
                            drawBottom = false;
                            drawTop = false;
                            if (i == row)
                            {
                                drawTop = true;
                                changed = true;
                            }
                            if (j == column)
                            {
                                drawLeft = true;
                                changed = true;
                            }
                            CellRange spanCell = this.GetSpanCell(i, j);
                            if ((spanCell != null) && (i == spanCell.Row))
                            {
                                if (i == ((row + rowCount) - spanCell.RowCount))
                                {
                                    drawBottom = true;
                                    changed = true;
                                }
                            }
                            else if (i == ((row + rowCount) - 1))
                            {
                                drawBottom = true;
                                changed = true;
                            }
                            if ((spanCell != null) && (j == spanCell.Column))
                            {
                                if (j == ((column + columnCount) - spanCell.ColumnCount))
                                {
                                    drawRight = true;
                                    changed = true;
                                }
                            }
                            else if (j == ((column + columnCount) - 1))
                            {
                                drawRight = true;
                                changed = true;
                            }
                            if (changed)
                            {
                                // Only LineBorder, RoundedLineBorder, BevelBorder and EmptyBorder
                                // are rebuilt with per-side flags. Any other IBorder leaves the
                                // cell unchanged, and EmptyBorder replaces the whole border
                                // whatever the flags say.
                                if (border is LineBorder)
                                {
                                    LineBorder border4 = (LineBorder)border;
                                    this.Cells[i, j].Border = new LineBorder(border4.Color, border4.Thickness, drawLeft, drawTop, drawRight, drawBottom);
                                }
                                else if (border is RoundedLineBorder)
                                {
                                    RoundedLineBorder border5 = (RoundedLineBorder)border;
                                    this.Cells[i, j].Border = new RoundedLineBorder(border5.Color, border5.Thickness, drawLeft, drawTop, drawRight, drawBottom);
                                }
                                else if (border is BevelBorder)
                                {
                                    BevelBorder border6 = (BevelBorder)border;
                                    this.Cells[i, j].Border = new BevelBorder(border6.Type, border6.Highlight, border6.Shadow, border6.Thickness, drawLeft, drawTop, drawRight, drawBottom);
                                }
                                else if (border is EmptyBorder)
                                {
                                    this.Cells[i, j].Border = new EmptyBorder();
                                }
                            }
                            changed = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Draws a border only on the lines between cells inside a range, so every side that faces
        /// the range's outer edge is left off. With a ComplexBorder template, inward sides replace
        /// those of the cell's existing ComplexBorder and the rest are kept, but the new border is
        /// built from the four sides only. Other template kinds get a fresh border with just the
        /// inward sides drawn. Spans are not considered here.
        /// </summary>
        public virtual void SetInsideBorder(CellRange cr, IBorder border)
        {
            if (!(cr == null) && (border != null))
            {
                int row = cr.Row;
                int column = cr.Column;
                int rowCount = cr.RowCount;
                int columnCount = cr.ColumnCount;
                ComplexBorderSide topSide = null;
                ComplexBorderSide bottomSide = null;
                ComplexBorderSide rightSide = null;
                ComplexBorderSide leftSide = null;
                bool drawTop = true;
                bool drawBottom = true;
                bool drawLeft = true;
                bool drawRight = true;
                // Same range widening as SetOutlineBorder: -1 columns means whole rows, and
                // rowCount is only examined otherwise.
                if (columnCount == -1)
                {
                    column = 0;
                    columnCount = this.ColumnCount;
                }
                else if (rowCount == -1)
                {
                    row = 0;
                    rowCount = this.RowCount;
                }
                for (int i = row; i < (row + rowCount); i++)
                {
                    for (int j = column; j < (column + columnCount); j++)
                    {
                        bool changed = false;
                        if (border is ComplexBorder)
                        {
                            if (this.Cells[i, j].Border is ComplexBorder)
                            {
                                topSide = ((ComplexBorder)this.Cells[i, j].Border).Top;
                                bottomSide = ((ComplexBorder)this.Cells[i, j].Border).Bottom;
                                rightSide = ((ComplexBorder)this.Cells[i, j].Border).Right;
                                leftSide = ((ComplexBorder)this.Cells[i, j].Border).Left;
                            }
                            else
                            {
                                topSide = null;
                                bottomSide = null;
                                rightSide = null;
                                leftSide = null;
                            }
                            // One-column range: the first row takes Bottom, the last takes Top and
                            // middle rows take both. The inner test is false only when the range
                            // is a single cell, so a 1x1 range changes nothing.
                            if ((j == column) && (j == ((column + columnCount) - 1)))
                            {
                                if ((i != row) || (i != ((row + rowCount) - 1)))
                                {
                                    if (i == row)
                                    {
                                        bottomSide = ((ComplexBorder)border).Bottom;
                                        changed = true;
                                    }
                                    else if (i == ((row + rowCount) - 1))
                                    {
                                        topSide = ((ComplexBorder)border).Top;
                                        changed = true;
                                    }
                                    else
                                    {
                                        bottomSide = ((ComplexBorder)border).Bottom;
                                        topSide = ((ComplexBorder)border).Top;
                                        changed = true;
                                    }
                                }
                            }
                            else if ((i == row) && (i == ((row + rowCount) - 1)))
                            {
                                if ((j != column) || (j != ((column + columnCount) - 1)))
                                {
                                    if (j == column)
                                    {
                                        rightSide = ((ComplexBorder)border).Right;
                                        changed = true;
                                    }
                                    else if (j == ((column + columnCount) - 1))
                                    {
                                        leftSide = ((ComplexBorder)border).Left;
                                        changed = true;
                                    }
                                    else
                                    {
                                        rightSide = ((ComplexBorder)border).Right;
                                        leftSide = ((ComplexBorder)border).Left;
                                        changed = true;
                                    }
                                }
                            }
                            else if (i == row)
                            {
                                if (j == column)
                                {
                                    bottomSide = ((ComplexBorder)border).Bottom;
                                    rightSide = ((ComplexBorder)border).Right;
                                    changed = true;
                                }
                                else if (j == ((column + columnCount) - 1))
                                {
                                    bottomSide = ((ComplexBorder)border).Bottom;
                                    leftSide = ((ComplexBorder)border).Left;
                                    changed = true;
                                }
                                else
                                {
                                    bottomSide = ((ComplexBorder)border).Bottom;
                                    leftSide = ((ComplexBorder)border).Left;
                                    rightSide = ((ComplexBorder)border).Right;
                                    changed = true;
                                }
                            }
                            else if (i == ((row + rowCount) - 1))
                            {
                                if (j == column)
                                {
                                    topSide = ((ComplexBorder)border).Top;
                                    rightSide = ((ComplexBorder)border).Right;
                                    changed = true;
                                }
                                else if (j == ((column + columnCount) - 1))
                                {
                                    topSide = ((ComplexBorder)border).Top;
                                    leftSide = ((ComplexBorder)border).Left;
                                    changed = true;
                                }
                                else
                                {
                                    topSide = ((ComplexBorder)border).Top;
                                    leftSide = ((ComplexBorder)border).Left;
                                    rightSide = ((ComplexBorder)border).Right;
                                    changed = true;
                                }
                            }
                            else if (j == column)
                            {
                                topSide = ((ComplexBorder)border).Top;
                                rightSide = ((ComplexBorder)border).Right;
                                bottomSide = ((ComplexBorder)border).Bottom;
                                changed = true;
                            }
                            else if (j == ((column + columnCount) - 1))
                            {
                                topSide = ((ComplexBorder)border).Top;
                                leftSide = ((ComplexBorder)border).Left;
                                bottomSide = ((ComplexBorder)border).Bottom;
                                changed = true;
                            }
                            else
                            {
                                topSide = ((ComplexBorder)border).Top;
                                leftSide = ((ComplexBorder)border).Left;
                                rightSide = ((ComplexBorder)border).Right;
                                bottomSide = ((ComplexBorder)border).Bottom;
                                changed = true;
                            }
                            if (changed)
                            {
                                // Built from the four sides only, with no diagonal arguments.
                                this.Cells[i, j].Border = new ComplexBorder(leftSide, topSide, rightSide, bottomSide);
                            }
                            changed = false;
                        }
                        else
                        {
                            drawTop = false;
                            drawBottom = false;
                            drawLeft = false;
                            drawRight = false;
                            // A single-row range draws Right on its first cell, Left on its last,
                            // and both in between.
                            if ((i == row) && (i == ((row + rowCount) - 1)))
                            {
                                // This guard is false for a 1x1 range, so a single cell gets no
                                // border from this path.
                                if ((j != column) || (j != ((column + columnCount) - 1)))
                                {
                                    if (j == column)
                                    {
                                        drawRight = true;
                                        changed = true;
                                    }
                                    else if (j == ((column + columnCount) - 1))
                                    {
                                        drawLeft = true;
                                        changed = true;
                                    }
                                    else
                                    {
                                        drawRight = true;
                                        drawLeft = true;
                                        changed = true;
                                    }
                                }
                            }
                            else if (i == row)
                            {
                                if (j == column)
                                {
                                    drawBottom = true;
                                    // The j < last test keeps Right off when the range is one
                                    // column wide, because then the first column is also the last.
                                    if (j < ((column + columnCount) - 1))
                                    {
                                        drawRight = true;
                                    }
                                    changed = true;
                                }
                                else if (j == ((column + columnCount) - 1))
                                {
                                    drawBottom = true;
                                    drawLeft = true;
                                    changed = true;
                                }
                                else
                                {
                                    drawBottom = true;
                                    drawLeft = true;
                                    drawRight = true;
                                    changed = true;
                                }
                            }
                            else if (i == ((row + rowCount) - 1))
                            {
                                if (j == column)
                                {
                                    drawTop = true;
                                    // Same one-column guard as on the first row.
                                    if (j < ((column + columnCount) - 1))
                                    {
                                        drawRight = true;
                                    }
                                    changed = true;
                                }
                                else if (j == ((column + columnCount) - 1))
                                {
                                    drawTop = true;
                                    drawLeft = true;
                                    changed = true;
                                }
                                else
                                {
                                    drawTop = true;
                                    drawLeft = true;
                                    drawRight = true;
                                    changed = true;
                                }
                            }
                            else if (j == column)
                            {
                                drawTop = true;
                                drawRight = true;
                                drawBottom = true;
                                changed = true;
                            }
                            else if (j == ((column + columnCount) - 1))
                            {
                                drawTop = true;
                                drawLeft = true;
                                drawBottom = true;
                                changed = true;
                            }
                            else
                            {
                                drawTop = true;
                                drawLeft = true;
                                drawRight = true;
                                drawBottom = true;
                                changed = true;
                            }
                            // Same four-kind dispatch as in SetOutlineBorder; other IBorder types
                            // leave the cell as it was.
                            if (changed)
                            {
                                if (border is LineBorder)
                                {
                                    LineBorder border4 = (LineBorder)border;
                                    this.Cells[i, j].Border = new LineBorder(border4.Color, border4.Thickness, drawLeft, drawTop, drawRight, drawBottom);
                                }
                                else if (border is RoundedLineBorder)
                                {
                                    RoundedLineBorder border5 = (RoundedLineBorder)border;
                                    this.Cells[i, j].Border = new RoundedLineBorder(border5.Color, border5.Thickness, drawLeft, drawTop, drawRight, drawBottom);
                                }
                                else if (border is BevelBorder)
                                {
                                    BevelBorder border6 = (BevelBorder)border;
                                    this.Cells[i, j].Border = new BevelBorder(border6.Type, border6.Highlight, border6.Shadow, border6.Thickness, drawLeft, drawTop, drawRight, drawBottom);
                                }
                                else if (border is EmptyBorder)
                                {
                                    this.Cells[i, j].Border = new EmptyBorder();
                                }
                            }
                            changed = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns a cell's error text. View indexes are checked against the data model's row and
        /// column counts and throw ArgumentOutOfRangeException, named "row" or "column", when out
        /// of range. They are then mapped to model indexes for the lookup. A data model without
        /// IErrorTextSupport yields an empty string.
        /// </summary>
        public string GetCellErrorText(int rowIndex, int columnIndex)
        {
            if ((rowIndex < 0) || (rowIndex >= this.dataModel.RowCount))
            {
                throw new ArgumentOutOfRangeException("row", rowIndex, string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidRowIndex6"), (this.dataModel.RowCount - 1).ToString()));
            }
            if ((columnIndex < 0) || (columnIndex >= this.dataModel.ColumnCount))
            {
                throw new ArgumentOutOfRangeException("column", columnIndex, string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidColumnIndex6"), (this.dataModel.ColumnCount - 1).ToString()));
            }
            int modelRowFromViewRow = this.GetModelRowFromViewRow(rowIndex);
            int modelColumnFromViewColumn = this.GetModelColumnFromViewColumn(columnIndex);
            IErrorTextSupport errorTextSupport = this.DataModel as IErrorTextSupport;
            if (errorTextSupport != null)
            {
                return errorTextSupport.GetCellErrorText(modelRowFromViewRow, modelColumnFromViewColumn);
            }
            return string.Empty;
        }

        /// <summary>
        /// Same checks and mapping as GetCellErrorText. When the data model lacks IErrorTextSupport
        /// the text is dropped with no error.
        /// </summary>
        public void SetCellErrorText(int rowIndex, int columnIndex, string errorText)
        {
            if ((rowIndex < 0) || (rowIndex >= this.dataModel.RowCount))
            {
                throw new ArgumentOutOfRangeException("row", rowIndex, string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidRowIndex6"), (this.dataModel.RowCount - 1).ToString()));
            }
            if ((columnIndex < 0) || (columnIndex >= this.dataModel.ColumnCount))
            {
                throw new ArgumentOutOfRangeException("column", columnIndex, string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidColumnIndex6"), (this.dataModel.ColumnCount - 1).ToString()));
            }
            int modelRowFromViewRow = this.GetModelRowFromViewRow(rowIndex);
            int modelColumnFromViewColumn = this.GetModelColumnFromViewColumn(columnIndex);
            IErrorTextSupport errorTextSupport = this.DataModel as IErrorTextSupport;
            if (errorTextSupport != null)
            {
                errorTextSupport.SetCellErrorText(modelRowFromViewRow, modelColumnFromViewColumn, errorText);
            }
        }

        /// <summary>
        /// Row-level error text, with the same bounds check and view-to-model mapping, returning
        /// empty when the data model cannot store error text.
        /// </summary>
        public string GetRowErrorText(int rowIndex)
        {
            if ((rowIndex < 0) || (rowIndex >= this.dataModel.RowCount))
            {
                throw new ArgumentOutOfRangeException("row", rowIndex, string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidRowIndex6"), (this.dataModel.RowCount - 1).ToString()));
            }
            int modelRowFromViewRow = this.GetModelRowFromViewRow(rowIndex);
            IErrorTextSupport errorTextSupport = this.DataModel as IErrorTextSupport;
            if (errorTextSupport != null)
            {
                return errorTextSupport.GetRowErrorText(modelRowFromViewRow);
            }
            return string.Empty;
        }

        /// <summary>
        /// Stores row error text on the model row; the call does nothing when the data model lacks
        /// IErrorTextSupport.
        /// </summary>
        public void SetRowErrorText(int rowIndex, string errorText)
        {
            if ((rowIndex < 0) || (rowIndex >= this.dataModel.RowCount))
            {
                throw new ArgumentOutOfRangeException("row", rowIndex, string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidRowIndex6"), (this.dataModel.RowCount - 1).ToString()));
            }
            int modelRowFromViewRow = this.GetModelRowFromViewRow(rowIndex);
            IErrorTextSupport errorTextSupport = this.DataModel as IErrorTextSupport;
            if (errorTextSupport != null)
            {
                errorTextSupport.SetRowErrorText(modelRowFromViewRow, errorText);
            }
        }

        /// <summary>
        /// Row-header label as text, through the generic reader with T = string.
        /// </summary>
        public string GetRowLabel(int row, int column)
        {
            return this.GetRowHeaderValue<string>(row, column);
        }

        /// <summary>
        /// Reads a row-header cell. A view row with no model row (negative) gives null. A stored
        /// value becomes its ToString() for string, or is cast with as for other T, giving null
        /// when the type does not match. When nothing is stored, the auto-text column shows
        /// GetRowAutoText for the view row. If AutoTextIndex is outside 0 to ColumnCount - 1, the
        /// last header column is used instead. Example: 3 header columns with AutoTextIndex -1 puts
        /// auto text in column 2. Other empty cells give "" for string and null for other T.
        /// </summary>
        internal T GetRowHeaderValue<T>(int row, int column) where T: class
        {
            int modelRowFromViewRow = this.GetModelRowFromViewRow(row);
            if (modelRowFromViewRow < 0)
            {
                return default(T);
            }
            object value = this.RowHeaderDataModel.GetValue(modelRowFromViewRow, column);
            if (value != null)
            {
                return ((typeof(T) == typeof(string)) ? value.ToString() : value) as T;
            }
            if ((this.RowHeader.AutoTextIndex == column) || (((this.RowHeader.AutoTextIndex < 0) || (this.RowHeader.AutoTextIndex >= this.RowHeader.ColumnCount)) && (column == (this.RowHeader.ColumnCount - 1))))
            {
                return this.GetRowAutoText(row) as T;
            }
            return ((typeof(T) == typeof(string)) ? "" : null) as T;
        }

        public void SetRowLabel(int row, int column, string value)
        {
            int modelRowFromViewRow = this.GetModelRowFromViewRow(row);
            // Null and empty labels are both stored as null, so the cell falls back to auto text
            // when read back through GetRowHeaderValue.
            this.RowHeaderDataModel.SetValue(modelRowFromViewRow, column, (value != null) && (value.Length > 0) ? value : null);
        }

        /// <summary>
        /// Header and footer rows are addressed directly; no view-to-model mapping is applied to
        /// these indexes.
        /// </summary>
        internal bool GetColumnHeaderResizable(int row)
        {
            return this.ColumnHeaderRowAxisModel.GetResizable(row);
        }

        internal bool GetColumnFooterResizable(int row)
        {
            return this.ColumnFooterRowAxisModel.GetResizable(row);
        }

        internal void SetColumnHeaderResizable(int row, bool value)
        {
            this.ColumnHeaderRowAxisModel.SetResizable(row, value);
        }

        internal void SetColumnFooterResizable(int row, bool value)
        {
            this.ColumnFooterRowAxisModel.SetResizable(row, value);
        }

        /// <summary>
        /// Pinned row or column indexes that lie past the frozen area. It returns an empty array
        /// unless calculation is suspended, no row or column view index is set, the data model has
        /// no group support and neither axis has range-group levels. Otherwise it drops the leading
        /// run of entries below the frozen count. Example: pinned {1, 3, 5, 8} with 4 frozen stops
        /// at index 2 and returns {5, 8}.
        /// </summary>
        internal int[] GetPinnedAxisIndexes(bool rows)
        {
            if (((!this.IsCalculationSuspended || this.documentModels.IsAnyColumnViewIndexSet()) || (this.documentModels.IsAnyRowViewIndexSet() || (this.DataModel is IGroupSupport))) || ((((IRangeGroupSupport)this).GetRangeGroupLevels(true) > 0) || (((IRangeGroupSupport)this).GetRangeGroupLevels(false) > 0)))
            {
                return new int[0];
            }
            int[] pinnedRows = rows ? this.AsWorksheet().GetPinnedRows() : this.AsWorksheet().GetPinnedColumns();
            int frozenCount = rows ? this.FrozenRowCount : this.FrozenColumnCount;
            if (frozenCount == 0)
            {
                // With nothing frozen, the worksheet's array is returned as it is, without a copy.
                return pinnedRows;
            }
            int index = 0;
            while (index < pinnedRows.Length)
            {
                if (pinnedRows[index] >= frozenCount)
                {
                    break;
                }
                index++;
            }
            // A scan that reaches the end means every entry is inside the frozen area, so the
            // result is empty.
            if (index < pinnedRows.Length)
            {
                int sourceIndex = index;
                int length = pinnedRows.Length - index;
                int[] destinationArray = new int[length];
                Array.Copy(pinnedRows, sourceIndex, destinationArray, 0, length);
                return destinationArray;
            }
            return new int[0];
        }
        /// <summary>
        /// Resizable flag of the model row behind a view row.
        /// </summary>
        public bool GetRowSizeable(int row)
        {
            int modelRowFromViewRow = this.GetModelRowFromViewRow(row);
            return this.RowAxisModel.GetResizable(modelRowFromViewRow);
        }

        public void SetRowSizeable(int row, bool sizeable)
        {
            int modelRowFromViewRow = this.GetModelRowFromViewRow(row);
            this.RowAxisModel.SetResizable(modelRowFromViewRow, sizeable);
        }


        /// <summary>
        /// Visibility with filters applied; it resolves the model row and goes through
        /// GetRowVisibleInternal, GetRowVisibleFiltered and ComputeRowVisibility.
        /// </summary>
        public virtual bool GetRowVisible(int row)
        {
            return this.GetRowVisibleInternal(row, this.GetModelRowFromViewRow(row));
        }

        /// <summary>
        /// Passes !value as ignoreFilter, so true applies filters and false ignores them.
        /// </summary>
        internal bool GetRowVisibleInverse(int row, bool value)
        {
            return this.GetRowVisibleFiltered(row, this.GetModelRowFromViewRow(row), !value);
        }

        internal bool GetRowVisibleInternal(int row, int modelRow)
        {
            return this.GetRowVisibleFiltered(row, modelRow, false);
        }

        /// <summary>
        /// Passes -1 as the column, so visibility is judged for the whole row.
        /// </summary>
        internal bool GetRowVisibleFiltered(int row, int modelRow, bool ignoreFilter)
        {
            return this.ComputeRowVisibility(row, modelRow, -1, ignoreFilter);
        }

        /// <summary>
        /// Row visibility. View rows outside -1 to RowCount - 1 are hidden. When the data model
        /// supports groups and the row is a group row, a row inside a group or a group footer, that
        /// answer alone decides. Otherwise a worksheet axis answers from the worksheet's hidden-row
        /// bits, and any other axis combines its own flag with collapsed range groups and, unless
        /// filters are ignored, the same hidden-row bits.
        /// </summary>
        internal bool ComputeRowVisibility(int row, int modelRow, int column, bool ignoreFilter)
        {
            if ((row < -1) || (row > (this.RowCount - 1)))
            {
                return false;
            }
            if (this.Models.Data is IGroupSupport)
            {
                FarPoint.Win.Spread.Model.Group group;
                bool isFooter;
                bool parentsExpanded;
                group = ((IGroupSupport)this.Models.Data).GetGroup(row);
                isFooter = false;
                // A row with no group may still be a group footer; its footer's group then decides
                // visibility.
                if (group == null)
                {
                    GroupFooter groupFooter = null;
                    if (this.Models.Data is IGroupFooterSupport)
                    {
                        groupFooter = ((IGroupFooterSupport)this.Models.Data).GetGroupFooter(row);
                    }
                    group = (groupFooter != null) ? groupFooter.Group : null;
                    isFooter = groupFooter != null;
                }
                if (group != null)
                {
                    parentsExpanded = true;
                    // Any collapsed ancestor hides the row, whatever the row's own group state.
                    for (FarPoint.Win.Spread.Model.Group parent = group.Parent; parent != null; parent = parent.Parent)
                    {
                        if (!parent.Expanded)
                        {
                            parentsExpanded = false;
                            break;
                        }
                    }
                    if (!isFooter)
                    {
                        // A group header row needs only expanded ancestors; a data row inside a
                        // group also needs its own group expanded. A footer needs only expanded
                        // ancestors.
                        return (parentsExpanded && ((((IGroupSupport)this.Models.Data).IsGroup(row) || group.Expanded)));
                    }
                    return parentsExpanded;
                }
            }
            if (this.rowAxisModel is WorksheetAxisModel)
            {
                bool rowVisible;
                // When filters are ignored, a row shown on the axis but inside a collapsed range
                // group is hidden at once.
                if (ignoreFilter)
                {
                    rowVisible = this.RowAxisModel.GetVisible(modelRow);
                    if (rowVisible && this.HasCollapsedGroup(row, true))
                    {
                        return false;
                    }
                }
                // Model row -1 cannot index the bits, so the axis flag for -1 is returned
                // directly.
                if (modelRow == -1)
                {
                    return this.rowAxisModel.GetVisible(modelRow);
                }
                // A set bit means hidden, hence the negation; the bit set chosen depends on
                // ignoreFilter.
                return !this.Worksheet.p_i.GetRowVisibilityInternal(ignoreFilter).Get(modelRow);
            }
            bool axisVisible = this.RowAxisModel.GetVisible(modelRow);
            if (!axisVisible)
            {
                return false;
            }
            if (this.HasCollapsedGroup(row, true))
            {
                return false;
            }
            // A model row below 0, or a call that ignores filters, skips the hidden-row bits and
            // returns the axis flag.
            if (!(ignoreFilter || (modelRow < 0)))
            {
                return !this.Worksheet.p_i.GetRowVisibilityInternal(ignoreFilter).Get(modelRow);
            }
            return axisVisible;
        }

        /// <summary>
        /// Only a HideRowFilter counts; with any other filter or no filter this returns false.
        /// </summary>
        internal bool IsRowHiddenByFilter(int row)
        {
            return ((this.rowFilter != null) && (this.rowFilter is HideRowFilter)) && this.rowFilter.IsRowFilteredOut(row);
        }

        /// <summary>
        /// Writes the axis visible flag of the model row behind a view row; groups and filters are
        /// not touched.
        /// </summary>
        public void SetRowVisible(int row, bool visible)
        {
            int modelRowFromViewRow = this.GetModelRowFromViewRow(row);
            this.RowAxisModel.SetVisible(modelRowFromViewRow, visible);
        }
        /// <summary>
        /// Merge policy of the model row behind a view row.
        /// </summary>
        public MergePolicy GetRowMerge(int row)
        {
            int modelRowFromViewRow = this.GetModelRowFromViewRow(row);
            return this.RowAxisModel.GetMergePolicy(modelRowFromViewRow);
        }

        public void SetRowMerge(int row, MergePolicy value)
        {
            int modelRowFromViewRow = this.GetModelRowFromViewRow(row);
            this.RowAxisModel.SetMergePolicy(modelRowFromViewRow, value);
        }

        /// <summary>
        /// Row-header axis size at index, with no view-to-model mapping. A hidden entry gives 0 and
        /// not the default. A visible entry whose stored size is -1 gives defaultSize. Example:
        /// visible, size -1 and default 40 returns 40.
        /// </summary>
        internal int GetAxisSizeOrDefault(int index, int defaultSize)
        {
            int size = this.rowHeaderAxisModel.GetVisible(index) ? this.rowHeaderAxisModel.GetSize(index) : 0;
            if (size != -1)
            {
                return size;
            }
            return defaultSize;
        }

        /// <summary>
        /// Any stored size other than -1 is returned as is, so -1 is the only value replaced by
        /// defaultSize.
        /// </summary>
        internal int GetSizeOrDefault(ISheetAxisModel model, int index, int defaultSize)
        {
            int size = model.GetSize(index);
            if (size != -1)
            {
                return size;
            }
            return defaultSize;
        }

        internal int GetSizeOrFallback(ISheetAxisModel model, int index, int defaultSize)
        {
            int size = model.GetSize(index);
            if (size != -1)
            {
                return size;
            }
            return defaultSize;
        }

        /// <summary>
        /// Writes the row-header axis directly by index, with no view-to-model mapping.
        /// </summary>
        internal void SetAxisSize(int index, int size)
        {
            this.rowHeaderAxisModel.SetSize(index, size);
        }
        /// <summary>
        /// Width of a view column; the second argument is fixed to true.
        /// </summary>
        public int GetColumnWidth(int column)
        {
            return this.GetColumnWidthInternal(column, true);
        }

        /// <summary>
        /// Column width in pixels. Hidden columns give 0. The first visible view column gains extra
        /// width when the data model supports groups: it becomes the larger of 15 pixels per
        /// leading group row and the stored width. rowAxisModel2 is the axis read for column widths
        /// here.
        /// </summary>
        internal int GetColumnWidthInternal(int column, bool value)
        {
            int modelColumnFromViewColumn = this.GetModelColumnFromViewColumn(column);
            int firstVisible = 0;
            int columnCount = this.ColumnCount;
            // Scans for the first view column that is visible; with none hidden this stays 0.
            while (!this.GetColumnVisible(firstVisible) && (firstVisible < columnCount))
            {
                firstVisible++;
            }
            if ((column == firstVisible) && (this.Models.Data is IGroupSupport))
            {
                IGroupSupport data = this.Models.Data as IGroupSupport;
                int groupCount = 0;
                // Counts consecutive group rows from row 0 and stops at the first non-group row or
                // at the data row count. Example: three leading group rows and a stored width of
                // 30 give Max(45, 30) = 45.
                while (data.IsGroup(groupCount))
                {
                    if (groupCount >= this.Models.Data.RowCount)
                    {
                        break;
                    }
                    groupCount++;
                }
                if (this.GetColumnVisible(column))
                {
                    return Math.Max(groupCount * 15, this.rowAxisModel2.GetSize(modelColumnFromViewColumn));
                }
                return 0;
            }
            if (!this.IsColumnVisibleModel(modelColumnFromViewColumn))
            {
                return 0;
            }
            return this.rowAxisModel2.GetSize(modelColumnFromViewColumn);
        }

        /// <summary>
        /// Column counterpart of SetRowHeight, working on rowAxisModel2. An unchanged width outside
        /// initialization becomes a visibility change when rowAxisModel is a WorksheetAxisModel: 0
        /// hides the column and a positive width shows it. Otherwise notes and controls get the
        /// view column with the old and new width through m_h and m_al.
        /// </summary>
        public void SetColumnWidth(int column, int value)
        {
            int modelColumnFromViewColumn = this.GetModelColumnFromViewColumn(column);
            int size = this.rowAxisModel2.GetSize(modelColumnFromViewColumn);
            if (size != value)
            {
                WorksheetAxisModel model = this.rowAxisModel2 as WorksheetAxisModel;
                if (model != null)
                {
                    model.SetSizeInternal(modelColumnFromViewColumn, value, false, true, false);
                }
                else
                {
                    this.rowAxisModel2.SetSize(modelColumnFromViewColumn, value);
                }
            }
            else if (!this.isInitializing && (this.rowAxisModel is WorksheetAxisModel))
            {
                this.SetColumnVisible(column, value > 0);
                return;
            }
            this.NotesContainer.m_h(column, size, value);
            this.ControlContainer.m_al(column, size, value);
        }

        /// <summary>
        /// Same index rule as SetMultipleRowHeights: -1 makes one call with -1, and a count of 0 or
        /// less makes none.
        /// </summary>
        public void SetMultipleColumnWidths(int column, int count, int value)
        {
            for (int i = column; i < (column + ((column == -1) ? 1 : count)); i++)
            {
                this.SetColumnWidth(i, value);
            }
        }

        /// <summary>
        /// Note display style of a cell. Indexes are checked against the data model and throw
        /// ArgumentOutOfRangeException when out of range. The style comes from the CellStyleInfo
        /// carried as extend data in the cell's style format. When no CellStyleInfo is present,
        /// PopupNote is returned.
        /// </summary>
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public NoteStyle GetNoteStyle(int row, int column)
        {
            if ((row < 0) || (row >= this.dataModel.RowCount))
            {
                throw new ArgumentOutOfRangeException("row", row, string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidRowIndex6"), (this.dataModel.RowCount - 1).ToString()));
            }
            if ((column < 0) || (column >= this.dataModel.ColumnCount))
            {
                throw new ArgumentOutOfRangeException("column", column, string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidColumnIndex6"), (this.dataModel.ColumnCount - 1).ToString()));
            }
            StyleFormat styleFormat = this.GetCellStyleFormat(row, column, true);
            object extendData = StyleUtils.GetExtendData(ref styleFormat);
            CellStyleInfo cellStyleInfo = extendData as CellStyleInfo;
            if (cellStyleInfo != null)
            {
                return cellStyleInfo.NoteStyle;
            }
            return NoteStyle.PopupNote;
        }

        [DefaultValue(true), FpDescription("SheetView.AutoUpdateNotes")]
        public bool AutoUpdateNotes
        {
            get
            {
                return this.autoUpdateNotes;
            }
            // Every assignment raises the property-changed notification and records the value in
            // the property array, even when the value is the same.
            set
            {
                this.autoUpdateNotes = value;
                this.FirePropertyChanged("AutoUpdateNotes");
                this.UpdatePropArray("AutoUpdateNotes", this.AutoUpdateNotes);
            }
        }

        /// <summary>
        /// Refreshes notes for a cell through the three-argument overload with true.
        /// </summary>
        public void UpdateNotes(int row, int column)
        {
            this.UpdateNotes(row, column, true);
        }

        /// <summary>
        /// Makes a note for a cell, or null when the text is null or empty. Only the row, column
        /// and text are passed to the CellNote constructor.
        /// </summary>
        internal CellNote CreateCellNote(int row, int column, int rowCount, int columnCount, string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return null;
            }
            return new CellNote(this, row, column, text);
        }
    }
}

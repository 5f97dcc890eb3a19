/*
 * Builds the HTML for a spread sheet's corner area, the block where the row header and column
 * header meet, either as a normal corner or as a footer corner, inside a DIV that holds a table.
 * SpreadSheetCorner rebuilds its children in OnPreRender, or at construction in design mode. It
 * picks one of two paths: CreateControl emits one CornerCell per rendered corner cell, with spans
 * from a LayoutModel; CreateControlOld emits one painted cell spanning the corner. CornerTable
 * writes a COLGROUP of corner column widths after its opening tag, and CornerCell styles and
 * paints a single cell through the sheet's renderer. All of them read the spread's ActiveSheetView
 * at build time, so AllowTableCorner and IsFooterCorner must be set before prerender.
 */
#pragma warning disable 1591

using System;
using System.Data;
using System.Web.UI;
using System.Web.UI.WebControls;
using FarPoint.Web.Spread.Model;
using FarPoint.Web.Spread.Renderer;

namespace FarPoint.Web.Spread
{
    /// <summary>
    /// Lay out the corner.
    /// </summary>
    internal class SpreadSheetCorner : SSPanel
    {
        /// <summary>
        /// The owning spread. Every build and render step reads its ActiveSheetView, its browser
        /// flags and its parent chain through this reference.
        /// </summary>
        RalraNo theSpread;
        /// <summary>
        /// Chooses the layout path. True, the default, uses CreateControl; false falls back to
        /// CreateControlOld and also lets the Height setter resize the first cell.
        /// </summary>
        bool allowTableCorner = true;

        /// <summary>
        /// Create the SpreadSheetCorner.
        /// </summary>
        /// <param name="spread"></param>
        /// <param name="designMode"></param>
        public SpreadSheetCorner(
            RalraNo spread,
            bool designMode)
            :
            base("DIV")
        {
            theSpread = spread;

            // In design mode the children are built at once so the designer shows the corner. At
            // runtime they are built in OnPreRender.
            if (designMode)
            {
                CreateControl();
            }
        }

        /// <summary>
        /// Counts of visible corner rows and columns, captured by CreateControl and passed into the
        /// LayoutModel.
        /// </summary>
        int visibleRows;
        int visibleCols;
        /// <summary>
        /// Span layout, rebuilt on every CreateControl call. Its Find lookups use the rendered-row
        /// counter and column-span index, not sheet coordinates.
        /// </summary>
        LayoutModel cornerLayoutModel;
        Appearance style;

        /// <summary>
        /// Set through IsFooterCorner. CreateControlOld uses it to choose footer rendering and
        /// passes it on to CornerTable.
        /// </summary>
        bool isFooterCorner;
        
        /// <summary>
        /// Emits one table row per rendered corner row and one CornerCell per rendered corner
        /// column, skipping hidden ones and cells covered by a span. In row-template mode only the
        /// last row and the last column are emitted, whatever their visibility. For example, in
        /// cell layout mode with RowCount 2, ColumnCount 3, everything visible and no spans, six
        /// cells are created.
        /// </summary>
        protected void CreateControl()
        {
            if (allowTableCorner == false)
            {
                // The legacy path builds the whole corner, so nothing below runs.
                CreateControlOld();
                return;
            }

            // A nested spread at an upper level gets relative positioning on its corner DIV.
            if (theSpread.GetParentSpread() != null && theSpread.IsUpperLevel())
            {
                this.Attributes.CssStyle.Add("position", "relative");
            }

            SheetView sheet = theSpread.ActiveSheetView;
            if (sheet == null)
            {
                // Returns before the children are cleared, so no new table is built without an
                // active sheet.
                return;
            }

            // Create LayoutModel
            visibleRows = this.GetVisibleRowCount();
            visibleCols = this.GetVisibleColCount();
            // Rebuilt on each call, so spans always reflect the current SheetCornerSpanModel and
            // axis models.
            cornerLayoutModel = new LayoutModel(theSpread);
            cornerLayoutModel.CreateLayoutModel(
                visibleRows
                , visibleCols
                , 0
                , 0
                , sheet.SheetCorner.RowCount
                , sheet.SheetCorner.ColumnCount
                , sheet.SheetCornerSpanModel
                , sheet.SheetCornerRowAxisModel
                , sheet.SheetCornerColumnAxisModel
                , true   // client mode
                , true); // add to collection

            // Clearing first keeps repeated calls, such as design-time construction followed by
            // prerender, from stacking two tables.
            this.Controls.Clear();

            style = new Appearance();

            // Set up the spread DIV.
            int maxoffsetX = 0;

            // CornerTable writes the COLGROUP of corner column widths when it renders.
            Table pnlCorner = new CornerTable(theSpread);
            // Firefox and Netscape 7.1 have some problems.
            // CSS string "border-collapse: collapse" might be added in the function "Border.ApplyBorderToAutoTable"
            // if the cell is not auto-table corner cell and some other conditions are fullfiled.
            // But, the FpSpret renders "CellSpacing" as one pixel width of transparent lines
            // even if 'CellSpacing' is zero, for the appearance of cell-selection.
            // Therfore, this renderer attaches 'border-collapse:separate' css string to this table
            // even if 'CellSpacing' is zero.
            if (!IsFooterCorner && theSpread.firefox && sheet.CellSpacing == 0 && !theSpread.safari) 
            {
                pnlCorner.Attributes.CssStyle.Add(HtmlTextWriterStyle.BorderCollapse, "separate");
            }

            // Marks the table as coming from the table-corner path. CreateControlOld sets this
            // attribute only for Safari and Firefox.
            pnlCorner.Attributes.Add("allowTableCorner", "true");
            pnlCorner.Attributes.CssStyle.Add("TABLE-LAYOUT", "fixed");
            pnlCorner.CellPadding = 0;
            pnlCorner.CellSpacing = sheet.CellSpacing;
            pnlCorner.BorderWidth = Unit.Pixel(0);
            // Top-level spreads always take the full width; nested spreads take it only on
            // Firefox.
            if (theSpread.GetParentSpread() == null || theSpread.firefox)
            {
                // Firefox sometimes doesn't display anything at all 
                // if the width of the top level SpreadSheetTable is not set explicitly.
                pnlCorner.Width = Unit.Percentage(100);
            }

            if (sheet.GridLines == GridLines.None)
            {
                pnlCorner.GridLines = GridLines.None;
            }
            else
            {
                // CellSpacing 0 with None CellPadding will result in thin black gridlines. 
                // We support CellSpacing of 0, so we need to do a GridLines.None with 
                // cell border styling based on the gridlines setting for this corner area.
                pnlCorner.GridLines = GridLines.Both;
            }

            // Firefox adds scroll bars if "Unit.Percentage(50)" is set, but not if "Unit.Percentage(100)" is set.
            // Don't ask me...

            pnlCorner.Height = Unit.Percentage(100);
            this.Controls.Add(pnlCorner);

            // Let add render CSS string that will be rendered by browser as cell's border.
            if (theSpread.firefox && sheet.CellSpacing > 0)
            {
                // Overrides the GridLines choice made above, so on Firefox with positive
                // CellSpacing the cell borders come only from CSS.
                pnlCorner.GridLines = GridLines.None;
            }

            // firstRow and firstCol offset the loops into the corner model. The index counter
            // instead counts rendered rows, and it is what the layout model is queried with.
            int firstRow = sheet.firstRow;
            StyleInfo si = new StyleInfo();
            CornerCell grayArea = null;
            // Advanced only at the end of a rendered row, so rows skipped by continue do not move
            // it.
            int index = 0;

            for (int row = firstRow; row < firstRow + sheet.SheetCorner.RowCount; row++)
            {
                // If user sets the row visible is false, this row will be not displayed and return it.
                if (sheet.SheetCornerRowAxisModel.GetVisible(row) == false &&
                    sheet.LayoutMode != SheetView.LayoutModeType.RowTemplateLayoutMode)
                {
                    // Row-template mode keeps hidden rows here because that mode renders only the
                    // last row anyway.
                    continue;
                }

                if (sheet.LayoutMode == SheetView.LayoutModeType.RowTemplateLayoutMode)
                {
                    // Only the last row must be rendered in this rendering mode
                    if (row != firstRow + sheet.SheetCorner.RowCount - 1)
                    {
                        continue;
                    }
                }

                // Add Table Row
                TableRowEx tr = new TableRowEx(sheet, TableRowEx.SpreadPart.Corner);
                tr.Attributes.Add("RalraNo", "sc");
                pnlCorner.Rows.Add(tr);
                // The axis model's size for this row becomes the row height.
                int rowHeight = sheet.SheetCornerRowAxisModel.GetSize(row);
                tr.Height = rowHeight;
                maxoffsetX += rowHeight + sheet.CellSpacing;

                int firstCol = sheet.firstCol;
                int colSpanIndex = 0;

                // On Safari each row starts with an extra empty cell, matching the zero-width col
                // that CornerTable writes first.
                if (theSpread.safari)
                {
                    grayArea = new CornerCell(theSpread);
                    tr.Cells.Add(grayArea);
                }

                // Makes only the first real cell of a row take the row height on Safari; later
                // cells in the row skip it.
                bool isIESetSize = false;

                for (int col = firstCol; col < firstCol + sheet.SheetCorner.ColumnCount; col++)
                {
                    if ((sheet.SheetCornerColumnAxisModel.GetVisible(col) == false)
                        && (sheet.LayoutMode != SheetView.LayoutModeType.RowTemplateLayoutMode))
                    {
                        // If user sets the visible of the column false, LayoutMode is not LayoutModeType.RowTemplateLayoutMode,
                        // this column will be not displayed and return it.
                        continue;
                    }

                    if (sheet.LayoutMode == SheetView.LayoutModeType.RowTemplateLayoutMode)
                    {
                        // Only the last column must be rendered in this rendering mode
                        if (col != firstCol + sheet.SheetCorner.ColumnCount - 1)
                        {
                            continue;
                        }
                    }

                    CellRange range = null;

                    // Spans are looked up only in cell layout mode. In other modes range stays
                    // null and no RowSpan or ColumnSpan is set.
                    if (sheet.LayoutMode == SheetView.LayoutModeType.CellLayoutMode)
                    {
                        // Cornerの座標変換
                        range = cornerLayoutModel.Find(index, colSpanIndex);
                        if (range != null)
                        {
                            if (range.RowCount > 1 || range.ColumnCount > 1)
                            {
                                // For example, a span anchored at (0,0) with ColumnCount 2 makes
                                // colSpanIndex 1 fall inside the span but off its anchor. That
                                // column is skipped, though colSpanIndex still advances.
                                if (range.Row != index || range.Column != colSpanIndex)
                                {
                                    // Do nothing here if the cell which was merged is not span start cell
                                    colSpanIndex++;
                                    continue;
                                }
                            }
                        }
                    }

                    // Draw Cell
                    grayArea = new CornerCell(theSpread);
                    tr.Cells.Add(grayArea);

                    // The height copy is driven by the Safari flag.
                    bool bIesetSize = theSpread.safari;
                    if (bIesetSize && !isIESetSize)
                    {
                        isIESetSize = true;
                        grayArea.Height = tr.Height;
                    }
                    
                    // si is shared by all cells, so it is reset before each composite lookup;
                    // otherwise one cell's properties would carry into the next.
                    si.Reset();
                    // The third argument is the alternating-row slot, row modulo AltRowCount. For
                    // example, with AltRowCount 2, row 3 uses slot 1.
                    sheet.SheetCornerStyleModel.GetCompositeInfo(row, col,row % sheet.SheetCornerStyleModel.AltRowCount, si);

                    // The value is formatted with the composed style's formatter before it is
                    // painted.
                    object val = GetValue(row, col, si);
                    
                    grayArea.CreateCornerCell(row, col, si, val);

                    if (range != null)
                    {
                        if (range.RowCount > 1 || range.ColumnCount > 1)
                        {
                            // Only the anchor cell of a span gets RowSpan, ColumnSpan and the col
                            // and scol attributes. scol is colSpanIndex shifted by firstCol.
                            if (range.Row == index && range.Column == colSpanIndex)
                            {
                                grayArea.RowSpan = range.RowCount;
                                grayArea.ColumnSpan = range.ColumnCount;
                                grayArea.Attributes.Add(
                                    "col", 
                                    col.ToString());
                                grayArea.Attributes.Add(
                                    "scol", 
                                    (colSpanIndex + firstCol).ToString());
                            }
                        }
                    }

                    colSpanIndex++;
                }

                // put row resizable info
                bool resizable = sheet.SheetCornerRowAxisModel.GetResizable(row);
                if (resizable == false)
                {
                    tr.Attributes.Add("Sizable", "false");
                }

                index++;
            }

            BackColor = theSpread.BackColor;
        }

        /// <summary>
        /// Reads the raw corner value and, when the composed style sets a Formatter, returns its
        /// formatted form. If the cell type and the style model both support parse formats, the
        /// style model's parse format is lent to the cell type while Format runs and cleared
        /// afterwards. A null value or a missing formatter returns the raw value.
        /// </summary>
        private object GetValue(int row, int col, StyleInfo cellInfo)
        {
            SheetView sheet = theSpread.ActiveSheetView;

            // Formatter
            IFormatter formatter = null;
            ICellType ct = null;

            // Cell Value
            object val = null;
            val = sheet.SheetCornerDataModel.GetValue(row, col);

            // The cell type is taken only together with an explicitly set Formatter; otherwise
            // both stay null and no formatting happens.
            if (cellInfo != null && cellInfo.IsPropertySet(SheetStyleProperty.Formatter))
            {
                formatter = cellInfo.Formatter;
                ct = cellInfo.CellType;
            }

            if (formatter != null && val != null)
            {
                try
                {
                    // Positions outside the corner's row and column counts skip the parse-format
                    // handoff and are formatted directly.
                    if (0 <= row && row < sheet.SheetCorner.RowCount &&
                        0 <= col && col < sheet.SheetCorner.ColumnCount)
                    {
                        if (ct != null && ct is IParseFormatSupport && sheet.SheetCornerStyleModel is IParseFormatSupport)
                        {
                            IParseFormatSupport ctrans = (IParseFormatSupport)ct;
                            IParseFormatSupport trans = (IParseFormatSupport)sheet.SheetCornerStyleModel;

                            string format = string.Empty;
                            IFormatProvider provider = null;
                            bool hasTrans = false;
                            // A GeneralCellType with its own non-empty FormatString keeps it. Any
                            // other cell type receives the style model's parse format for this
                            // position.
                            if (!(ct is GeneralCellType)
                                || ((GeneralCellType)ct).FormatString == null
                                || ((GeneralCellType)ct).FormatString.Length == 0)
                            {
                                // Set up the parse format number for row also.
                                trans.GetParseFormat(row, col, ref format, ref provider);

                                ctrans.SetParseFormat(row, col, format, provider);
                                hasTrans = true;
                            }
                            val = formatter.Format(val);
                            if (hasTrans)
                            {
                                // Clears the lent parse format so the cell type does not keep it
                                // for later cells.
                                ctrans.SetParseFormat(row, col, null, null);
                            }
                        }
                        else
                        {
                            val = formatter.Format(val);
                        }
                    } // ~if (relative pos in range).
                    else
                    {
                        val = formatter.Format(val);
                    }
                }
                catch (ArgumentException)
                {
                    // Do nothing
                }
                catch (OverflowException)
                {
                    // Do nothing
                }
                catch (FormatException)
                {
                    // Do nothing
                }
            }
            // When Format throws an ArgumentException, OverflowException or FormatException, the
            // assignment never happens, so the raw value is returned.
            return val;
        }

        /// <summary>
        /// Counts the visible rows among corner rows 0 to RowCount-1. For example, RowCount 3 with
        /// row 1 hidden gives 2.
        /// </summary>
        private int GetVisibleRowCount()
        {
            SheetView sheet = theSpread.ActiveSheetView;
            int rowCount = 0;

            for (int i = 0; i < sheet.SheetCorner.RowCount; i++)
            {
                if (sheet.SheetCornerRowAxisModel.GetVisible(i))
                {
                    rowCount++;
                }
            }
            return rowCount;
        }

        /// <summary>
        /// Counts the visible columns among corner columns 0 to ColumnCount-1, in the same way as
        /// the row count.
        /// </summary>
        private int GetVisibleColCount()
        {
            SheetView sheet = theSpread.ActiveSheetView;
            int colCount = 0;

            for (int i = 0; i < sheet.SheetCorner.ColumnCount; i++)
            {
                if (sheet.SheetCornerColumnAxisModel.GetVisible(i))
                {
                    colCount++;
                }
            }
            return colCount;
        }

        /// <summary>
        /// Builds the legacy corner: a table whose content is one painted cell. The footer corner
        /// and browsers other than Firefox and Safari get one row with one cell sized to the DIV
        /// height minus CellSpacing. Firefox and Safari get a row per rendered corner row, with the
        /// single cell only in the first one. That cell is then styled from the composed corner or
        /// footer style and painted with corner value (0,0).
        /// </summary>
        protected void CreateControlOld()
        {
            // Firefox adds scrollbar if the 'overflow' css string is set as auto.
            // So, this renderer sets the css string as hidden.
            if (isFooterCorner)
            {
                this.Attributes.CssStyle.Add(HtmlTextWriterStyle.Overflow, "hidden");
            }

            this.Controls.Clear();

            SheetView sheet = theSpread.ActiveSheetView;
            if (sheet == null)
            {
                return;
            }
			
            // Set up the spread DIV.
            Table pnlCorner = null;
            // Browsers other than Safari and Firefox get a plain Table, which writes no COLGROUP.
            if (theSpread.safari == false && theSpread.firefox == false)
            {
                pnlCorner = new Table();
            }
            else
            {
                pnlCorner = new CornerTable(theSpread, isFooterCorner);
            }

            // Firefox and Netscape 7.1 have some problems.
            // CSS string "border-collapse: collapse" might be added in the function "Border.ApplyBorderToAutoTable"
            // if the cell is not auto-table corner cell and some other conditions are fullfiled.
            // But, the FpSpec render "CellSpacing" as one pixel width of transparent lines
            // even if 'CellSpacing' is zero, for the appearance of cell-selection.
            // Therfore, this renderer attaches 'border-collapse:separate' css string to this table
            // even if 'CellSpacing' is zero.
            if (!IsFooterCorner && theSpread.firefox && sheet.CellSpacing == 0 && !theSpread.safari)
            {
                pnlCorner.Attributes.CssStyle.Add(HtmlTextWriterStyle.BorderCollapse, "separate");
            }

            if (theSpread.safari || theSpread.firefox)
            {
                pnlCorner.Attributes.Add("allowTableCorner", "true");
            }
	
            pnlCorner.Attributes.CssStyle.Add("TABLE-LAYOUT","fixed");
            pnlCorner.CellPadding = 0;
            pnlCorner.CellSpacing = sheet.CellSpacing;
            pnlCorner.BorderWidth = Unit.Pixel(0);
            pnlCorner.Width = Unit.Percentage(100);

            // Firefox adds scroll bars if "Unit.Percentage(50)" is set, but not if "Unit.Percentage(100)" is set.
            // Don't ask me...
            
            pnlCorner.Height = Unit.Percentage(100);

            this.Controls.Add(pnlCorner);

            TableCell grayArea = null;
            TableRow tr = null;
            // set corner height
            if (isFooterCorner)
            {
                tr = new TableRow();
                pnlCorner.Rows.Add(tr);
                
                if (theSpread.safari)
                {
                    tr.Cells.Add(new TableCell());
                }

                grayArea = new TableCell();
                // For example, a Height of 20px with CellSpacing 1 gives a 19px cell. When Height
                // does not exceed CellSpacing, no cell height is set.
                if (this.Height.Value > sheet.CellSpacing)
                {
                    grayArea.Height = Unit.Pixel((int)this.Height.Value - sheet.CellSpacing);
                }
                tr.Cells.Add(grayArea);
            }
            else if (theSpread.firefox || theSpread.safari)
            {
                // Only the first rendered row receives the cell. Later rows are added empty and
                // keep only their heights.
                bool isFirst = true;

                for (int row = 0; row < sheet.SheetCorner.RowCount; row++)
                {
                    // If user sets the row visible is false, this row will be not displayed and return it.
                    if (sheet.SheetCornerRowAxisModel.GetVisible(row) == false &&
                        sheet.LayoutMode != SheetView.LayoutModeType.RowTemplateLayoutMode)
                    {
                        continue;
                    }

                    if (sheet.LayoutMode == SheetView.LayoutModeType.RowTemplateLayoutMode)
                    {
                        if (row != sheet.SheetCorner.RowCount - 1)
                        {
                            continue;
                        }
                    }

                    tr = new TableRowEx(sheet, TableRowEx.SpreadPart.Corner);

                    if (theSpread.safari)
                    {
                        tr.Cells.Add(new TableCell());
                    }

                    pnlCorner.Rows.Add(tr);

                    int rowHeight = sheet.SheetCornerRowAxisModel.GetSize(row);
                    tr.Height = Unit.Pixel(rowHeight);

                    for (int column = 0; column < sheet.SheetCorner.ColumnCount; column++)
                    {
                        if (sheet.SheetCornerColumnAxisModel.GetVisible(column) == false &&
                            sheet.LayoutMode != SheetView.LayoutModeType.RowTemplateLayoutMode)
                        {
                            continue;
                        }

                        if (sheet.LayoutMode == SheetView.LayoutModeType.RowTemplateLayoutMode)
                        {
                            if (column != sheet.SheetCorner.ColumnCount -1)
                            {
                                continue;
                            }
                        }

                        if (isFirst)
                        {
                            grayArea = new TableCell();
                            tr.Cells.Add(grayArea);

                            // In case of row-template mode, the corner area has to be expanded
                            // to span(row=visible rows, col=visible columns).
                            // span is not convert for cell count.
                            if (sheet.LayoutMode == SheetView.LayoutModeType.CellLayoutMode)
                            {
                                // In cell layout mode the single cell spans every visible corner
                                // row and column; for example, 2 visible rows and 3 visible
                                // columns give RowSpan 2 and ColumnSpan 3. The break leaves the
                                // rest of that row's columns unvisited.
                                grayArea.RowSpan = GetVisibleRowCount();
                                grayArea.ColumnSpan = GetVisibleColCount();
                            }
                            else
                            {
                                grayArea.ColumnSpan = 1;
                            }
                            isFirst = false;
                            break;
                        }
                    }
                }
            } else 
            {
                tr = new TableRow();
                pnlCorner.Rows.Add(tr);
                grayArea = new TableCell();
                if (this.Height.Value > sheet.CellSpacing)
                {
                    grayArea.Height = Unit.Pixel((int)this.Height.Value - sheet.CellSpacing);
                }
                tr.Cells.Add(grayArea);
            }

            // grayArea stays null only on the Firefox and Safari branch when no row and column is
            // rendered, for example when all are hidden or the counts are zero. In that case only
            // the back color is applied.
            if (grayArea == null)
            {
                BackColor = theSpread.BackColor;
                return;
            }

            int maxoffsetX = 0;
            int firstRow = sheet.firstRow;
            int firstCol = sheet.firstCol;

            StyleInfo si = new StyleInfo();
            // sc holds the composite style: the footer corner reads ColumnFooterStyleModel at
            // (-1,-1,-1), and the normal corner reads SheetCornerStyleModel at (0,0,0). For the
            // normal corner, si starts as the named-style composition of SheetCornerStyle, and sc
            // is then merged into si.
            StyleInfo sc = new StyleInfo();
            if(isFooterCorner)
            {
                sheet.ColumnFooterStyleModel.GetCompositeInfo(-1, -1, -1, sc);
            }
            else
            {
                sheet.SheetCornerStyleModel.GetCompositeInfo(0, 0, 0, sc);
                if (sheet.NamedStyles != null)
                {
                    sheet.NamedStyles.Compose(sheet.SheetCornerStyle, si);
                }
                else
                {
                    // When the sheet has no named-style collection, the shared DefaultStyles
                    // collection composes the corner style instead.
                    NamedStyleCollection.DefaultStyles.Compose(sheet.SheetCornerStyle, si);
                }
            }
            si.Merge(sc, true);

            Appearance srcStyle = new Appearance();
            si.GetAppearance(srcStyle);

            // Without a renderer on the style, the sheet's default renderer paints the cell.
            IRenderer renderer = si.Renderer;
            if (renderer == null)
            {
                renderer = sheet.GetDefaultRenderer();
            }

            // Apply border type
            if (si.IsPropertySet(SheetStyleProperty.Border))
            {
                Border b = si.Border;
                // grayArea is always non-null here, because the method returns earlier when no cell was created.
                Border.ApplyBorder(grayArea, b);
            }

            Control content = null;
            object val = null;
            // The footer corner shows no value; the normal corner shows the formatted value of
            // corner cell (0,0).
            if (isFooterCorner == false)
            {
                val = GetValue(0, 0, si);
            }

            // Prevent from displaying scroll bars when cell value is displayed.
            if (theSpread.firefox)
            {
                if (val != null)
                {
                    grayArea.Attributes.CssStyle.Add("overflow", "hidden");
                }
            }

            // PaintCell gets a null first argument here, while CornerCell passes a "row,column,sc"
            // string.
            content = renderer.PaintCell(null, grayArea, srcStyle, null, val, true);
            grayArea.Controls.Add(content);
            BackColor = theSpread.BackColor;
            if (si != null && si.IsPropertySet(SheetStyleProperty.Background))
            {
                Background.Apply(grayArea, si.Background, theSpread);
            }
        } // ~CreateControlOld

        /// <summary>
        /// Stores the height. In legacy mode, when CellSpacing is positive and the table already
        /// exists, it also sizes the first cell of the first row to Height minus CellSpacing, the
        /// same arithmetic CreateControlOld uses.
        /// </summary>
        public override Unit Height
        {
            get
            {
                return base.Height;
            }
            set
            {
                base.Height = value;

                // Only legacy sheets with the expectation of a particular size.
                if (allowTableCorner) return;

                SheetView sheet = theSpread.ActiveSheetView;
                if (sheet == null)
                {
                    return;
                }

                if (sheet.CellSpacing > 0 && this.Controls.Count > 0)
                {
                    // Controls[0] is taken to be the Table added by CreateControlOld, and its
                    // first cell is resized.
                    Table table = (Table)this.Controls[0];
                    TableCell cc = table.Rows[0].Cells[0];
                    if (Height.Value > sheet.CellSpacing)
                    {
                        cc.Height = Unit.Pixel((int)Height.Value - sheet.CellSpacing);
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the children on every prerender: it clears the controls and their view state,
        /// then builds the corner only if this spread and every parent spread hold at least one
        /// sheet. A null spread skips the build and leaves the DIV empty.
        /// </summary>
        protected override void OnPreRender(EventArgs e)
        {
            this.Controls.Clear();
            this.ClearChildViewState();


            RalraNo spread = theSpread;
            bool hasSheets = (spread != null);

            // Walks up through GetParentSpread; the first spread with zero sheets stops the walk
            // and blocks the build.
            for (; spread != null; spread = spread.GetParentSpread())
            {
                if (spread.Sheets.Count == 0)
                {
                    hasSheets = false;
                    break;
                }
            }

            if (hasSheets)
            {
                CreateControl();
            }

            base.OnPreRender(e);
        }

        /// <summary>
        /// Read by CreateControl and the Height setter. It must be set before OnPreRender for the
        /// choice to affect output.
        /// </summary>
        internal bool AllowTableCorner
        {
            set { this.allowTableCorner = value; }
            get { return this.allowTableCorner; }
        }

        
        /// <summary>
        /// Read by CreateControl, CreateControlOld and CornerTable to switch between footer and
        /// normal corner rendering.
        /// </summary>
        internal bool IsFooterCorner
        {
            set { isFooterCorner = value; }
            get { return isFooterCorner; }
        }
    } // ~SpreadSheetCorner

    /// <summary>
    /// A Table that writes a COLGROUP right after its opening tag, so the corner column widths come
    /// from the corner axis model. The normal corner gets one col per rendered column; the footer
    /// corner gets one col holding the sum of those widths.
    /// </summary>
    internal class CornerTable : Table
    {

        RalraNo spread;
        bool isFooterCorner;
        		
        public CornerTable(RalraNo spread)
        {
            this.spread = spread;
        }

        public CornerTable(RalraNo spread, bool isFooterCorner)
        {
            this.spread = spread;
            this.isFooterCorner = isFooterCorner;
        }

        public override void RenderBeginTag(System.Web.UI.HtmlTextWriter writer)
        {
            base.RenderBeginTag(writer);

            // Without a spread or an active sheet, only the plain table tag is written.
            if (spread != null && spread.ActiveSheetView != null)
            {
                writer.WriteLine("<COLGROUP>");
                if (spread.safari)
                {
                    // This zero-width first column pairs with the empty leading cell that Safari
                    // rows get.
                    writer.WriteLine("<col width=0px>");
                }

                int footerWidth = 0;

                SheetView sheet = spread.ActiveSheetView;
                int firstCol = sheet.firstCol;
                for (int col = firstCol; col < firstCol + sheet.SheetCorner.ColumnCount; col++)
                {
                    if ((sheet.SheetCornerColumnAxisModel.GetVisible(col) == false)
                        && (sheet.LayoutMode != SheetView.LayoutModeType.RowTemplateLayoutMode))
                    {
                        continue;
                    }
                    if (sheet.LayoutMode == SheetView.LayoutModeType.RowTemplateLayoutMode)
                    {
                        if (col != firstCol + sheet.SheetCorner.ColumnCount - 1)
                        {
                            continue;
                        }
                    }

                    if (sheet.SheetCornerColumnAxisModel.GetVisible(col) || (sheet.LayoutMode != SheetView.LayoutModeType.CellLayoutMode))
                    {
                        // The width is the column size minus CellSpacing, clamped to at least 1px.
                        // For example, sizes 40 and 30 with CellSpacing 1 give 39 and 29, or one
                        // 68px col for the footer corner.
                        int colWidth = sheet.SheetCornerColumnAxisModel.GetSize(col) - sheet.CellSpacing;
                        if (colWidth <= 0)
                        {
                            colWidth = 1;
                        }
                        if (isFooterCorner)
                        {
                            footerWidth += colWidth;
                        }
                        else
                        {
                            // Each col carries the corner column index, its pixel width and, for a
                            // non-resizable column, Sizable=false.
                            string column = string.Format("<col index={0} width={1}px", col, colWidth);
                            bool resizable2 = sheet.SheetCornerColumnAxisModel.GetResizable(col);
                            if (resizable2 == false)
                            {
                                column += " Sizable=false";
                            }
                            column += ">";
                            writer.WriteLine(column);
                        }
                    }
                }

                if (isFooterCorner)
                {
                    // The single footer col always uses index 1 and is never resizable.
                    string column = string.Format("<col index={0} width={1}px", 1, footerWidth);
                    column += " Sizable=false";
                    column += ">";
                    writer.WriteLine(column);
                }

                writer.WriteLine("</COLGROUP>");
            }
        }

        /// <summary>
        /// Returns the index of the first child relation equal to relation, or 0 when none matches,
        /// so a miss looks the same as a match at index 0.
        /// </summary>
        private int GetRelationIndex(SheetView sheet, string relation)
        {
            for (int i = 0; i < sheet.ChildRelationCount; i++)
            {
                if (sheet.GetChildRelation(i) == relation)
                {
                    return i;
                }
            }
            return 0;
        }
    }

    /// <summary>
    /// One corner table cell. CreateCornerCell styles it either through a generated CSS class or
    /// through inline appearance and border, applies any background, and adds the renderer's
    /// painted content.
    /// </summary>
    internal class CornerCell : TableCell
    {
        RalraNo spread = null;

        public CornerCell(RalraNo spread)
        {
            this.spread = spread;
        }


        /// <summary>
        /// This method creates the cell.
        /// </summary>
        internal void CreateCornerCell(int row , int column, StyleInfo cellInfo, object value)
        {           
            // Firefox adds scroll bar if the "overflow:auto" css string is set.
            // So, this renderer sets the css string as "overflow:hidden" explicitly.
            if (spread.firefox)
            {
                // Forcing overflow to hidden keeps Firefox from showing a scroll bar inside the
                // cell.
                this.Attributes.CssStyle.Add("overflow", "hidden");
            }

            SheetView sheet = spread.ActiveSheetView;
            IRenderer r = cellInfo.Renderer;

            // check the AlterRowSetting of the sheet for no setting renderer
            if (r == null)
            {
                // A cell style without a renderer falls back to the sheet's default renderer.
                r = sheet.GetDefaultRenderer();
            }

            Appearance srcStyle = new Appearance();

            // don't apply style to default renderer if it is possible using CSS class.
            bool flag = (r is ICSSClassSupport) || r.GetType().Equals(typeof(DefaultRenderer));
            // flag holds when the renderer supports CSS classes or is exactly DefaultRenderer; the
            // type-equality test excludes subclasses. hasCSSClass holds when the renderer already
            // has a non-empty CssClass.
            bool hasCSSClass = (r is ICSSClassSupport)
                                && ((ICSSClassSupport)r).CssClass != null
                                && ((ICSSClassSupport)r).CssClass.Length > 0;
            string styleClass;

            // A class is generated through spread.AddStyle only when the renderer allows it, the
            // spread renders inner CSS classes and the renderer has no class of its own; otherwise
            // the appearance goes into srcStyle and borders are applied inline. Parent.Parent is
            // the enclosing table, so the cell must already be in a row that is in a table, as
            // CreateControl ensures.
            if (flag && spread.RenderCSSClassInner && !hasCSSClass)
            {
                styleClass = spread.AddStyle(cellInfo, this.Parent.Parent, row, false);
                if (styleClass != null && styleClass.Length > 0)
                {
                    this.CssClass = styleClass;
                }
            }
            else
            {
                cellInfo.GetAppearance(srcStyle);

                // Apply border type
                if (cellInfo.IsPropertySet(SheetStyleProperty.Border))
                {
                    Border.ApplyBorder(this, cellInfo.Border);
                }
            }

            if (cellInfo != null && cellInfo.IsPropertySet(SheetStyleProperty.Background))
            {
                // The last argument repeats the CSS-class decision, so the background follows the
                // same route as the rest of the style.
                Background.Apply(this, cellInfo.Background, spread, flag && spread.RenderCSSClassInner && !hasCSSClass);
            }

            // The renderer gets a "row,column,sc" string. srcStyle stays empty when the CSS-class
            // route was taken.
            Control content = r.PaintCell(row + "," + column + ",sc", this, srcStyle, null, value, IsUpperLevel());
            this.Controls.Add(content);
            
            // Text in corner cells is kept on one line.
            this.Wrap = false;
        }

        private bool IsUpperLevel()
        {
            // This is true only when a spread is set and that spread reports itself as upper
            // level; a null spread gives false.
            return spread != null && spread.IsUpperLevel();
        }
    }
}

/*
 * Renders a spread's column footer as a DIV holding a table with one row per visible footer row.
 * CreateControl runs at construction in design mode and otherwise from OnPreRender. It counts the
 * visible footer rows and columns, builds a span layout for either the frozen or the scrolling
 * columns, and creates a ColFooterTable, which writes the column widths. It then calls
 * CreateSheetFooter for each visible row to add ColumnFooterCell cells with their formatted
 * values, plus a gray filler cell on the right. For a child spread in a hierarchy it afterwards
 * grows the matching rows of every ancestor by the footer's height. The static
 * GetColumnFooterValue resolves a footer cell's value, aggregate and display format.
 */
using System;
using System.Drawing;
using System.Web.UI;
using System.Web.UI.WebControls;
using FarPoint.Web.Spread.Model;
using FarPoint.Web.Spread.Renderer;

namespace FarPoint.Web.Spread
{
    internal class SpreadColumnFooter : SSPanel
    {
        private RalraNo theSpread;
        private Appearance style;
        /// <summary>
        /// visibleRows, visibleCols and colFooterLayoutModel are set in CreateControl before
        /// CreateSheetFooter reads the layout model, so that order must hold.
        /// </summary>
        private int visibleRows;
        private int visibleCols;
        private LayoutModel colFooterLayoutModel;
        /// <summary>
        /// True makes this instance render only the frozen columns; false renders the scrolling
        /// part, or the whole sheet on safari and in design mode.
        /// </summary>
        private bool frozenColumns = false;

        public SpreadColumnFooter(RalraNo spread, bool designMode) : this(spread, designMode, false)
        {
        }

        /// <summary>
        /// Outside design mode nothing is built here; OnPreRender builds the content just before
        /// rendering.
        /// </summary>
        public SpreadColumnFooter(RalraNo spread, bool designMode, bool frozenColumns) : base("DIV")
        {
            this.theSpread = spread;
            this.EnableViewState = false;
            this.frozenColumns = frozenColumns;
            if (designMode)
            {
                CreateControl(designMode);
            }
        }

        private int GetVisibleRowCount()
        {
            SheetView sheet = theSpread.ActiveSheetView;
            int num = 0;
            for (int i = 0; i < sheet.ColumnFooter.RowCount; i++)
            {
                if (sheet.ColumnFooterRowAxisModel.GetVisible(i))
                {
                    num++;
                }
            }
            return num;
        }

        private int GetVisibleColCount()
        {
            SheetView sheet = theSpread.ActiveSheetView;
            int num = 0;
            for (int i = 0; i < sheet.ColumnCount; i++)
            {
                if (sheet.GetColumnVisible(i))
                {
                    num++;
                }
            }
            return num;
        }

        /// <summary>
        /// Returns 0 on firefox, whatever the frozen columns are, and that becomes the visible
        /// column count of the frozen layout model.
        /// </summary>
        private int GetVisibleFrozColCount()
        {
            SheetView sheet = theSpread.ActiveSheetView;
            int num = 0;
            if (!theSpread.firefox)
            {
                for (int i = 0; i < sheet.FrozenColumnCount; i++)
                {
                    if (sheet.GetColumnVisible(i))
                    {
                        num++;
                    }
                }
            }
            return num;
        }

        protected void CreateControl(bool designMode)
        {
            // A nested spread marked as upper level gets absolute positioning.
            if (theSpread.GetParentSpread() != null && theSpread.IsUpperLevel())
            {
                this.Attributes.CssStyle.Add("position", "absolute");
            }

            SheetView view = theSpread.ActiveSheetView;
            if (view == null)
            {
                return;
            }

            // Outside firefox and design mode the DIV is positioned relatively.
            if (!theSpread.firefox && !designMode)
            {
                this.Attributes.CssStyle.Add("position", "relative");
            }

            visibleRows = GetVisibleRowCount();
            visibleCols = GetVisibleColCount();
            colFooterLayoutModel = new LayoutModel(theSpread);
            // The frozen layout spans columns up to FrozenColumnCount; the scrolling layout spans
            // all columns with the frozen count passed in, except on safari, which passes 0 and
            // starts the scrolling part at firstCol.
            if (frozenColumns)
            {
                int iFrozen = GetVisibleFrozColCount();
                colFooterLayoutModel.CreateLayoutModel(visibleRows, iFrozen, 0, 0, view.ColumnFooter.RowCount, view.FrozenColumnCount, view.ColumnFooterSpanModel, view.ColumnFooterRowAxisModel, view.ColumnAxisModel, false, true);
            }
            else
            {
                colFooterLayoutModel.CreateLayoutModel(visibleRows, visibleCols, 0, theSpread.safari ? 0 : view.FrozenColumnCount, view.ColumnFooter.RowCount, view.ColumnCount, view.ColumnFooterSpanModel, view.ColumnFooterRowAxisModel, view.ColumnAxisModel, false, true);
            }

            // Clearing first keeps a repeated build from leaving an earlier table in place.
            this.Controls.Clear();
            style = new Appearance();
            int height = 0;

            // Fixed table layout with zero padding lets the col widths written by ColFooterTable
            // size the columns; cell spacing follows the sheet.
            Table table = new ColFooterTable(theSpread, frozenColumns, designMode);
            table.Attributes.CssStyle.Add("TABLE-LAYOUT", "fixed");
            table.CellPadding = 0;
            table.CellSpacing = view.CellSpacing;

            table.BorderWidth = Unit.Pixel(0);
            if (theSpread.safari && view.CellSpacing == 0)
            {
                table.Attributes.CssStyle.Add("border-left", "1px solid " + RalraNo.GetColorValue(view.GridLineColor));
            }

            if (theSpread.GetParentSpread() == null || theSpread.firefox)
            {
                table.Width = new Unit("100%");
            }

            // Any grid-line setting other than None draws both directions; firefox with positive
            // spacing turns them off again further down.
            if (view.GridLines == GridLines.None)
            {
                table.GridLines = GridLines.None;
            }
            else
            {
                table.GridLines = GridLines.Both;
            }

            // True unless firefox is set without safari.
            if (theSpread.safari || (!theSpread.firefox && !theSpread.safari))
            {
                table.Height = new Unit("100%");
            }

            // The id tells the frozen table (fcft) apart from the scrolling one (cft).
            if (frozenColumns)
            {
                table.ID = "fcft";
            }
            else
            {
                table.ID = "cft";
            }
            this.Controls.Add(table);

            if (theSpread.firefox && view.CellSpacing > 0)
            {
                table.GridLines = GridLines.None;
            }

            // Footer rows start at 0. visibleRowIndex counts only visible rows, because
            // the layout model is built over visible rows.
            int iVisibleRow = 0;
            int start = 0;
            for (int i = start; i < (start + view.ColumnFooter.RowCount); i++)
            {
                if (view.ColumnFooterRowAxisModel.GetVisible(i))
                {
                    TableRowEx row = new TableRowEx(view, TableRowEx.SpreadPart.ColumnFooter);
                    row.Attributes.Add("RalraNo", "cf");
                    table.Rows.Add(row);
                    int rowHeight;
                    // In cell layout the height comes from the footer row axis; in other layout
                    // modes it is read from the column header row axis at the same index.
                    if (view.LayoutMode == SheetView.LayoutModeType.CellLayoutMode)
                    {
                        rowHeight = view.ColumnFooterRowAxisModel.GetVisible(i) ? view.ColumnFooterRowAxisModel.GetSize(i) : 0;
                    }
                    else
                    {
                        rowHeight = view.ColumnHeaderRowAxisModel.GetSize(i);
                    }

                    row.Height = new Unit(rowHeight);
                    // height sums each row plus the cell spacing: two rows of 20 with spacing 1
                    // give 42, which is later used to grow ancestor rows.
                    height += rowHeight + view.CellSpacing;

                    // i serves for style and value lookups in the model, iVisibleRow for span
                    // lookups in the layout model.
                    CreateSheetFooter(i, iVisibleRow, row, designMode);
                    iVisibleRow++;
                }
            }

            BackColor = theSpread.BackColor;

            // For a child spread in a hierarchical view, one more cell spacing is added and, when
            // horizontal grid lines show, 1 pixel if the parent sheet has no spacing or 2
            // otherwise; 42 with spacing 1 under a parent without spacing becomes 44.
            if (theSpread.GetParentSpread() != null && theSpread.HierarchicalView && view.Parent != null)
            {
                height += view.CellSpacing;
                if (view.GridLines == GridLines.Both || view.GridLines == GridLines.Horizontal)
                {
                    if (view.Parent.CellSpacing == 0)
                    {
                        height = height + 1;
                    }
                    else
                    {
                        height = height + 2;
                    }
                }

                // Each ancestor holds a row with ID <childID>rh for the level below it; every such
                // row found up the chain is lengthened by the same total, and a level without one
                // is skipped.
                for (RalraNo spread1 = theSpread; (spread1 != null) && (spread1.GetParentSpread() != null); spread1 = spread1.GetParentSpread())
                {
                    TableRow row2 = (TableRow)spread1.GetParentSpread().FindControl(spread1.ID + "rh");
                    if (row2 != null)
                    {
                        row2.Height = new Unit((int)row2.Height.Value + height);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the position of the relation name among the sheet's child relations, or 0 when
        /// none matches.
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

        /// <summary>
        /// Adds a hidden zero-height row with one placeholder cell per visible column. Each cell
        /// carries its width, FpCol, a running index, a NAME built as in ColFooterTable and, where
        /// resizing is off, Sizable=false; the table's COLS attribute gets the final index count.
        /// </summary>
        protected virtual void CreateHiddenRow(Table table, bool designMode)
        {
            SheetView sheet = theSpread.ActiveSheetView;
            TableRow row = new TableRow();
            table.Rows.Add(row);
            row.Attributes.CssStyle.Add("display", "none");
            row.Height = Unit.Pixel(0);

            string name = string.Empty;
            if (theSpread.GetTopSpread() != theSpread)
            {
                name = theSpread.GetTopSpread().ID;
                for (RalraNo spread = theSpread; spread.GetParentSpread() != null; spread = spread.GetParentSpread())
                {
                    name += "_" + GetRelationIndex(spread.GetParentSpread().ActiveSheetView, spread.ActiveSheetView.RelationName);
                }
            }

            int colCnt = 0;
            int iFirstColIndex = 0;
            int iColCnt = sheet.ColumnCount;
            if (frozenColumns)
            {
                iFirstColIndex = 0;
                iColCnt = sheet.FrozenColumnCount;
            }
            else
            {
                // For the scrolling part the index starts after the visible frozen columns, yet
                // firefox still starts the cells at column 0; design mode resets to the whole
                // sheet from index 0.
                colCnt = 0;
                for (int frozenIndex = 0; frozenIndex < sheet.FrozenColumnCount; frozenIndex++)
                {
                    if (sheet.GetColumnVisible(frozenIndex))
                    {
                        colCnt++;
                    }
                }
                iFirstColIndex = sheet.FrozenColumnCount;
                if (theSpread.firefox)
                {
                    iFirstColIndex = 0;
                }
                iColCnt = sheet.ColumnCount;
            }

            if (designMode)
            {
                colCnt = 0;
                iFirstColIndex = 0;
                iColCnt = sheet.ColumnCount;
            }

            for (int i = iFirstColIndex; i < iColCnt; i++)
            {
                if (sheet.GetColumnVisible(i))
                {
                    TableCell cell = new TableCell();
                    cell.Text = "h";
                    int width = 0;

                    // With no spacing and an end bound above 1, the first column in range is 1
                    // pixel wider and column iColCnt - 1, if visible, is 1 pixel narrower, so
                    // widths of 50 give 51 and 49; a negative width leaves the cell width unset.
                    if (sheet.CellSpacing == 0 && iColCnt > 1)
                    {
                        if (i == iFirstColIndex)
                        {
                            width = sheet.GetColumnWidth(iFirstColIndex) + 1;
                        }
                        else if (i == iColCnt - 1)
                        {
                            width = sheet.GetColumnWidth(i) - 1;
                        }
                        else
                        {
                            width = sheet.GetColumnWidth(i);
                        }

                    }
                    else
                    {
                        width = sheet.GetColumnWidth(i); ;
                    }
                    if (width >= 0)
                    {
                        cell.Width = new Unit(width);
                    }
                    cell.Attributes.Add("FpCol", "" + i);
                    cell.Attributes.Add("index", "" + colCnt);

                    if (name.Length > 0)
                    {
                        cell.Attributes.Add("NAME", name + i);
                    }
                    if (!sheet.GetColumnSizeable(i))
                    {
                        cell.Attributes.Add("Sizable", "false");
                    }

                    colCnt++;

                    row.Cells.Add(cell);
                }
            }

            // A 1000px filler cell is added for a top-level spread or one whose parent sheet has
            // no child relations.
            if (theSpread.GetParentSpread() == null || theSpread.GetParentSpread().ActiveSheetView.ChildRelationCount == 0)
            {
                TableCell cell = new TableCell();
                cell.Width = Unit.Pixel(1000);
                row.Cells.Add(cell);
            }

            table.Attributes.Add("COLS", "" + colCnt);
        }

        /// <summary>
        /// Resolves a footer cell's display value. It starts from the stored value; when that value
        /// is a string containing {0}, the string becomes a template and the value comes instead
        /// from the data model's aggregation for the column, provided the model supports
        /// IAggregationSupport and the column has an aggregation type. A null view gives null.
        /// </summary>
        protected internal static object GetColumnFooterValue(SheetView theView, int row, int column, bool unformatted)
        {
            if (theView == null)
            {
                return null;
            }

            string formatstr = "{0}";
            object value = theView.ColumnFooterDataModel.GetValue(row, column);
            // A template with no aggregation leaves the value null, so null is returned and the
            // template is not applied.
            if (value != null && value is string && ((string)value).IndexOf("{0}") >= 0)
            {
                formatstr = (string)value;
                value = null;
            }

            if ((value == null) && (theView.DataModel is IAggregationSupport))
            {
                IAggregationSupport theModel = theView.DataModel as IAggregationSupport;
                if (theModel.GetAggregationType(column) != AggregationType.None)
                {
                    value = theModel.GetAggregationResult(-1, column, -1, 1, theModel.GetAggregationType(column), null);
                }
            }

            // Formatting uses the footer cell's composite style, with alternate-row index row %
            // AltRowCount; argument, overflow and format errors from the formatter are swallowed
            // and leave the value as it was.
            if (!unformatted)
            {
                StyleInfo cellInfo = new StyleInfo();
                theView.ColumnFooterStyleModel.GetCompositeInfo(row, column, row % theView.ColumnFooterStyleModel.AltRowCount, cellInfo);
                IFormatter formatter = cellInfo.Formatter;
                if (formatter != null && value != null)
                {
                    try
                    {
                        // The parse-format path is taken only for in-range footer coordinates;
                        // out-of-range ones are formatted directly.
                        if (row >= 0 && row < theView.ColumnFooterRowCount && column >= 0 && column < theView.ColumnCount)
                        {
                            if ((cellInfo.CellType is IParseFormatSupport) && (theView.ColumnFooterStyleModel is IParseFormatSupport))
                            {
                                ICellType cellType = cellInfo.CellType;
                                IParseFormatSupport pfCellType = (IParseFormatSupport)cellType;
                                IParseFormatSupport pfStyle = (IParseFormatSupport)theView.ColumnFooterStyleModel;

                                string format = string.Empty;
                                IFormatProvider provider = null;
                                bool clearFormat = false;
                                // Unless the cell type is a GeneralCellType with its own format
                                // string, the style model's parse format is copied onto the cell
                                // type for this Format call and cleared afterwards.
                                if (!(cellType is GeneralCellType) || ((GeneralCellType)cellType).FormatString == null || ((GeneralCellType)cellType).FormatString.Length == 0)
                                {
                                    pfStyle.GetParseFormat(row, column, ref format, ref provider);
                                    pfCellType.SetParseFormat(row, column, format, provider);
                                    clearFormat = true;
                                }

                                value = formatter.Format(value);

                                if (clearFormat)
                                {
                                    pfCellType.SetParseFormat(row, column, null, null);
                                }
                            }
                            else
                            {
                                value = formatter.Format(value);
                            }
                        }
                        else
                        {
                            value = formatter.Format(value);
                        }
                    }
                    catch (ArgumentException)
                    {
                    }
                    catch (OverflowException)
                    {
                    }
                    catch (FormatException)
                    {
                    }
                }
            }

            // Braces in the template are doubled so that String.Format treats them as text, then
            // {0} is restored: Sum: {0} {x} formats 42 as Sum: 42 {x}. With the default {0} the
            // result is the value's string form, so every non-null value leaves as a string, and a
            // formatting exception's message becomes the value.
            if (value != null && formatstr != null && formatstr.Length > 0)
            {
                formatstr = formatstr.Replace("{", "{{");
                formatstr = formatstr.Replace("}", "}}");
                formatstr = formatstr.Replace("{{0}}", "{0}");

                try
                {
                    value = String.Format(formatstr, value);
                }
                catch (Exception e)
                {
                    value = e.Message;
                }
            }

            return value;
        }

        /// <summary>
        /// Fills one footer row; index is the model footer row and visibleRowIndex its position
        /// among visible rows. Columns run from the later of firstCol and FrozenColumnCount
        /// (firstCol alone on safari), over only the frozen columns for the frozen part, and from
        /// firstCol to the data model's column count in design mode.
        /// </summary>
        protected void CreateSheetFooter(int index, int visibleRowIndex, TableRow row, bool designMode)
        {
            SheetView sheetView = theSpread.ActiveSheetView;
            ColumnFooterCell cell = null;
            StyleInfo info = new StyleInfo();
            int visibleColumn = 0; ;
            int iFirstColIndex = Math.Max(sheetView.firstCol, sheetView.FrozenColumnCount);
            if (theSpread.safari)
            {
                iFirstColIndex = sheetView.firstCol;
            }
            int iColCnt = sheetView.DataModel.ColumnCount;

            if (frozenColumns)
            {
                iFirstColIndex = 0;
                iColCnt = sheetView.FrozenColumnCount;
            }

            if (designMode)
            {
                visibleColumn = 0;
                iFirstColIndex = sheetView.firstCol;
                iColCnt = sheetView.DataModel.ColumnCount;
            }

            for (int i = iFirstColIndex; i < iColCnt; i++)
            {
                // In cell layout, hidden columns are skipped and do not advance visibleColumn;
                // other layout modes visit every column.
                if (sheetView.GetColumnVisible(i) || sheetView.LayoutMode != SheetView.LayoutModeType.CellLayoutMode)
                {
                    CellRange unit = null;
                    if (sheetView.LayoutMode == SheetView.LayoutModeType.CellLayoutMode)
                    {
                        // Cells covered by a span but not at its top-left anchor are skipped, yet
                        // visibleColumn still advances so later lookups stay aligned; with a
                        // two-column span anchored at visible column 0, column 0 gets ColumnSpan 2
                        // and the next visible column is skipped.
                        unit = colFooterLayoutModel.Find(visibleRowIndex, visibleColumn);
                        if (unit != null)
                        {
                            if ((unit.RowCount > 1) || (unit.ColumnCount > 1))
                            {
                                if (unit.Row != visibleRowIndex || unit.Column != visibleColumn)
                                {
                                    visibleColumn++;
                                    continue;
                                }
                            }
                        }
                    }

                    cell = new ColumnFooterCell(theSpread);
                    row.Cells.Add(cell);
                    info.Reset();

                    // Style and value are looked up by model column, converted from view column i,
                    // while the id passed to the renderer uses i.
                    sheetView.ColumnFooterStyleModel.GetCompositeInfo(index, sheetView.GetModelColumnFromViewColumn(i), index % sheetView.ColumnFooterStyleModel.AltRowCount, info);

                    cell.CreateFooterCell(index, i, info, GetColumnFooterValue(sheetView, index, sheetView.GetModelColumnFromViewColumn(i), false));
                    if (unit != null)
                    {
                        if ((unit.RowCount > 1) || (unit.ColumnCount > 1))
                        {
                            if ((unit.Row == visibleRowIndex) && unit.Column == visibleColumn)
                            {
                                // The anchor records its view column in col, and visibleColumn +
                                // iFirstColIndex in scol.
                                cell.RowSpan = unit.RowCount;
                                cell.ColumnSpan = unit.ColumnCount;
                                cell.Attributes.Add("col", "" + (i));
                                cell.Attributes.Add("scol", "" + (visibleColumn + iFirstColIndex));
                            }
                        }
                    }

                    visibleColumn++;
                }
            }

            // The gray filler cell goes only on the first visible row of the scrolling part,
            // spanning all footer rows at 99% width, and only for a top-level spread or one whose
            // parent sheet has no child relations.
            if (theSpread.GetParentSpread() == null || theSpread.GetParentSpread().ActiveSheetView.ChildRelationCount == 0)
            {
                if (visibleRowIndex == 0 && !frozenColumns)
                {
                    TableCell cell2 = new TableCell();
                    // An empty gray-area color falls back to SystemColors.Control; Transparent
                    // leaves BackColor unset.
                    if (sheetView.HeaderGrayAreaColor.IsEmpty)
                    {
                        cell2.BackColor = SystemColors.Control;
                    }
                    else if (sheetView.HeaderGrayAreaColor != Color.Transparent)
                    {
                        cell2.BackColor = sheetView.HeaderGrayAreaColor;
                    }

                    cell2.Attributes.CssStyle.Add("background-color", RalraNo.GetColorValue(cell2.BackColor));
                    string strCursorType = RalraNo.EnumConvorterToString(theSpread.ActiveSheetView.GrayAreaCursorType);
                    // A cursor image URL is put ahead of the named cursor, with auto used when
                    // none is set, giving url('<image>'), auto; a bare auto is written as default,
                    // and an empty or notset value writes no cursor.
                    if (theSpread.ActiveSheetView.GrayAreaCursorImageUrl != null && theSpread.ActiveSheetView.GrayAreaCursorImageUrl.Length > 0)
                    {
                        strCursorType = "url('" + theSpread.ActiveSheetView.GrayAreaCursorImageUrl + "'), " + (strCursorType.Length == 0 || strCursorType == "notset" ? "auto" : strCursorType);
                    }
                    if (strCursorType.ToLowerInvariant() == "auto")
                    {
                        strCursorType = "default";
                    }

                    if (strCursorType.Length > 0 && strCursorType != "notset")
                    {
                        cell2.Attributes.CssStyle.Add("cursor", strCursorType);
                    }

                    cell2.Attributes.Add("ControlType", "chgrayarea");

                    cell2.RowSpan = sheetView.ColumnFooter.RowCount;
                    cell2.Width = new Unit("99%");

                    row.Cells.Add(cell2);

                    cell2.Text = "&nbsp;";

                    if (theSpread.safari)
                    {
                        cell2.Attributes.CssStyle.Add("border-top", "0px");
                    }
                }
            }

            // Rows whose footer axis forbids resizing are marked Sizable=false.
            bool isResizable = sheetView.ColumnFooterRowAxisModel.GetResizable(index);
            if (!isResizable)
            {
                row.Attributes.Add("Sizable", "false");
            }
        }

        /// <summary>
        /// Returns the last index reached while counting cr.ColumnCount visible columns from col,
        /// skipping hidden ones. From col 2 with a count of 2 and column 3 hidden, it visits 2, 3
        /// and 4 and returns 4. The end of the sheet stops it at ColumnCount - 1, and a count of 0
        /// returns col - 1.
        /// </summary>
        protected int GetNextColumn(CellRange cr, int col)
        {
            SheetView sheetView = theSpread.ActiveSheetView;
            int span = 0;
            int index = col;
            while (span < cr.ColumnCount)
            {
                if (sheetView.GetColumnVisible(index))
                {
                    span++;
                }
                index++;
                if (index >= sheetView.ColumnCount)
                {
                    break;
                }
            }
            return (index - 1);
        }

        protected override void OnPreRender(EventArgs e)
        {
            // Content is rebuilt from current state on every render, and only when this spread and
            // each of its ancestors has at least one sheet.
            this.Controls.Clear();
            this.ClearChildViewState();

            RalraNo spread = this.theSpread;
            bool renderHere = (spread != null);
            for (; spread != null; spread = spread.GetParentSpread())
            {
                if (spread.Sheets.Count == 0)
                {
                    renderHere = false;
                    break;
                }
            }

            if (renderHere)
            {
                CreateControl(false);
            }
            base.OnPreRender(e);
        }

    }
}

/*
 * Renders one spreadsheet row either as a normal table row or, in row-template layout mode, as
 * several HTML rows laid out by the sheet's RowTemplate. The constructors fix the sheet, the
 * layout mode, the template and which part of the spread the row belongs to. Render then sorts the
 * row's existing cells: in design mode or without client script, the cells tagged as corner,
 * row-header or footer-header are set aside, and the rest go into a list indexed by sheet column.
 * Corner and row-header parts produce one cell spanning all visible template rows. Other parts
 * place each template position's sheet cell with its spans and fill gaps with generated header,
 * footer, selection or blank cells. Extender cells are also rendered into a separate writer whose
 * output is discarded.
 */
using System;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Collections;
using System.IO;
using FarPoint.Web.Spread.Model;

namespace FarPoint.Web.Spread
{
    /// <summary>
    /// Create table rows for the element with different 
    /// </summary>
    internal class TableRowEx : TableRow
    {
        //AP, wrapper for tablerow...
        private SheetView.LayoutModeType _layoutMode;
        /// <summary>
        /// These fields stay null, default or false when the parameterless constructor is used.
        /// </summary>
        private LayoutTemplate rowTemplate;
        private SpreadPart _part;
        private SheetView _sheet;
        private RalraNo _spread;
        private bool _designMode = false;
        private bool _isSelectedRow = false;

        private RalraNo ralraNo
        {
            get
            {
                if (_spread == null)
                {
                    // Walks up the control parents until it reaches the Page, keeping the last
                    // RalraNo found, which is the outermost one. When none is found it falls back
                    // to the sheet's spread. The result is cached.
                    for (Control c = this; c != null && !(c is System.Web.UI.Page); c = c.Parent)
                    {
                        if (c is RalraNo)
                            _spread = (RalraNo)c;
                    }
                    if (_spread == null)
                        _spread = _sheet.RalraNo;
                }
                return _spread;
            }
        }

        public TableRowEx()
        {
        }

        public TableRowEx(SheetView sheet)
            : this()
        {
            // Layout mode and template are taken once here, so later changes to the sheet's
            // LayoutMode do not affect a row already built.
            if (sheet == null ||
                (sheet.LayoutMode == SheetView.LayoutModeType.RowTemplateLayoutMode && sheet.RowTemplate == null))
            {
                throw (new ArgumentNullException("sheet"));
            }
            _sheet = sheet;
            _layoutMode = sheet.LayoutMode;
            if (_layoutMode == SheetView.LayoutModeType.RowTemplateLayoutMode)
                rowTemplate = sheet.RowTemplate;
        }


        /// <summary>
        /// A row made without a part counts as Cell, the first member.
        /// </summary>
        public enum SpreadPart
        {
            Cell,
            ColumnHeader,
            RowHeader,
            Corner,
            ColumnFooter
        }

        public TableRowEx(SheetView sheet, SpreadPart part)
            : this(sheet)
        {
            _part = part;
        }

        public TableRowEx(SheetView sheet, SpreadPart part, bool designMode)
            : this(sheet, part)
        {
            _designMode = designMode;
        }

        public TableRowEx(SheetView sheet, SpreadPart part, bool designMode, bool selectedRow)
            : this(sheet, part, designMode)
        {
            _isSelectedRow = selectedRow;
        }

        protected override void Render(HtmlTextWriter writer)
        {

            // In cell layout mode the row renders as a plain TableRow and the template logic below
            // is skipped.
            if (_layoutMode == FarPoint.Web.Spread.SheetView.LayoutModeType.CellLayoutMode)
            {
                base.Render(writer);
                return;
            }

            // Extender cells are rendered into this throwaway writer; its text never reaches the
            // page, and it is closed at the end of Render.
            HtmlTextWriter clientWriter = new HtmlTextWriter(new StringWriter(new StringBuilder()));

            //AP, We need to reset the rowlayoutmodel.  This tells to completely reformulate the layout axis model
            //and layout model.
            this.rowTemplate.LayoutModel = null;

            ArrayList list = new ArrayList();

            TableCell ch = null;
            TableCell rh = null;
            TableCell cf = null;

            // Each cell not held aside goes into list in its original order, and list positions
            // are later used as sheet column indexes.
            for (int od = 0; od < this.Cells.Count; od++)
            {
                if (_designMode || !ralraNo.EnableClientScript)
                {
                    //make sure we dont include these tags for these renderings.
                    string attribute = this.Cells[od].Attributes["rtlPart"];
                    // The rtlPart tag is removed before a held-aside cell is rendered; if several
                    // cells carry the same tag, the last one wins.
                    if (attribute == "c")
                    {
                        ch = this.Cells[od];
                        ch.Attributes.Remove("rtlPart");
                        continue;
                    }
                    else if (attribute == "rh")
                    {
                        rh = this.Cells[od];
                        rh.Attributes.Remove("rtlPart");
                        continue;
                    }
                    else if (attribute == "cf")
                    {
                        cf = this.Cells[od];
                        cf.Attributes.Remove("rtlPart");
                        continue;
                    }
                }

                list.Add(this.Cells[od]);
            }


            // Corner and row-header parts emit one TableRow per visible template row, each with
            // the template row's height and this row's attributes.
            if (_part == SpreadPart.Corner || _part == SpreadPart.RowHeader)
            {
                bool first = true;
                for (int y = 0; y < rowTemplate.RowCount; y++)
                {
                    if (rowTemplate.GetRowVisible(y))
                    {
                        TableRow row = new TableRow();
                        this.ApplyAttributes(row);

                        //The Row Header is just one cell at each row.
                        row.Height = rowTemplate.LayoutRowAxisModel.GetSize(y);
                        // Only when exactly one cell was collected does the first visible row get
                        // it, spanning all visible rows; the later rows stay empty so the span can
                        // fill them, and any other cell count leaves every row empty.
                        if (list.Count == 1)
                        {
                            if (first)
                            {
                                //Set the rowspan to the visible number of rows.
                                ((TableCell)list[0]).RowSpan = rowTemplate.VisibleRowCount;

                                ((TableCell)list[0]).Attributes.Add("scol", "0");
                                if (((TableCell)list[0]).Attributes["FpCellType"] == "ExtenderCellType" ||
                                    ((TableCell)list[0]).Attributes["CellType"] == "ExtenderCellType")
                                    ((TableCell)list[0]).RenderControl(clientWriter);
                                row.Cells.Add(((TableCell)list[0]));
                                first = false;
                            }
                        }
                        row.RenderControl(writer);
                    }
                }
            }
            else
            {

                // usedList keeps each sheet column from being placed twice, and actualRow numbers
                // the visible rows from 0 into the "row" attribute.
                ArrayList usedList = new ArrayList();
                int actualRow = 0;

                // Each flag makes sure the corner, row-header and footer-header cells are added
                // once, to the first generated row where they apply, so their row span covers the
                // rest.
                bool added = false;
                bool srowadded = false;
                bool footerAdded = false;
                for (int y = 0; y < rowTemplate.RowCount; y++)
                {
                    if (rowTemplate.GetRowVisible(y))
                    {
                        TableRow row = new TableRow();
                        this.ApplyAttributes(row);

                        row.Attributes.Add("row", actualRow.ToString());
                        //The Row Header is just one cell at each row.
                        row.Height = rowTemplate.LayoutRowAxisModel.GetSize(y);
                        if (!added)
                        {
                            // The held-aside cells exist only in design mode or without client
                            // script, and are added only while row headers are visible.
                            if (_designMode || !ralraNo.EnableClientScript)
                            {
                                if (ch != null)
                                {
                                    if (_sheet.RowHeaderVisible)
                                    {
                                        //Set the rowspan to the visible number of rows.
                                        ch.RowSpan = rowTemplate.VisibleRowCount;

                                        row.Cells.Add(ch);
                                        added = true;
                                    }
                                }
                            }
                        }


                        if (!srowadded)
                        {
                            if (_designMode || !ralraNo.EnableClientScript)
                            {
                                if (rh != null)
                                {
                                    if (_sheet.RowHeaderVisible)
                                    {
                                        //Set the rowspan to the visible number of rows.
                                        rh.RowSpan = rowTemplate.VisibleRowCount;

                                        row.Cells.Add(rh);
                                        srowadded = true;
                                    }
                                }
                            }
                        }

                        if (!footerAdded)
                        {
                            //AP, add a row header to the last row of the footer.
                            if (this._part == SpreadPart.ColumnFooter)
                            {
                                if (_designMode || !ralraNo.EnableClientScript)
                                {
                                    if (cf != null)
                                    {
                                        if (_sheet.RowHeaderVisible)
                                        {
                                            //Set the rowspan to the visible number of rows.
                                            cf.RowSpan *= rowTemplate.VisibleRowCount;

                                            row.Cells.Add(cf);
                                            footerAdded = true;
                                        }
                                    }
                                }
                            }
                        }

                        // indexActual counts visible template columns, including those covered by
                        // a span, and becomes each cell's "scol" attribute.
                        int indexActual = 0;
                        for (int x = 0; x < rowTemplate.ColumnCount; x++)
                        {
                            if (rowTemplate.GetColumnVisible(x))
                            {

                                // Find gives the span that covers this template position, or null
                                // when none does.
                                CellRange range = rowTemplate.LayoutModel.Find(y, x);
                                //This happens when the span exceeds the footer count and the footer
                                //is supposed to be multilined.
                                if (range != null)
                                {
                                    // A span that reaches past the visible rows is cut to the
                                    // visible template rows from its start onward; for example a
                                    // span starting at row 1 with 3 rows in a 3-row template with
                                    // all rows visible gives 1 + 3 > 3, so it is cut to 2.
                                    if (range.Row + range.RowCount > rowTemplate.VisibleRowCount)
                                    {
                                        int rowCorrect = 0;
                                        for (int ds = range.Row; ds < rowTemplate.RowCount; ds++)
                                        {
                                            if (rowTemplate.GetRowVisible(ds))
                                                rowCorrect++;
                                        }
                                        range = new CellRange(range.Row, range.Column, Math.Min(range.RowCount, rowCorrect), range.ColumnCount);
                                    }
                                }
                                if (range != null)
                                {
                                    if (range.RowCount > 1 || range.ColumnCount > 1)
                                    {
                                        // Positions covered by a span but not at its top-left
                                        // corner add no cell, though they still advance
                                        // indexActual.
                                        if (range.Row != y || range.Column != x)
                                        {
                                            indexActual++;
                                            continue;
                                        }
                                    }
                                }

                                // The template position is mapped to a sheet column, whose cell is
                                // used only when that column is in range for both the sheet and
                                // the list, not yet placed, and visible.
                                int actual = rowTemplate.FindColumnIndex(y, x);
                                TableCell cell = null;
                                if (actual > -1 && actual < _sheet.ColumnCount && actual < list.Count && !usedList.Contains(actual) && _sheet.GetColumnVisible(actual))
                                {

                                    cell = (TableCell)list[actual];

                                    usedList.Add(actual);
                                    cell.Attributes.Add("col", actual.ToString());
                                    if (cell.Attributes["FpCellType"] == "ExtenderCellType" ||
                                        cell.Attributes["CellType"] == "ExtenderCellType")
                                    {
                                        cell.RenderControl(clientWriter);
                                    }
                                }
                                else
                                {
                                    // In other cases a filler cell is made: headers and footers
                                    // get a cell built with the part's composite default style,
                                    // added to Cells only for the create call and removed
                                    // afterwards.
                                    if (_part == SpreadPart.ColumnHeader)
                                    {
                                        StyleInfo st = new StyleInfo();
                                        st.CopyFrom(_sheet.ColumnHeaderStyleModel.GetCompositeInfo(-1, -1, -1, null));
                                        st.Compose(_sheet.ColumnHeaderDefault);
                                        cell = new ColumnHeaderCell(ralraNo);
                                        this.Cells.Add(cell);
                                        ((ColumnHeaderCell)cell).CreateHeaderCell(y, x, st, null);
                                        this.Cells.Remove(cell);
                                    }
                                    else if (_part == SpreadPart.ColumnFooter)
                                    {
                                        StyleInfo st = new StyleInfo();
                                        st.CopyFrom(_sheet.ColumnFooterStyleModel.GetCompositeInfo(-1, -1, -1, null));
                                        st.Compose(_sheet.ColumnFooterDefault);
                                        cell = new ColumnFooterCell(ralraNo);
                                        this.Cells.Add(cell);
                                        ((ColumnFooterCell)cell).CreateFooterCell(y, x, st, null);
                                        this.Cells.Remove(cell);
                                    }
                                    else if (_part == SpreadPart.Cell && _isSelectedRow && !_designMode)
                                    {
                                        cell = new TableCell();
                                        cell.BackColor = _sheet.SelectionBackColor;
                                        Border.ApplyBorder(cell, _sheet.SelectionBorder);
                                    }
                                    else
                                    {
                                        cell = new TableCell();
                                        cell.Text = "&nbsp";
                                    }
                                    // Filler cells are marked read-only with column -1, so they
                                    // carry no sheet column.
                                    cell.Attributes.Add("FpCellType", "readonly");
                                    cell.Attributes.Add("col", "-1");

                                }

                                // The anchor of a multi-cell span gets the span's size; every
                                // other placed cell is forced to 1 by 1, which clears any earlier
                                // span.
                                if (range != null)
                                {
                                    if (range.RowCount > 1 || range.ColumnCount > 1)
                                    {
                                        if (range.Row == y && range.Column == x)
                                        {
                                            cell.RowSpan = range.RowCount;
                                            cell.ColumnSpan = range.ColumnCount;
                                        }
                                    }
                                    else
                                    {
                                        cell.RowSpan = 1;
                                        cell.ColumnSpan = 1;
                                    }
                                }
                                else
                                {
                                    cell.RowSpan = 1;
                                    cell.ColumnSpan = 1;
                                }
                                cell.Attributes.Add("scol", indexActual.ToString());
                                row.Cells.Add(cell);
                                indexActual++;

                            }
                        }
                        // Gray Area of Column Header and Footer
                        if (_part == SpreadPart.ColumnHeader ||
                            _part == SpreadPart.ColumnFooter)
                        {
                            // The gray area is appended only to template row 0, and only when that
                            // row is visible and the last collected cell is tagged "chgrayarea";
                            // its span is multiplied by the visible row count.
                            if (y == 0)
                            {
                                if (list.Count > 0)
                                {
                                    TableCell tc = (TableCell)list[list.Count - 1];
                                    if (tc.Attributes["ControlType"] == "chgrayarea")
                                    {
                                        tc.RowSpan *= rowTemplate.VisibleRowCount;
                                        row.Cells.Add(tc);
                                    }
                                }
                            }
                        }
                        // Each generated row is rendered straight away, so in template mode this
                        // TableRowEx writes no row tag of its own.
                        row.RenderControl(writer);
                        actualRow++;
                    }
                }
            }
            clientWriter.Close();
        }


        /// <summary>
        /// Copies every attribute of this row to a generated row, so each HTML row carries the same
        /// ids and flags as the original.
        /// </summary>
        private void ApplyAttributes(TableRow row)
        {
            // Add Attributes to Render
            foreach (string key in this.Attributes.Keys)
            {
                row.Attributes.Add(key, this.Attributes[key]);
            }
        }
    }
}

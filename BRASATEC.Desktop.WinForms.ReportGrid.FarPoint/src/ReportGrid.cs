namespace BRASATEC.Desktop.WinForms.ReportGrid.FarPoint
{
    using System;
    using System.Drawing;
    using System.Globalization;
    using System.Windows.Forms;

    using BRASATEC.Shared.ReportGrid.Abstractions;

    using global::FarPoint.Excel;
    using global::FarPoint.Win;
    using global::FarPoint.Win.Spread;
    using global::FarPoint.Win.Spread.CellType;

    /// <summary>
    /// A report written cell by cell into the tabs (sheets) of a grid control. Writing starts at the
    /// top left of the current tab; Write fills the cell at the position and moves one column on,
    /// NextColumn skips columns and LineFeed goes to the first column of a later row. The tab grows as
    /// cells are written. Clear removes every tab.
    /// </summary>
    public class ReportGrid : UserControl, IReportGrid
    {
        private static readonly Color ShadeColor = Color.FromArgb(230, 230, 230);

        private readonly RalraNo spread;
        private SheetView sheet;
        private CultureInfo locale = CultureInfo.CurrentCulture;
        private bool showColumnHeader = true;
        private bool showRowHeader = true;

        public ReportGrid()
        {
            spread = new RalraNo();
            spread.Dock = DockStyle.Fill;
            Controls.Add(spread);
        }

        /// <summary>
        /// The row the next cell is written to.
        /// </summary>
        public int Row { get; private set; }

        /// <summary>
        /// The column the next cell is written to.
        /// </summary>
        public int Column { get; private set; }

        /// <summary>
        /// The number of tabs of the report.
        /// </summary>
        public int TabCount => spread.Sheets.Count;

        /// <summary>
        /// Whether the tabs show their column header (A, B, C...).
        /// </summary>
        public bool ShowColumnHeader
        {
            get => showColumnHeader;
            set
            {
                showColumnHeader = value;
                for (int i = 0; i < spread.Sheets.Count; i++)
                {
                    spread.Sheets[i].ColumnHeaderVisible = value;
                }
            }
        }

        /// <summary>
        /// Whether the tabs show their row header (1, 2, 3...).
        /// </summary>
        public bool ShowRowHeader
        {
            get => showRowHeader;
            set
            {
                showRowHeader = value;
                for (int i = 0; i < spread.Sheets.Count; i++)
                {
                    spread.Sheets[i].RowHeaderVisible = value;
                }
            }
        }

        /// <summary>
        /// Sets the culture the numbers of the report are shown in.
        /// </summary>
        public void Initialize(CultureInfo locale)
        {
            this.locale = locale ?? CultureInfo.CurrentCulture;
        }

        /// <summary>
        /// Removes every tab; the next BeginWriting starts a new one.
        /// </summary>
        public void Clear()
        {
            spread.Sheets.Clear();
            sheet = null;
            Row = 0;
            Column = 0;
        }

        public void BeginWriting(bool addTab, string title = "")
        {
            if (addTab || sheet == null)
            {
                AddTab(title);
            }
        }

        /// <summary>
        /// Adds an empty tab with the title (a numbered name when none is given), makes it the one
        /// written and shown, and goes to its top left cell.
        /// </summary>
        public void AddTab(string title = "")
        {
            sheet = new SheetView();
            sheet.SheetName = string.IsNullOrEmpty(title) ? "Report " + (spread.Sheets.Count + 1) : title;
            sheet.RowCount = 0;
            sheet.ColumnCount = 0;
            sheet.ColumnHeaderVisible = showColumnHeader;
            sheet.RowHeaderVisible = showRowHeader;
            spread.Sheets.Add(sheet);
            spread.ActiveSheet = sheet;
            Row = 0;
            Column = 0;
        }

        /// <summary>
        /// Makes the tab of that name the one written and shown; writing goes on from its top left cell.
        /// </summary>
        public void SetCurrentTab(string tabName)
        {
            var found = spread.Sheets.Find(tabName);
            if (found == null)
            {
                throw new ArgumentException($"The report has no tab named '{tabName}'.", nameof(tabName));
            }

            sheet = found;
            spread.ActiveSheet = sheet;
            Row = 0;
            Column = 0;
        }

        public void SetPosition(int r, int c)
        {
            Row = r;
            Column = c;
        }

        public void Write(object data, ReportGridContentType contentType = ReportGridContentType.Text, int? numericPrecision = null, ReportGridAlignment alignment = ReportGridAlignment.Left, ReportGridCellStyles cellStyle = ReportGridCellStyles.Normal, int? fontSize = null, ReportGridFontStyles fontStyle = ReportGridFontStyles.Regular, Color? fontColor = null, Color? cellColor = null)
        {
            EnsureSize(Row, Column);
            var cell = sheet.Cells[Row, Column];
            if (numericPrecision.HasValue && IsNumber(data))
            {
                cell.CellType = new NumberCellType { DecimalPlaces = numericPrecision.Value, DecimalSeparator = locale.NumberFormat.NumberDecimalSeparator };
            }

            // NoWrap needs nothing: the grid's default cell type does not wrap text.

            cell.Value = data;
            if (alignment != ReportGridAlignment.NotSet)
            {
                cell.HorizontalAlignment = alignment == ReportGridAlignment.Center ? CellHorizontalAlignment.Center
                    : alignment == ReportGridAlignment.Right ? CellHorizontalAlignment.Right : CellHorizontalAlignment.Left;
            }

            var style = FontStyle.Regular;
            if (fontStyle == ReportGridFontStyles.Bold || (cellStyle & ReportGridCellStyles.Bold) != 0) style |= FontStyle.Bold;
            if ((cellStyle & ReportGridCellStyles.Italic) != 0) style |= FontStyle.Italic;
            if ((cellStyle & ReportGridCellStyles.Underline) != 0) style |= FontStyle.Underline;
            if (style != FontStyle.Regular || fontSize.HasValue)
            {
                cell.Font = new Font(Font.FontFamily, fontSize ?? Font.Size, style);
            }

            if (fontColor.HasValue) cell.ForeColor = fontColor.Value;
            if (cellColor.HasValue) cell.BackColor = cellColor.Value;
            else if ((cellStyle & ReportGridCellStyles.Shade) != 0) cell.BackColor = ShadeColor;

            var border = BorderOf(cellStyle);
            if (border != null) cell.Border = border;
            Column++;
        }

        /// <summary>
        /// Writes one array formula over the next arrayLength cells of the row and moves past them.
        /// </summary>
        public void WriteArrayFormula(string formula, int arrayLength)
        {
            EnsureSize(Row, Column + arrayLength - 1);
            sheet.Cells[Row, Column, Row, Column + arrayLength - 1].FormulaArray = formula;
            Column += arrayLength;
        }

        public void MergeCells(int startRow, int startColumn, int rowCount, int columnCount)
        {
            EnsureSize(startRow + rowCount - 1, startColumn + columnCount - 1);
            sheet.AddSpanCell(startRow, startColumn, rowCount, columnCount);
        }

        public void SetFrozenRowColumnCounts(int rowCount = 0, int columnCount = 0)
        {
            sheet.FrozenRowCount = rowCount;
            sheet.FrozenColumnCount = columnCount;
        }

        public void NextColumn(int columnCount = 1)
        {
            Column += columnCount;
        }

        public void LineFeed(int rowCount = 1)
        {
            Row += rowCount;
            Column = 0;
        }

        public void FinishedWriting()
        {
            // Each column is made as wide as its widest cell.
            for (int c = 0; c < sheet.ColumnCount; c++)
            {
                sheet.Columns[c].Width = sheet.Columns[c].GetPreferredWidth();
            }
        }

        /// <summary>
        /// Saves every tab of the report as a sheet of an Excel (.xlsx) workbook.
        /// </summary>
        public void SaveExcel(string fileName)
        {
            spread.SaveExcel(fileName, ExcelSaveFlags.UseOOXMLFormat);
        }

        /// <summary>
        /// Makes this report a copy of another: its tabs with their cells (values, types, fonts,
        /// colours, alignment, borders), spans, frozen rows and columns and column widths.
        /// </summary>
        public void DuplicateData(ReportGrid grid)
        {
            Clear();
            locale = grid.locale;
            for (int i = 0; i < grid.spread.Sheets.Count; i++)
            {
                var source = grid.spread.Sheets[i];
                AddTab(source.SheetName);
                sheet.RowCount = source.RowCount;
                sheet.ColumnCount = source.ColumnCount;
                for (int r = 0; r < source.RowCount; r++)
                {
                    for (int c = 0; c < source.ColumnCount; c++)
                    {
                        var from = source.Cells[r, c];
                        var to = sheet.Cells[r, c];
                        to.CellType = from.CellType;
                        to.Value = from.Value;
                        to.HorizontalAlignment = from.HorizontalAlignment;
                        to.Font = from.Font;
                        to.ForeColor = from.ForeColor;
                        to.BackColor = from.BackColor;
                        to.Border = from.Border;
                        if (from.RowSpan > 1 || from.ColumnSpan > 1)
                        {
                            to.RowSpan = from.RowSpan;
                            to.ColumnSpan = from.ColumnSpan;
                        }
                    }
                }

                for (int c = 0; c < source.ColumnCount; c++)
                {
                    sheet.Columns[c].Width = source.Columns[c].Width;
                }

                sheet.FrozenRowCount = source.FrozenRowCount;
                sheet.FrozenColumnCount = source.FrozenColumnCount;
            }

            if (grid.sheet != null)
            {
                SetCurrentTab(grid.sheet.SheetName);
            }
        }

        private void EnsureSize(int row, int column)
        {
            if (sheet == null)
            {
                AddTab();
            }

            if (sheet.RowCount <= row) sheet.RowCount = row + 1;
            if (sheet.ColumnCount <= column) sheet.ColumnCount = column + 1;
        }

        private static bool IsNumber(object data)
        {
            return data is double || data is float || data is decimal || data is int || data is long || data is short;
        }

        /// <summary>
        /// The border the cell styles ask for: a box for Border and OutlineBorder, a line above for
        /// TopBorder, a line below for BottomBorder, a double line below for FinalBorder, a dotted
        /// line below for Dots and a line on the left and below for IndentedBorder; null for none.
        /// </summary>
        private static IBorder BorderOf(ReportGridCellStyles style)
        {
            if ((style & (ReportGridCellStyles.Border | ReportGridCellStyles.OutlineBorder)) != 0)
            {
                return new LineBorder(Color.Black);
            }

            var none = new ComplexBorderSide(ComplexBorderSideStyle.None);
            ComplexBorderSide left = none, top = none, bottom = none;
            if ((style & ReportGridCellStyles.TopBorder) != 0) top = new ComplexBorderSide(ComplexBorderSideStyle.ThinLine);
            if ((style & ReportGridCellStyles.BottomBorder) != 0) bottom = new ComplexBorderSide(ComplexBorderSideStyle.ThinLine);
            if ((style & ReportGridCellStyles.FinalBorder) != 0) bottom = new ComplexBorderSide(ComplexBorderSideStyle.DoubleLine);
            if ((style & ReportGridCellStyles.Dots) != 0) bottom = new ComplexBorderSide(ComplexBorderSideStyle.Dotted);
            if ((style & ReportGridCellStyles.IndentedBorder) != 0)
            {
                left = new ComplexBorderSide(ComplexBorderSideStyle.ThinLine);
                bottom = new ComplexBorderSide(ComplexBorderSideStyle.ThinLine);
            }

            if (left == none && top == none && bottom == none)
            {
                return null;
            }

            return new ComplexBorder(left, top, none, bottom);
        }
    }
}

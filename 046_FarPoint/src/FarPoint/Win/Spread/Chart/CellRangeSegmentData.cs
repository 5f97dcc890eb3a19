using System;

namespace FarPoint.Win.Spread.Chart
{
    /// <summary>
    /// A cell range of a sheet taken as the data of a sparkline or of a chart data field: besides the
    /// range it tells whether its row and its column are relative (to the origin cell, the cell of the
    /// sparkline), and it follows its sheet, raising <see cref="DataChanged"/> when a property of the
    /// sheet changes, until it is disposed.
    /// </summary>
    public class CellRangeSegmentData : SheetCellRange, ISegmentData, ISegmentMatrixData, IDisposable
    {
        private SheetView listenedSheet;

        /// <summary>
        /// A range of <paramref name="sheetView"/> with the relations of its row and column; the
        /// data setting, the order flags and the origin cell go with it to the sparklines made from it.
        /// </summary>
        internal CellRangeSegmentData(SheetView sheetView, int row, int column, int rowCount, int columnCount, bool isRelativeRow, bool isRelativeColumn, object dataSetting, bool rowDirection, SparklineOrigin origin, bool rowOrderReversed)
            : base(sheetView, row, column, rowCount, columnCount)
        {
            this.IsRelativeRow = isRelativeRow;
            this.IsRelativeColumn = isRelativeColumn;
            this.DataSetting = dataSetting;
            this.RowDirection = rowDirection;
            this.Origin = origin;
            this.RowOrderReversed = rowOrderReversed;
            if (sheetView != null)
            {
                this.listenedSheet = sheetView;
                sheetView.PropertyChanged += this.OnSheetPropertyChanged;
            }
        }

        /// <summary>Gets whether the row of the range is relative to the origin cell (no $ before it).</summary>
        public bool IsRelativeRow { get; }

        /// <summary>Gets whether the column of the range is relative to the origin cell (no $ before it).</summary>
        public bool IsRelativeColumn { get; }

        /// <summary>Gets the setting of the data (how hidden and empty cells are read), or null.</summary>
        internal object DataSetting { get; }

        /// <summary>Gets the row flag the sparklines made from this range take (see SheetView.CreateSparklineGroup).</summary>
        public bool RowDirection { get; }

        /// <summary>Gets the column flag the sparklines made from this range take (see SheetView.CreateSparklineGroup).</summary>
        public bool RowOrderReversed { get; }

        /// <summary>Gets the cell the relative parts of the range count from, or null.</summary>
        internal SparklineOrigin Origin { get; }

        /// <summary>Occurs when the sheet of the range changes.</summary>
        public event SegmentDataChangedEventHandler DataChanged;

        /// <summary>The number of cells of the range.</summary>
        int ISegmentData.Count
        {
            get { return Math.Max(0, this.RowCount) * Math.Max(0, this.ColumnCount); }
        }

        /// <summary>The value of the cell at the index, counting row by row; null without a sheet.</summary>
        object ISegmentData.GetValue(int index)
        {
            if (this.ColumnCount <= 0)
            {
                return null;
            }
            return this.GetValue(index / this.ColumnCount, index % this.ColumnCount);
        }

        /// <summary>The value of the cell at a row and column inside the range; null without a sheet.</summary>
        public object GetValue(int row, int column)
        {
            SheetView sheet = this.SheetView;
            return sheet == null ? null : sheet.GetValue(this.Row + row, this.Column + column);
        }

        private void OnSheetPropertyChanged(object sender, SheetViewPropertyChangeEventArgs e)
        {
            SegmentDataChangedEventHandler handler = this.DataChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        /// <summary>Stops following the sheet.</summary>
        public void Dispose()
        {
            if (this.listenedSheet != null)
            {
                this.listenedSheet.PropertyChanged -= this.OnSheetPropertyChanged;
                this.listenedSheet = null;
            }
        }
    }
}

using System;

namespace FarPoint.Win.Spread
{
	/// <summary>
    /// Represents event data for the <see cref="SheetView.AutoSortColumn"/> event.
	/// </summary>
	public class AutoSortingColumnEventArgs : EventArgs
	{
        /// <summary>
        /// Cancel starts false and nothing in this class sets it, so only a handler can turn it on.
        /// </summary>
        bool cancel;
        int column;
        bool ascending;
        SheetView sheetView;
        bool showIndicator;
        /// <summary>
        /// Both frozen-area flags stay false when the four-argument constructor is used. Only the
        /// six-argument overload or a handler sets them.
        /// </summary>
        bool sortFrozenRows;
        bool sortTrailingFrozenRows;

        /// <summary>
        /// Initialize a new instance of <see cref="AutoSortingColumnEventArgs"/> class.
        /// </summary>
        /// <param name="sheetView">Sheet where sorting occurs.</param>
        /// <param name="column">Index of sorted column.</param>
        /// <param name="ascending"><b>True</b> for ascending sorting, <b>false</b> - for descending.</param>
        /// <param name="showIndicator">Was sortIndicator shown when the event was raised.</param>
		public AutoSortingColumnEventArgs(SheetView sheetView, int column, bool ascending, bool showIndicator)
		{
			this.sheetView = sheetView;
			this.column = column;
			this.ascending = ascending;
            this.showIndicator = showIndicator;
		}

        /// <summary>
        /// Initialize a new instance of <see cref="AutoSortingColumnEventArgs"/> class.
        /// </summary>
        /// <param name="sheetView">Sheet where sorting occurs.</param>
        /// <param name="column">Index of sorted column.</param>
        /// <param name="ascending"><b>True</b> for ascending sorting, <b>false</b> - for descending.</param>
        /// <param name="showIndicator">Was sortIndicator shown when the event was raised.</param>
        /// <param name="sortFrozenRows">Whether rows in the frozen rows area should be sorted.</param>
        /// <param name="sortTrailingFrozenRows">Whether rows in the trailing frozen rows area should be sorted.</param>
        public AutoSortingColumnEventArgs(SheetView sheetView, int column, bool ascending, bool showIndicator
            , bool sortFrozenRows, bool sortTrailingFrozenRows)
        {
            // This overload also sets the two frozen-area flags, which the four-argument one
            // leaves false.
            this.sheetView = sheetView;
            this.column = column;
            this.ascending = ascending;
            this.showIndicator = showIndicator;
            this.sortFrozenRows = sortFrozenRows;
            this.sortTrailingFrozenRows = sortTrailingFrozenRows;
        }

        /// <summary>
        /// Gets or sets whether sorting is ascending.
        /// </summary>
		public bool Ascending
		{
			// Writable so a handler can change the direction. AutoSortedColumnEventArgs exposes
			// the same value read-only.
			get { return this.ascending; }
			set { this.ascending = value; }
		}

        /// <summary>
        /// Gets or sets if sorting should be canceled.
        /// </summary>
		public bool Cancel
		{
			get { return this.cancel; }
			set { this.cancel = value; }
		}

        /// <summary>
        /// Gets column index which was sorted.
        /// </summary>
		public int Column
		{
			// Column and Sheet have no setters. A handler can change only direction, cancel and
			// the frozen-area flags, never the column or the sheet.
			get { return this.column; }
		}

	    /// <summary>
	    /// Gets the sheet that was sorted.
	    /// </summary>
	    public SheetView Sheet
		{
			get { return this.sheetView; }
		}

        /// <summary>
        /// Gets a value indicating if sortIndicator was shown when the event was raised.
        /// </summary>
        public bool ShowIndicator
        {
            // Fixed at construction, so a handler can read this flag but cannot change it.
            get { return this.showIndicator; }
        }
        /// <summary>
        /// Gets or sets if rows in FrozenRowCount area should be sorted.
        /// </summary>
        public bool SortFrozenRows
        {
            get { return this.sortFrozenRows; }
            set { this.sortFrozenRows = value; }
        }
        /// <summary>
        /// Gets or sets if rows in FrozenTrailingRowCount area should be sorted.
        /// </summary>
        public bool SortTrailingFrozenRows
        {
            get { return this.sortTrailingFrozenRows; }
            set { this.sortTrailingFrozenRows = value; }
        }
    }
    /// <summary>
	/// Represents sort event data for the worksheet.
	/// </summary>
	public class AutoSortedColumnEventArgs : EventArgs
	{
        /// <summary>
        /// Read-only counterpart of AutoSortingColumnEventArgs. Every value is fixed at
        /// construction, and there is no Cancel or frozen-row flag, so handlers can only observe.
        /// </summary>
        SheetView sheetView;
        int column;
        bool ascending;
        bool showIndicator;

        /// <summary>
        /// Initialize a new instance of <see cref="AutoSortedColumnEventArgs"/> class.
        /// </summary>
        /// <param name="sheetView">Sheet where sorting occurs.</param>
        /// <param name="column">Sorted column.</param>
        /// <param name="ascending"><b>True</b> for ascending sorting, <b>false</b> - for descending.</param>
        /// <param name="showIndicator">Was sortIndicator shown when the event was raised.</param>
		public AutoSortedColumnEventArgs(SheetView sheetView, int column, bool ascending, bool showIndicator)
		{
			this.sheetView = sheetView;
			this.column = column;
			this.ascending = ascending;
            this.showIndicator = showIndicator;
        }

        /// <summary>
        /// Gets a value indicating whether sorting is ascending.
        /// </summary>
		public bool Ascending
		{
			get { return this.ascending; }
		}

        /// <summary>
        /// Gets a column that was sorted.
        /// </summary>
		public int Column
		{
			get { return this.column; }
		}

        /// <summary>
        /// Gets the sheet that was sorted.
        /// </summary>
		public SheetView Sheet
		{
			get { return this.sheetView; }
		}

        /// <summary>
        /// Gets a value indicating if sortIndicator was shown when the event was raised.
        /// </summary>
        public bool ShowIndicator
        {
            get { return this.showIndicator; }
        }

    }

	/// <summary>
	/// Represents filter event data for the worksheet.
	/// </summary>
	public class AutoFilteringColumnEventArgs : EventArgs
	{
		/// <summary>
		/// Cancel starts false and FilterString is writable, so a handler can either stop the
		/// filter or replace its string.
		/// </summary>
		bool cancel;
		int column;
		string filter;
		SheetView sheetView;
        /// <summary>
        /// Initializes a new instance of the <see cref="AutoFilteringColumnEventArgs"/> class.
        /// </summary>
        /// <param name="sheetView">The <see cref="SheetView"/> being filtered.</param>
        /// <param name="column">The column being filtered.</param>
        /// <param name="filterString">The filter being applied.</param>
		public AutoFilteringColumnEventArgs(SheetView sheetView, int column, string filterString)
		{
			this.sheetView = sheetView;
			this.column = column;
			// Stored as passed, with no null or format check.
			this.filter = filterString;
		}
        /// <summary>
        /// Gets or sets the filter string.
        /// </summary>
        /// <value>The filter string.</value>
		public string FilterString
		{
			get { return this.filter; }
			set { this.filter = value; }
		}
        /// <summary>
        /// Gets or sets a value indicating whether the filter operation should be canceled.
        /// </summary>
        /// <value><c>true</c> if cancel; otherwise, <c>false</c>.</value>
		public bool Cancel
		{
			get { return this.cancel; }
			set { this.cancel = value; }
		}
        /// <summary>
        /// Gets the column being filtered.
        /// </summary>
        /// <value>The column.</value>
		public int Column
		{
			get { return this.column; }
		}
        /// <summary>
        /// Gets the <see cref="SheetView"/> being filtered.
        /// </summary>
        /// <value>The sheet.</value>
		public SheetView Sheet
		{
			get { return this.sheetView; }
		}
	}

    /// <summary>
    /// Represents filter event data for the worksheet.
    /// </summary>
    public class AutoFilteredColumnEventArgs : EventArgs
    {
        /// <summary>
        /// Read-only counterpart of AutoFilteringColumnEventArgs, with no Cancel. FilterString
        /// reports the value given to the constructor.
        /// </summary>
        int column;
        string filter;
        SheetView sheetView;
        /// <summary>
        /// Initializes a new instance of the <see cref="AutoFilteredColumnEventArgs"/> class.
        /// </summary>
        /// <param name="sheetView">The <see cref="SheetView"/> being filtered.</param>
        /// <param name="column">The column being filtered.</param>
        /// <param name="filterString">The filter being applied.</param>
        public AutoFilteredColumnEventArgs(SheetView sheetView, int column, string filterString)
        {
            this.sheetView = sheetView;
            this.column = column;
            this.filter = filterString;
        }
        /// <summary>
        /// Gets the filter string.
        /// </summary>
        /// <value>The filter string.</value>
        public string FilterString
        {
            get { return this.filter; }
        }
        /// <summary>
        /// Gets the column being filtered.
        /// </summary>
        /// <value>The column.</value>
        public int Column
        {
            get { return this.column; }
        }
        /// <summary>
        /// Gets the <see cref="SheetView"/> being filtered.
        /// </summary>
        /// <value>The sheet.</value>
        public SheetView Sheet
        {
            get { return this.sheetView; }
        }
    }
}

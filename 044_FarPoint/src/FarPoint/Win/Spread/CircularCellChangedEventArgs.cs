/*
 * Passes circular-reference change data to event handlers in one of two shapes: a single
 * rectangular range on one worksheet, or a pair of reference arrays. Which constructor is used
 * decides which properties mean anything. IsSingleReference and SheetView are computed from the
 * stored worksheet, and every setter is private, so values stay as constructed.
 */
namespace FarPoint.Win.Spread
{
    using System;
    using GrapeCity.Spreadsheet;

    public sealed class CircularCellChangedEventArgs : EventArgs
    {
        private WorksheetReference[] _includedCircularReferences;
        private WorksheetReference[] _excludedCircularReferences;
        private bool _included;
        private IWorksheet _worksheet;
        private int _row;
        private int _row2;
        private int _column;
        private int _column2;

        /// <summary>
        /// Single-range form. The corners are kept as plain properties and also wrapped into a
        /// one-element WorksheetReference array.
        /// </summary>
        internal CircularCellChangedEventArgs(
                GrapeCity.Spreadsheet.Worksheet worksheet
                , int row, int column, int row2, int column2
                , bool included)
        {
            this.Worksheet = worksheet;
            this.Row = row;
            this.Column = column;
            this.Row2 = row2;
            this.Column2 = column2;
            this.Included = included;

            // The included flag picks which array gets the reference, and the other array stays
            // null. For example, included = false leaves IncludedCircularReferences null and gives
            // ExcludedCircularReferences one entry.
            if (included)
            {
                this.IncludedCircularReferences = new WorksheetReference[] { new WorksheetReference((IWorksheet)worksheet, row, column, row2, column2) };
            }
            else
            {
                this.ExcludedCircularReferences = new WorksheetReference[] { new WorksheetReference((IWorksheet)worksheet, row, column, row2, column2) };
            }
        }

        /// <summary>
        /// Multi-range form. Both arrays are stored as the same instances passed in, and Included
        /// keeps its default of false.
        /// </summary>
        internal CircularCellChangedEventArgs(WorksheetReference[] includedCircularReferences, WorksheetReference[] excludedCircularReferences)
        {
            this.IncludedCircularReferences = includedCircularReferences;
            this.ExcludedCircularReferences = excludedCircularReferences;
            this.Worksheet = null;
            // The chained assignment sets all four coordinates to -1, meaning there is no single
            // range. Worksheet is null here, so IsSingleReference reports false.
            this.Row2 = this.Column2 = this.Column = this.Row = -1;
        }

        /// <summary>
        /// True after the single-range constructor with a non-null worksheet; a null worksheet
        /// passed there also gives false.
        /// </summary>
        public bool IsSingleReference
        {
            get { return this.Worksheet != null; }
        }

        public WorksheetReference[] IncludedCircularReferences
        {
            get { return this._includedCircularReferences; }
            private set { this._includedCircularReferences = value; }
        }

        public WorksheetReference[] ExcludedCircularReferences
        {
            get { return this._excludedCircularReferences; }
            private set { this._excludedCircularReferences = value; }
        }

        public bool Included
        {
            get { return this._included; }
            private set { this._included = value; }
        }

        public SheetView SheetView
        {
            get
            {
                // Returns null unless the worksheet is a SpreadWorksheet2, so the array-based form
                // always yields null.
                if (this.Worksheet is global::SpreadWorksheet2)
                {
                    return ((global::SpreadWorksheet2)this.Worksheet).SheetView;
                }
                return null;
            }
        }

        public GrapeCity.Spreadsheet.IWorksheet Worksheet
        {
            get { return this._worksheet; }
            private set { this._worksheet = value; }
        }

        public int Row
        {
            get { return this._row; }
            private set { this._row = value; }
        }

        public int Row2
        {
            get { return this._row2; }
            private set { this._row2 = value; }
        }

        public int Column
        {
            get { return this._column; }
            private set { this._column = value; }
        }

        public int Column2
        {
            get { return this._column2; }
            private set { this._column2 = value; }
        }
    }
}

using GrapeCity.CalcEngine;

namespace GrapeCity.Spreadsheet.PivotTables
{
    /// <summary>
    /// A label, value (top/bottom too) or date filter a pivot field keeps: the items it lets through are found again each time the
    /// table is laid out, so items new to the cache are filtered too.
    /// </summary>
    public sealed class PivotFilter : IPivotFilter
    {
        private readonly PivotField owner;

        internal PivotFilter(PivotField field, PivotFilterType filterType, PivotField dataField, object value1, object value2, bool wholeDays)
        {
            owner = field;
            FilterType = filterType;
            DataField = dataField;
            Value1 = value1;
            Value2 = value2;
            WholeDayFilter = wholeDays;
        }

        public PivotFilterType FilterType { get; }

        /// <summary>The data field whose totals a value filter compares (null for label and date filters).</summary>
        public IPivotField DataField { get; }

        public object Value1 { get; }

        public object Value2 { get; }

        public bool WholeDayFilter { get; }

        /// <summary>True for a value filter (top/bottom and Manual* kinds), false for a label or date filter.</summary>
        internal bool IsValueFilter => FilterType <= PivotFilterType.ManualDoesNotBetween;

        /// <summary>The filter as an auto filter of one column whose criteria are the filter's values.</summary>
        public AutoFilter AutoFilter
        {
            get
            {
                var table = (PivotTable)owner.PivotTable;
                var r = table.TableRange2;
                return new Criteria(this, table.Worksheet, new RangeReference(r.Row, r.Column, r.Row, r.Column));
            }
        }

        private sealed class Criteria : AutoFilter, IFilters, IFilter
        {
            private readonly PivotFilter filter;

            internal Criteria(PivotFilter filter, Worksheet sheet, RangeReference range)
                : base(sheet, null, range)
            {
                this.filter = filter;
            }

            int IFilters.Count => 1;

            IFilter IFilters.this[int index] => this;

            object IFilter.Criteria1 => filter.Value1;

            object IFilter.Criteria2 => filter.Value2;

            bool IFilter.On => true;
        }
    }
}

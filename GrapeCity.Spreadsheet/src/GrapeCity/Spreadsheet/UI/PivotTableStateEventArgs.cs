namespace GrapeCity.Spreadsheet.UI
{
    /// <summary>What changed of a pivot table.</summary>
    public class PivotTableStateEventArgs : StateEventArgs
    {
        public PivotTableStateEventArgs()
            : base(StateType.PivotTable)
        {
        }

        /// <summary>True when the table's fields (their areas, order, settings, filters) changed.</summary>
        public bool PivotField { get; set; }

        protected override void CombineCore(StateEventArgs other)
        {
            var o = (PivotTableStateEventArgs)other;
            PivotField |= o.PivotField;
        }
    }
}

namespace GrapeCity.Spreadsheet.PivotTables
{
    /// <summary>A data field as a field list describes it: the source field, its function, name, "show values as" calculation and base, and place.</summary>
    public class PivotDataField
    {
        public PivotDataField(int fieldIndex)
        {
            FieldIndex = fieldIndex;
        }

        /// <summary>The source field summarized.</summary>
        public int FieldIndex { get; }

        public ConsolidationFunction Function { get; set; } = ConsolidationFunction.Sum;

        /// <summary>The caption (null or empty: made from the function and the field's name).</summary>
        public string Name { get; set; }

        public PivotFieldCalculation Calculation { get; set; }

        /// <summary>The base item and field of the calculation (-1: none).</summary>
        public int BaseItem { get; set; } = -1;

        public int BaseField { get; set; } = -1;

        /// <summary>The 1-based place among the data fields.</summary>
        public int Position { get; set; }
    }
}

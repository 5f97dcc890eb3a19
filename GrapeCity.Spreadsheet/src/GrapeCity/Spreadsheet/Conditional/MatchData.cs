namespace GrapeCity.Spreadsheet.Conditional
{
    /// <summary>The cell a condition (of a conditional format or a validation) is being matched for.</summary>
    public class MatchData
    {
        public MatchData(Worksheet worksheet, int row, int column)
        {
            Worksheet = worksheet;
            Row = row;
            Column = column;
        }

        public Worksheet Worksheet { get; }

        public int Row { get; }

        public int Column { get; }

        /// <summary>What the caller of the condition attached to the match (a host's own context), or null.</summary>
        public object ContextData { get; set; }

        /// <summary>The value judged for the cell (the cell's own value or the value being entered).</summary>
        internal object Value { get; set; }
    }
}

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
    }
}

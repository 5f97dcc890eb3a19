namespace GrapeCity.Spreadsheet.Win
{
    /// <summary>What a search for the next non-empty cell found there: the value of that cell.</summary>
    public class NextNonResult
    {
        public object Value { get; set; }
    }
}

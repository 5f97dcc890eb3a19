namespace GrapeCity.Spreadsheet
{
    /// <summary>Whether imported text has a header row.</summary>
    public enum YesNoGuess
    {
        Guess = 0,
        Yes = 1,
        No = 2,
    }
}

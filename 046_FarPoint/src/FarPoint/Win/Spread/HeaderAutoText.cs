namespace FarPoint.Win.Spread
{
    /// <summary>
    /// What the headers show when no text is set: nothing, row or column numbers, or column
    /// letters.
    /// </summary>
    public enum HeaderAutoText
    {
        Blank,
        Numbers,
        Letters
    }
}

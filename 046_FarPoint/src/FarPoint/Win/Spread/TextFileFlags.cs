/*
 * Distinct bit values that combine with OR; Unformatted | FilterRows gives 9.
 */
namespace FarPoint.Win.Spread
{
    public enum TextFileFlags
    {
        None = 0,
        Unformatted = 1,
        SaveFormulas = 2,
        IncludeFooter = 4,
        FilterRows = 8,
        ForceCellDelimiter = 16
    }
}

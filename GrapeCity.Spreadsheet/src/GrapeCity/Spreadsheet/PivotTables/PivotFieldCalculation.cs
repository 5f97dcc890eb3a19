/*
 * Lists the calculations a data field can show instead of its plain totals, numbered from 0 for
 * none to 14 for a running total.
 */
namespace GrapeCity.Spreadsheet.PivotTables
{
    /// <summary>PivotFieldCalculation values as the callers name them.</summary>
    public enum PivotFieldCalculation
    {
        /// <summary>
        /// Being 0, this is the default value of the type, so an unset calculation means none.
        /// </summary>
        NoCalculation = 0,
        DifferenceFrom = 1,
        Index = 2,
        PercentDifferenceFrom = 3,
        PercentOf = 4,
        PercentOfColumn = 5,
        PercentOfParent = 6,
        PercentOfParentColumn = 7,
        PercentOfParentRow = 8,
        PercentOfRow = 9,
        PercentOfTotal = 10,
        PercentRunningTotal = 11,
        RankAscending = 12,
        RankDescending = 13,
        RunningTotal = 14,
    }
}

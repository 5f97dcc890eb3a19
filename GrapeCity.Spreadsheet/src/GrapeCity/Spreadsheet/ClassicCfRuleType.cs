/*
 * Names the kinds of classic rule. ClassicCfRule.Matches picks its test by this value, and a kind
 * it has no case for matches no cell.
 */
namespace GrapeCity.Spreadsheet
{
    /// <summary>The kinds of classic conditional formatting rules.</summary>
    public enum ClassicCfRuleType
    {
        CellValueCondition = 0,
        Expression = 1,
        AboveAverage = 2,
        CellHasValue = 3,
        ContainsBlanks = 4,
        ContainsErrors = 5,
        ContainsText = 6,
        DuplicateOrUnique = 7,
        DuplicateValues = 8,
        NotContainsBlanks = 9,
        NotContainsErrors = 10,
        TimePeriod = 11,
        Top10 = 12,
        UnaryComparison = 13,
        UniqueValues = 14,
    }
}

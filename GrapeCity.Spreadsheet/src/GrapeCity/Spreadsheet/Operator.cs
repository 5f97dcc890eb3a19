/*
 * Numbers each comparison from 1 upward, with None as 0, so a default Operator means no comparison
 * is set.
 */
namespace GrapeCity.Spreadsheet
{
    /// <summary>How a conditional format or validation compares a value.</summary>
    public enum Operator
    {
        None = 0,
        Between = 1,
        NotBetween = 2,
        EqualTo = 3,
        NotEqualTo = 4,
        Greater = 5,
        Less = 6,
        GreaterOrEqual = 7,
        LessOrEqual = 8,
        Duplicate = 9,
        Unique = 10,
        OutsideThreshold = 11,
        BeginsWith = 12,
        EndsWith = 13,
        Contains = 14,
        DoesNotContain = 15,
    }
}

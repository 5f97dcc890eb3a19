/*
 * Formatter with two parameterless boolean checks, ContainsDateTimeFormat and ContainsDateFormat.
 */
using FarPoint.Win.Spread.CellType;

internal interface IDateFormatter : IFormatter
{
    bool ContainsDateTimeFormat();

    bool ContainsDateFormat();
}

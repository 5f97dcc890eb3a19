/*
 * Holds a StyleId that can be cleared or updated from a SpreadWorksheet.
 */
using GrapeCity.Spreadsheet.Win;

internal interface IStyleIdHolder
{
    void ClearStyleId();
    void UpdateStyleId(SpreadWorksheet worksheet);

    int StyleId { get; }
}

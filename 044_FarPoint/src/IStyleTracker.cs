/*
 * Contract that reads a style id, updates it from a worksheet and clears it.
 */
using GrapeCity.Spreadsheet.Win;

internal interface IStyleTracker
{
    int StyleId { get; }

    void UpdateStyleId(SpreadWorksheet worksheet);

    void ClearStyleId();
}

using System;
using FarPoint.Win.Spread;

/// <summary>
/// A filter item that keeps a worksheet filter standing for it, and lets the worksheet auto
/// filter apply it.
/// </summary>
internal interface IAutoFilterHost
{
    /// <summary>
    /// Gets or sets the worksheet filter standing for the item.
    /// </summary>
    GrapeCity.Spreadsheet.Filter Filter2 { get; set; }

    /// <summary>
    /// Drops the item's state and its worksheet filter; the next attach builds a new one.
    /// </summary>
    void Refresh();

    /// <summary>
    /// Tells whether the item filters through the worksheet's own filter logic.
    /// </summary>
    bool IsFilterActive();

    /// <summary>
    /// Creates the worksheet filter of the item for the sheet, once.
    /// </summary>
    void AttachSheetView(SheetView sheetView);

    /// <summary>
    /// Applies the item to the column, marking the rows it filters out in the bitmap.
    /// </summary>
    void TryApplyFilter(int columnIndex, GrapeCity.Spreadsheet.IndexBitmap bitmap, GrapeCity.Spreadsheet.AutoFilter autoFilter, out bool isChanged);
}

using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Win;

/// <summary>
/// A header or footer area of a grid sheet (column header, row header, column footer): a worksheet
/// of its own that the grid's factory makes for the core. It knows the sheet model that shows it
/// (the data model of the area, through which the sheet view is found) and which header row or
/// column carries the automatic labels.
/// </summary>
internal sealed class AutoTextSettings : SpreadWorksheet
{
    /// <summary>The data model of the area while one is attached (it mirrors row and column edits).</summary>
    internal SubDefaultSheetDataModel SheetDataModel;

    private int autoTextIndex = -1;

    public AutoTextSettings(Worksheet owner, WorksheetSubType subType)
        : base(owner, subType)
    {
    }

    /// <summary>The header row (column header) or column (row header) that shows the automatic labels; -1: the last one.</summary>
    internal int AutoTextIndex
    {
        get { return autoTextIndex; }
        set { autoTextIndex = value; }
    }

    /// <summary>The sheet view the area belongs to (null while no data model of a grid sheet is attached).</summary>
    internal SheetView View
    {
        get
        {
            SpreadWorksheet2 sheet = Owner as SpreadWorksheet2;
            if (sheet != null)
                return sheet.SheetView;
            return SheetDataModel == null ? null : (SheetDataModel._worksheet as SpreadWorksheet2)?.SheetView;
        }
    }

    /// <summary>The layout of the area as the grid keeps it.</summary>
    public SpreadWinLayoutManager WinLayoutManager => LayoutManager as SpreadWinLayoutManager;

    /// <summary>
    /// Gives the area the grid's default named style of its kind (the row header its own, the column
    /// header and footer the column header's), for workbooks whose styles are kept flat.
    /// </summary>
    internal void InitDefaultStyle()
    {
        SetStyleName(-1, -1, SubType == WorksheetSubType.RowHeader ? "RowHeaderDefault" : "HeaderDefault");
    }
}

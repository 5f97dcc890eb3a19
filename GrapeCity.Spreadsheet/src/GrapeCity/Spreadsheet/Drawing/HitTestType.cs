/*
 * Lists the parts of a sheet's view that a hit test can name, as fixed int values from 0 (Empty)
 * to 17 (Viewport).
 */
namespace GrapeCity.Spreadsheet.Drawing
{
    /// <summary>HitTestType values as the callers name them.</summary>
    public enum HitTestType
    {
        /// <summary>
        /// Empty is 0, so a default HitTestType value reads as Empty.
        /// </summary>
        Empty = 0,
        ColumnFooter = 1,
        ColumnHeader = 2,
        ColumnSplitBar = 3,
        ColumnSplitBox = 4,
        Corner = 5,
        FilterCellBar = 6,
        FilterHeaderBar = 7,
        HorizontalScrollBar = 8,
        RangeGroup = 9,
        RowHeader = 10,
        RowSplitBar = 11,
        RowSplitBox = 12,
        TabSplitBox = 13,
        TabStrip = 14,
        TitleBar = 15,
        VerticalScrollBar = 16,
        Viewport = 17,
    }
}

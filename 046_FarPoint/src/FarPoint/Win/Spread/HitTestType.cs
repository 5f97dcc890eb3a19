namespace FarPoint.Win.Spread
{
    /// <summary>
    /// The part of the control a point falls on, as a hit test reports it (HitTestInformation.Type);
    /// Empty when the point is on nothing the grid handles.
    /// </summary>
    public enum HitTestType
    {
        Empty,
        Viewport,
        RowHeader,
        ColumnHeader,
        ColumnFooter,
        Corner,
        FilterHeaderBar,
        FilterCellBar,
        TitleBar,
        RangeGroup,
        HorizontalScrollBar,
        VerticalScrollBar,
        TabStrip,
        TabSplitBox,
        RowSplitBar,
        ColumnSplitBar,
        RowSplitBox,
        ColumnSplitBox
    }
}

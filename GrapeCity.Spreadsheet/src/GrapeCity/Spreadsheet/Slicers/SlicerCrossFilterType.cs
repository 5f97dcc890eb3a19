namespace GrapeCity.Spreadsheet.Slicers
{
    /// <summary>How a slicer shows the items that have no data under the other filters.</summary>
    public enum SlicerCrossFilterType
    {
        None = 0,
        ShowItemsWithDateLast = 1,
        ShowItemsWithNoData = 2,
        HideButtonsWithNoData = 3,
    }
}

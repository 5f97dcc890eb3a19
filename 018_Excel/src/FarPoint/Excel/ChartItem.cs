namespace FarPoint.Excel
{
    /// <summary>
    /// A node of the record tree of a chart in a .xls file: a container of records or one record.
    /// Every node answers the sheet index, the chart index and the kind of sheet of the chart it
    /// belongs to, which it takes from its parent unless it is the root.
    /// </summary>
    internal interface ChartItem
    {
        short FirstIndex { get; }

        short SecondIndex { get; }

        ChartSheetType SheetType { get; }

        ChartItem Parent { get; }
    }
}

namespace FarPoint.Excel
{
    /// <summary>A leaf of the record tree of a chart: one BIFF record as it was read or is to be written.</summary>
    internal interface ChartRecordItem
    {
        IBiff8Structure Structure { get; }
    }
}

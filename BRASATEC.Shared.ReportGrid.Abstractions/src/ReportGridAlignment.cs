namespace BRASATEC.Shared.ReportGrid.Abstractions
{
    /// <summary>
    /// Horizontal alignment of a cell; NotSet leaves the grid's own (text left, numbers right).
    /// </summary>
    public enum ReportGridAlignment
    {
        NotSet,
        Left,
        Center,
        Right
    }
}

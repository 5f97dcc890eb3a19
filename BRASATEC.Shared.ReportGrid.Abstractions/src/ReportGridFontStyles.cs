namespace BRASATEC.Shared.ReportGrid.Abstractions
{
    /// <summary>
    /// The font of a cell.
    /// </summary>
    public enum ReportGridFontStyles
    {
        Regular,
        Bold
    }
}

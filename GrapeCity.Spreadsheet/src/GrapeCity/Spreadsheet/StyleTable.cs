namespace GrapeCity.Spreadsheet
{
    /// <summary>The style table of a workbook.</summary>
    public sealed class StyleTable : Styles
    {
        public StyleTable(Workbook workbook)
            : base(workbook)
        {
        }
    }
}

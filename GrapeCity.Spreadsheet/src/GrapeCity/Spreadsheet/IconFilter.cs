/*
 * Matches a cell when the icon its conditional formats compute equals this filter's icon; the
 * no-icon value instead matches cells where no icon-set rule applied at all.
 */
namespace GrapeCity.Spreadsheet
{
    /// <summary>A filter by the conditional-format icon the cells show.</summary>
    public class IconFilter : Filter
    {
        public IconFilter(CfIcon icon)
        {
            Icon = icon;
        }

        public CfIcon Icon { get; set; }

        internal override bool IsMatch(Worksheet sheet, int row, int column, AutoFilterColumn columnFilters)
        {
            sheet.Workbook.Styles.GetRenderStyle(sheet, row, column, CellRenderOptions.None, out CfExecutedResult r);
            return Icon.IsNoIcon() ? r.IconSetRule == null : r.Icon.Equals(Icon);
        }
    }
}

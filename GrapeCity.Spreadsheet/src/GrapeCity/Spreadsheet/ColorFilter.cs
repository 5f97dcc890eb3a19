/*
 * Filters cells by the fill colour or the font colour of each cell's resolved style. Colours are
 * compared by their ARGB value under the workbook's theme, so a theme colour and an RGB colour
 * that resolve to the same value match.
 */
namespace GrapeCity.Spreadsheet
{
    /// <summary>A filter by the fill colour or the font colour of the cells.</summary>
    public class ColorFilter : Filter
    {
        private readonly IWorkbook workbook;

        public ColorFilter(IWorkbook workbook, Fill fill)
        {
            this.workbook = workbook;
            Fill = fill;
            ByFillColor = true;
        }

        public ColorFilter(IWorkbook workbook, Color fontColor)
        {
            this.workbook = workbook;
            FontColor = fontColor;
            ByFillColor = false;
        }

        /// <summary>A filter by a colour: the cells' fill colour with <paramref name="byFillColor"/>, else their font colour.</summary>
        public ColorFilter(Color color, bool byFillColor)
        {
            ByFillColor = byFillColor;
            // Only the fill's colour is given here, but IsMatch compares the fill's pattern type
            // as well as its colour.
            if (byFillColor) Fill = new Fill(color);
            else FontColor = color;
        }

        public bool ByFillColor { get; set; }

        public Fill Fill { get; set; }

        public Color FontColor { get; set; }

        internal override bool IsMatch(Worksheet sheet, int row, int column, AutoFilterColumn columnFilters)
        {
            var style = sheet.GetStyleFormat(row, column, true);
            if (ByFillColor)
            {
                var f = style.Fill;
                // An empty or no-fill filter matches only cells that have no fill, so it selects
                // the unfilled cells.
                if (Fill.IsEmpty() || Fill.IsNoFill()) return f.IsEmpty() || f.IsNoFill();
                return f.BackgroundColor.ToArgb(sheet.Workbook.Theme.Colors) == Fill.BackgroundColor.ToArgb(sheet.Workbook.Theme.Colors) && f.PatternType == Fill.PatternType;
            }
            var c = style.Font.Color;
            // An empty or automatic font-colour filter matches only cells whose font colour is
            // itself empty or automatic.
            if (FontColor.IsEmpty() || FontColor.IsAutoColor()) return c.IsEmpty() || c.IsAutoColor();
            return c.ToArgb(sheet.Workbook.Theme.Colors) == FontColor.ToArgb(sheet.Workbook.Theme.Colors);
        }
    }
}

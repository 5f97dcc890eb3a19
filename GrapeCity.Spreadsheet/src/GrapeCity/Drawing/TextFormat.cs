namespace GrapeCity.Drawing
{
    /// <summary>The format of a run of shape text: font name (or theme font), size in points, bold, italic, underline, colour.</summary>
    public class TextFormat
    {
        public string FontName { get; set; }

        public GrapeCity.Spreadsheet.ThemeFont ThemeFont { get; set; }

        public double FontSize { get; set; } = 11;

        public bool Bold { get; set; }

        public bool Italic { get; set; }

        public GrapeCity.Spreadsheet.UnderlineStyle Underline { get; set; }

        public GrapeCity.Core.SchemeColor ForeColor { get; set; }

        /// <summary>The font name to draw with (a theme font resolved by the workbook's theme).</summary>
        public void GetRenderFontName(GrapeCity.Spreadsheet.Workbook workbook, out string name)
        {
            if (ThemeFont == GrapeCity.Spreadsheet.ThemeFont.Major) name = workbook?.Theme?.MajorFont ?? "Calibri Light";
            else if (ThemeFont == GrapeCity.Spreadsheet.ThemeFont.Minor || string.IsNullOrEmpty(FontName)) name = workbook?.Theme?.MinorFont ?? "Calibri";
            else name = FontName;
        }

        /// <summary>The format as a cell font.</summary>
        public GrapeCity.Spreadsheet.Font ToFont(GrapeCity.Spreadsheet.Workbook workbook)
        {
            GetRenderFontName(workbook, out string name);
            var f = new GrapeCity.Spreadsheet.Font(name, FontSize) { Bold = Bold, Italic = Italic, Underline = Underline };
            if (ForeColor != null) f.Color = GrapeCity.Spreadsheet.Color.FromArgb(ForeColor.ToGdiColor(workbook).ToArgb());
            return f;
        }
    }
}

namespace GrapeCity.Spreadsheet
{
    /// <summary>Resolves the colours of the model (palette indexes, theme colours with tints) into ARGB values.</summary>
    public class ColorManager
    {
        /// <summary>The colour as an ARGB colour, its theme colour taken from the workbook's theme; automatic and empty stay as they are.</summary>
        public Color ToArgbColor(IWorkbook workbook, Color color)
        {
            if (color.IsEmpty() || color.IsAutoColor() || color.Type == ColorType.RGB) return color;
            return Color.FromArgb(color.ToArgb(workbook?.Theme?.Colors));
        }

        /// <summary>The fill with its colours as ARGB colours (theme colours taken from the workbook's theme).</summary>
        public Fill ToArgb(IWorkbook workbook, ref Fill fill)
        {
            if (fill.IsEmpty() || fill.HasGradientEffect) return fill;
            return new Fill(fill.PatternType, ToArgbColor(workbook, fill.PatternColor), ToArgbColor(workbook, fill.BackgroundColor));
        }

        public int ToArgb(IWorkbook workbook, Color color) => color.IsEmpty() ? 0 : color.ToArgb(workbook?.Theme?.Colors);

        /// <summary>
        /// The model colour of a drawing colour: a theme colour stays a theme colour with its lightening or darkening as
        /// tint; any other colour becomes its ARGB value with its changes applied. Null gives empty.
        /// </summary>
        public Color ToColor(IWorkbook workbook, GrapeCity.Core.SchemeColor color)
        {
            if (color == null) return Color.Empty;
            if (color.IsThemeColor)
            {
                bool onlyLightness = true;
                for (int i = 0; i < color.GetColorTransformCount(); i++)
                {
                    var t = color.GetColorTransform(i).Type;
                    if (t != GrapeCity.Core.ColorTransformType.LumMod && t != GrapeCity.Core.ColorTransformType.LumOff
                        && t != GrapeCity.Core.ColorTransformType.Tint && t != GrapeCity.Core.ColorTransformType.Shade)
                        onlyLightness = false;
                }
                if (onlyLightness) return Color.FromThemeColor(color.ThemeColor, color.TintAndShade);
            }
            return Color.FromArgb(color.ToGdiColor(workbook).ToArgb());
        }

        /// <summary>The drawing colour of a model colour: a theme colour with its tint as a lightness change, any other as ARGB. Empty gives null.</summary>
        public GrapeCity.Core.SchemeColor ToSchemeColor(IWorkbook workbook, Color color)
        {
            if (color.IsEmpty()) return null;
            if (color.Type == ColorType.Theme)
            {
                var scheme = GrapeCity.Core.SchemeColor.CreateThemeColor(color.ToThemeColors());
                if (color.Tint != 0) scheme.TintAndShade = color.Tint;
                return scheme;
            }
            if (color.IsAutoColor()) return GrapeCity.Core.SchemeColor.CreateRgbColor(0);
            return GrapeCity.Core.SchemeColor.CreateArgbColor(color.ToArgb((workbook as Workbook)?.Theme?.Colors));
        }
    }
}

namespace GrapeCity.Spreadsheet
{
    /// <summary>Resolves the colours of the model (palette indexes, theme colours with tints) into ARGB values.</summary>
    public class ColorManager
    {
        /// <summary>The colour as an ARGB colour, its theme colour taken from the workbook's theme; automatic and empty stay as they are.</summary>
        public Color ToArgbColor(Workbook workbook, Color color)
        {
            if (color.IsEmpty() || color.IsAutoColor() || color.Type == ColorType.RGB) return color;
            return Color.FromArgb(color.ToArgb(workbook?.Theme?.Colors));
        }

        public int ToArgb(Workbook workbook, Color color) => color.IsEmpty() ? 0 : color.ToArgb(workbook?.Theme?.Colors);
    }
}

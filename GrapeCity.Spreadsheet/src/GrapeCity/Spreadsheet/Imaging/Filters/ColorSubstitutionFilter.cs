namespace GrapeCity.Spreadsheet.Imaging.Filters
{
    /// <summary>
    /// Replaces a colour of the image: pixels within <see cref="ThresholdValue"/> of <see cref="Color"/> on every channel are
    /// moved onto <see cref="NewColor"/> by their difference from it.
    /// </summary>
    public sealed class ColorSubstitutionFilter : Filter
    {
        public ColorSubstitutionFilter(System.Drawing.Color color, System.Drawing.Color newColor, int thresholdValue)
        {
            Color = color;
            NewColor = newColor;
            ThresholdValue = thresholdValue;
        }

        public System.Drawing.Color Color { get; }

        public System.Drawing.Color NewColor { get; }

        public int ThresholdValue { get; }
    }
}

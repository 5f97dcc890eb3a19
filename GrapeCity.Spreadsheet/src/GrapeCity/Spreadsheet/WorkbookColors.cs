/*
 * Keeps a workbook's 56 colours in a fixed array, seeded from the shared palette, read and
 * replaced by index.
 */
namespace GrapeCity.Spreadsheet
{
    /// <summary>The 56 indexed colours of a workbook (the default palette until changed).</summary>
    internal sealed class WorkbookColors : IColorPalette
    {
        private readonly Color[] colors = new Color[56];

        internal WorkbookColors()
        {
            // Slot i copies palette entry i + 8, so slot 0 holds entry 8.
            for (int i = 0; i < colors.Length; i++) colors[i] = Color.FromArgb(unchecked((int)ColorPalette.Indexed(i + 8)));
        }

        public int Count => colors.Length;

        public Color this[int index]
        {
            get => colors[index];
            set => colors[index] = value;
        }
    }
}

using GrapeCity.Core;

namespace GrapeCity.Spreadsheet
{
    /// <summary>The theme of a workbook: its colours and its heading (major) and body (minor) fonts.</summary>
    public class Theme
    {
        public Theme()
        {
            Name = "Office Theme";
            Colors = (int[])ColorPalette.DefaultTheme.Clone();
            MajorFont = "Calibri Light";
            MinorFont = "Calibri";
        }

        public string Name { get; set; }

        /// <summary>The ARGB values by <see cref="ThemeColors"/>.</summary>
        public int[] Colors { get; }

        public string MajorFont { get; set; }

        public string MinorFont { get; set; }

        public int GetColor(ThemeColors color) => Colors[(int)color];

        public void SetColor(ThemeColors color, int argb) => Colors[(int)color] = argb;

        /// <summary>Gives a font that follows a theme font the theme's font name.</summary>
        public void GetRenderFont(Workbook workbook, ref Font font)
        {
            if (font.ThemeFont == ThemeFont.Major) font.Name = MajorFont;
            else if (font.ThemeFont == ThemeFont.Minor) font.Name = MinorFont;
        }

        /// <summary>The colour to paint: <paramref name="color"/> resolved by this theme, or <paramref name="fallback"/> when it is empty or automatic.</summary>
        public Color GetRenderColor(Workbook workbook, Color color, Color fallback)
        {
            if (color.IsEmpty() || color.IsAutoColor()) return fallback;
            return Color.FromArgb(color.ToArgb(Colors));
        }

        public Theme Clone()
        {
            var t = new Theme { Name = Name, MajorFont = MajorFont, MinorFont = MinorFont };
            Colors.CopyTo(t.Colors, 0);
            return t;
        }
    }
}

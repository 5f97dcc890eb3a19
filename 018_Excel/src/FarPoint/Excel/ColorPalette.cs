using System.Drawing;

namespace FarPoint.Excel
{
    /// <summary>
    /// Converts between colors and the color indexes of a BIFF8 workbook: 0 to 63 are the fixed
    /// and default palette colors, 64 and above the system and automatic colors.
    /// </summary>
    internal static class ColorPalette
    {
        /// <summary>System window text (the automatic foreground of cells).</summary>
        internal const int SystemForeground = 0x40;
        /// <summary>System window background (the automatic background of cells).</summary>
        internal const int SystemBackground = 0x41;
        /// <summary>Automatic foreground of chart lines and text.</summary>
        internal const int ChartForeground = 0x4D;
        /// <summary>Automatic background of chart areas.</summary>
        internal const int ChartBackground = 0x4E;
        /// <summary>Automatic chart neutral color (gridlines and borders).</summary>
        internal const int ChartNeutral = 0x4F;
        /// <summary>Tooltip text color.</summary>
        internal const int ToolTipText = 0x51;
        /// <summary>Automatic font color.</summary>
        internal const int FontAutomatic = 0x7FFF;

        /// <summary>
        /// The color of an index; system indexes give the matching system color, unknown ones
        /// Color.Empty.
        /// </summary>
        public static Color GetColor(int index)
        {
            if (index >= 0 && index < 64)
                return Utilities.ColorFromIndex(index);
            switch (index)
            {
                case SystemForeground:
                case ChartForeground:
                case FontAutomatic:
                    return SystemColors.WindowText;
                case SystemBackground:
                case ChartBackground:
                    return SystemColors.Window;
                case ChartNeutral:
                    return Color.Black;
                case ToolTipText:
                    return SystemColors.InfoText;
            }
            return Color.Empty;
        }

        public static Color GetSystemColor(int index)
        {
            return GetColor(index);
        }

        public static Color ConvertSystemColor(int index)
        {
            return GetColor(index);
        }

        /// <summary>
        /// The palette index nearest to color; an empty or transparent color gives defaultIndex.
        /// </summary>
        public static int GetColorIndex(Color color, int defaultIndex)
        {
            if (color.IsEmpty || color == Color.Transparent)
                return defaultIndex;
            return Utilities.IndexFromColor(color, defaultIndex);
        }

        public static int GetNearestColorIndex(Color color, int emptyValue)
        {
            return Utilities.IndexFromColor(color, emptyValue);
        }

        public static int ConvertColorFPToXLS(Color color, int defaultIndex)
        {
            return GetColorIndex(color, defaultIndex);
        }
    }
}

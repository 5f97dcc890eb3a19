namespace GrapeCity.Spreadsheet.Win
{
    /// <summary>
    /// Reads and writes the grid's parts of a worksheet style format: the extend data and the
    /// number format the grid keeps there, and the font and border state it checks.
    /// </summary>
    internal static class StyleUtils
    {
        /// <summary>
        /// The grid's extend data of the format; null when it has none.
        /// </summary>
        internal static SpreadWinExtendData GetExtendData(ref StyleFormat format)
        {
            return format.Extended as SpreadWinExtendData;
        }

        /// <summary>
        /// The grid's extend data of a border (custom and table borders); null when it has none.
        /// </summary>
        internal static SpreadWinBorderExtendData GetBorderExtendData(ref Border border)
        {
            return border.Extended as SpreadWinBorderExtendData;
        }

        internal static void SetExtendData(ref StyleFormat format, SpreadWinExtendData data)
        {
            format.Extended = data;
        }

        internal static void SetBorderExtendData(ref Border border, SpreadWinBorderExtendData data)
        {
            border.Extended = data;
        }

        /// <summary>
        /// The grid's number format held as the cell type of the format's number format; null when
        /// it has none.
        /// </summary>
        internal static ISpreadWinNumberFormatExtendData GetNumberFormatExtendData(ref StyleFormat format)
        {
            NumberFormat numberFormat = format.NumberFormat;
            return numberFormat == null ? null : numberFormat.CellType as ISpreadWinNumberFormatExtendData;
        }

        /// <summary>
        /// Whether the font sets nothing; with ignoreColor, a font that sets only its color counts
        /// as empty too.
        /// </summary>
        internal static bool IsEmptyFont(ref Font font, bool ignoreColor)
        {
            FontAttributes set = font.Attributes;
            if (ignoreColor)
                set &= ~FontAttributes.Color;
            return set == FontAttributes.None;
        }

        /// <summary>
        /// A copy of the font with the color.
        /// </summary>
        internal static Font CreateFontWithColor(ref Font font, Color color)
        {
            Font result = font;
            result.Color = color;
            return result;
        }

        internal static bool IsBorderSet(ref StyleFormat format)
        {
            return !format.Border.IsEmpty();
        }
    }
}

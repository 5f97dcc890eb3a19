namespace FarPoint.Excel
{
    /// <summary>
    /// Font style flags used when font styles are applied in place of the source fonts.
    /// </summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
    public interface JalneFenSupportFontStyle
    {
        /// <summary>
        /// Whether use the styles to the fonts, instead of using the soure fonts.
        /// </summary>
        bool UseFontStyle { get; set; }

        /// <summary>
        /// Whether the Regular FontStyle is set.
        /// </summary>
        bool IsRegularFontStyleSet { get; set; }

        /// <summary>
        /// Whether the Bold FontStyle is set.
        /// </summary>
        bool IsBoldFontStyleSet { get; set; }

        /// <summary>
        /// Whether the Italic FontStyle is set.
        /// </summary>
        bool IsItalicFontStyleSet { get; set; }

        /// <summary>
        /// Whether the Underline FontStyle is set.
        /// </summary>
        bool IsUnderlineFontStyleSet { get; set; }

        /// <summary>
        /// Whether the No Underline FontStyle is set.
        /// </summary>
        bool IsNoUnderlineFontStyleSet { get; set; }

        /// <summary>
        /// Whether the Strikeout FontStyle is set.
        /// </summary>
        bool IsStrikeoutFontStyleSet { get; set; }

        /// <summary>
        /// Whether the No Strikeout FontStyle is set.
        /// </summary>
        bool IsNoStrikeoutFontStyle { get; set; }
    }
}

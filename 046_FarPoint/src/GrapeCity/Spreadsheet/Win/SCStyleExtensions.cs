namespace GrapeCity.Spreadsheet.Win
{
    using DrawingColor = System.Drawing.Color;
    using DrawingFont = System.Drawing.Font;
    using DrawingFontStyle = System.Drawing.FontStyle;

    /// <summary>
    /// Converts the grid's colors, fonts and back colors (System.Drawing) to the worksheet model's
    /// and back. System colors stay system colors, so that they follow the desktop scheme; theme
    /// colors are resolved against the workbook's theme.
    /// </summary>
    internal static class SCStyleExtensions
    {
        /// <summary>
        /// The worksheet color of a grid color; Color.Empty gives an empty color.
        /// </summary>
        internal static Color ToColorData(this DrawingColor color)
        {
            if (color.IsEmpty)
                return Color.Empty;
            if (color.IsSystemColor)
                return Color.FromKnownColor((GrapeCity.Core.KnownColor)(int)color.ToKnownColor());
            return Color.FromArgb(color.ToArgb());
        }

        /// <summary>
        /// The grid color of a worksheet color, theme colors taken from the workbook's theme; an
        /// empty color gives Color.Empty.
        /// </summary>
        internal static DrawingColor ToDrawingColor(this Color color, Workbook workbook)
        {
            if (color.IsEmpty())
                return DrawingColor.Empty;
            if (color.IsKnownColor() && color.Tint == 0)
                return DrawingColor.FromKnownColor((System.Drawing.KnownColor)(int)color.ToKnownColor());
            int[] theme = workbook != null && workbook.Theme != null ? workbook.Theme.Colors : null;
            return DrawingColor.FromArgb(color.ToArgb(theme));
        }

        /// <summary>
        /// Makes the grid font the font of the workbook's Normal style (its color is kept).
        /// </summary>
        internal static void SetDefaultSpreadFont(Workbook workbook, DrawingFont font)
        {
            if (workbook == null || font == null)
                return;
            StyleFormat format = StyleFormat.Empty;
            format.Font = ToSCFont(font, workbook.Styles.NormalStyle.Font.Color);
            workbook.Styles.Modify(BuiltInStyle.Normal, format, false);
        }

        /// <summary>
        /// Whether the font sets bold or italic (on or off), so that a plain style of it means
        /// "regular" and not "not set".
        /// </summary>
        internal static bool IsSetBoldItalicFontStyle(ref Font font)
        {
            return font.IsSet(FontAttributes.Bold) || font.IsSet(FontAttributes.Italic);
        }

        /// <summary>
        /// The grid color of a worksheet color, or the given color when the worksheet color is empty.
        /// </summary>
        internal static DrawingColor ToDrawingColor(this Color color, DrawingColor emptyColor, Workbook workbook)
        {
            return color.IsEmpty() ? emptyColor : ToDrawingColor(color, workbook);
        }

        /// <summary>
        /// The back color a fill shows: the background color of a solid fill (the inverse of
        /// GetFillFromBackColor); Color.Empty for no fill. A patterned fill gives its background
        /// color too, unless solidOnly asks for solid fills only.
        /// </summary>
        internal static DrawingColor GetBackColorFromFill(ref Fill fill, Workbook workbook, bool solidOnly)
        {
            if (fill.IsEmpty() || fill.IsNoFill())
                return DrawingColor.Empty;
            if (solidOnly && fill.PatternType != PatternType.Solid)
                return DrawingColor.Empty;
            return ToDrawingColor(fill.BackgroundColor, workbook);
        }

        /// <summary>
        /// A solid fill of the back color.
        /// </summary>
        internal static Fill GetFillFromBackColor(DrawingColor backColor)
        {
            return new Fill(ToColorData(backColor));
        }

        /// <summary>
        /// The worksheet font of a grid font in the color; a null font sets only the color.
        /// </summary>
        internal static Font ToSCFont(this DrawingFont font, Color color)
        {
            if (font == null)
                return color.IsEmpty() ? Font.Empty : new Font(color);
            FontStyle style = FontStyle.Regular;
            if ((font.Style & DrawingFontStyle.Bold) != 0)
                style |= FontStyle.Bold;
            if ((font.Style & DrawingFontStyle.Italic) != 0)
                style |= FontStyle.Italic;
            if ((font.Style & DrawingFontStyle.Strikeout) != 0)
                style |= FontStyle.Strikethrough;
            UnderlineStyle underline = (font.Style & DrawingFontStyle.Underline) != 0 ? UnderlineStyle.Single : UnderlineStyle.None;
            return new Font(font.Name, font.SizeInPoints, style, color, underline, VerticalTextAlignment.Inherit, ThemeFont.Inherit);
        }

        /// <summary>Sets a differential format to the worksheet format of a grid style (empty without a workbook).</summary>
        internal static void CopyFrom(DifferentialFormat format, BaseStyleInfo style, SpreadWorkbook workbook)
        {
            format.StyleFormat = workbook != null ? workbook.ToStyleFormat(style) : StyleFormat.Empty;
        }

        /// <summary>The row height one line of the normal style's font needs (the measured line height and its margins).</summary>
        internal static int GetPreferredNormalLineHeight(Styles styles)
        {
            using (GrapeCity.Native.WindowsGraphics graphics = GrapeCity.Native.WindowsGraphics.GetMeasuringGraphics(null))
            {
                return graphics.GetPreferredRowHeight(styles.NormalStyle.Font);
            }
        }

        internal static bool IsEmpty(DifferentialFormat format)
        {
            return format == null || format.IsEmpty();
        }

        /// <summary>The fill an interior shows: its pattern, pattern color and background color.</summary>
        internal static Fill ToFill(this IInterior interior)
        {
            if (interior == null)
                return Fill.NoFill;
            return new Fill(interior.Pattern, interior.PatternColor, interior.Color);
        }

        /// <summary>
        /// Gives <paramref name="target"/> the custom table styles of <paramref name="source"/> it does not
        /// have (by name) with all their parts, after a sheet was copied from one workbook to the other.
        /// <paramref name="formatIdMap"/> is the formatter id map of the copied sheet; table styles are
        /// matched by name, so it is not needed for them.
        /// </summary>
        internal static void CopyTableStylesTo(Workbook source, Workbook target, int[] formatIdMap)
        {
            foreach (ITableStyle item in source.TableStyles)
            {
                var from = item as GrapeCity.Spreadsheet.TableStyle;
                if (from == null || from.IsBuiltIn || target.TableStyles[from.Name] != null)
                    continue;
                var to = (GrapeCity.Spreadsheet.TableStyle)target.TableStyles.Add(from.Name);
                foreach (TableStyleElementType type in System.Enum.GetValues(typeof(TableStyleElementType)))
                {
                    if (!from.IsDefined(type))
                        continue;
                    to[type].Formatting.StyleFormat = from[type].Formatting.StyleFormat;
                    to[type].StripeSize = from[type].StripeSize;
                }
            }
        }
    }
}

using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using FarPoint.Excel.EntityClassLibrary.DrawingML;
using CT_Color = FarPoint.Excel.EntityClassLibrary.SpreadsheetML.CT_Color;
using CT_RgbColor = FarPoint.Excel.EntityClassLibrary.SpreadsheetML.CT_RgbColor;
using ST_PatternType = FarPoint.Excel.EntityClassLibrary.SpreadsheetML.ST_PatternType;

namespace FarPoint.Excel
{
    /// <summary>
    /// Helpers of the Open XML reader and writer: entity objects to and from part streams, and
    /// colors to and from their Open XML form.
    /// </summary>
    internal static partial class ExcelXMLHelpers
    {
        internal const string RelationshipsNamespace = "http://schemas.openxmlformats.org/officeDocument/2006/relationships";

        private static readonly Dictionary<Type, XmlSerializer> serializers = new Dictionary<Type, XmlSerializer>();

        private static XmlSerializer GetSerializer(Type type)
        {
            lock (serializers)
            {
                XmlSerializer serializer;
                if (!serializers.TryGetValue(type, out serializer))
                {
                    serializer = new XmlSerializer(type);
                    serializers.Add(type, serializer);
                }
                return serializer;
            }
        }

        public static bool IsNullOrEmpty(string value)
        {
            return string.IsNullOrEmpty(value);
        }

        /// <summary>The object as a UTF-8 XML part, rewound to its start.</summary>
        public static Stream CreateStreamFromObject(object value, Type type)
        {
            return CreateStreamFromObject(value, type, null, null);
        }

        /// <summary>
        /// The object as a UTF-8 XML part, rewound to its start. Without namespaces, the
        /// relationships namespace is declared with its usual "r" prefix.
        /// </summary>
        public static Stream CreateStreamFromObject(object value, Type type, XmlSerializerNamespaces namespaces, string defaultNamespace)
        {
            if (value == null || type == null)
                return null;
            if (namespaces == null)
            {
                namespaces = new XmlSerializerNamespaces();
                namespaces.Add("r", RelationshipsNamespace);
            }
            MemoryStream stream = new MemoryStream();
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Encoding = new UTF8Encoding(false);
            using (XmlWriter writer = XmlWriter.Create(stream, settings))
            {
                writer.WriteStartDocument(true);
                XmlSerializer serializer = defaultNamespace == null ? GetSerializer(type) : new XmlSerializer(type, defaultNamespace);
                serializer.Serialize(writer, value, namespaces);
            }
            stream.Seek(0, SeekOrigin.Begin);
            return stream;
        }

        /// <summary>The part read as an object of type, or null when the stream is missing or is not such a part.</summary>
        public static object CreateObjectFromStream(Stream stream, Type type)
        {
            if (stream == null || type == null)
                return null;
            try
            {
                if (stream.CanSeek)
                    stream.Seek(0, SeekOrigin.Begin);
                XmlReaderSettings settings = new XmlReaderSettings();
                settings.DtdProcessing = DtdProcessing.Prohibit;
                using (XmlReader reader = XmlReader.Create(stream, settings))
                {
                    XmlSerializer serializer = GetSerializer(type);
                    if (!serializer.CanDeserialize(reader))
                        return null;
                    return serializer.Deserialize(reader);
                }
            }
            catch (InvalidOperationException)
            {
                return null;
            }
        }

        /// <summary>
        /// The colors of the theme in color scheme order: dark 1, light 1, dark 2, light 2, accents
        /// 1 to 6, hyperlink and followed hyperlink. Without a theme, or for a slot the theme leaves
        /// out, the colors of the default Office theme are given.
        /// </summary>
        public static ArrayList GetColorListFromTheme(CT_OfficeStyleSheet themes)
        {
            ArrayList colors = new ArrayList();
            int[] scheme = { 0x000000, 0xFFFFFF, 0x1F497D, 0xEEECE1, 0x4F81BD, 0xC0504D, 0x9BBB59, 0x8064A2, 0x4BACC6, 0xF79646, 0x0000FF, 0x800080 };
            CT_ColorScheme clrScheme = themes != null && themes.themeElements != null ? themes.themeElements.clrScheme : null;
            EntityClassLibrary.DrawingML.CT_Color[] slots = clrScheme == null ? null : new EntityClassLibrary.DrawingML.CT_Color[]
            {
                clrScheme.dk1, clrScheme.lt1, clrScheme.dk2, clrScheme.lt2, clrScheme.accent1, clrScheme.accent2,
                clrScheme.accent3, clrScheme.accent4, clrScheme.accent5, clrScheme.accent6, clrScheme.hlink, clrScheme.folHlink
            };
            for (int i = 0; i < scheme.Length; i++)
            {
                Color? color = slots == null ? null : GetColorByDrawingColor(slots[i], null);
                colors.Add(color ?? Color.FromArgb(255, (scheme[i] >> 16) & 0xFF, (scheme[i] >> 8) & 0xFF, scheme[i] & 0xFF));
            }
            return colors;
        }

        /// <summary>The text of a string, joining its runs of rich text; empty for none.</summary>
        public static string GetStringByCT_Rst(FarPoint.Excel.EntityClassLibrary.SpreadsheetML.CT_Rst text)
        {
            if (text == null)
                return string.Empty;
            if (text.r == null || text.r.Length == 0)
                return text.t ?? string.Empty;
            StringBuilder builder = new StringBuilder(text.t);
            foreach (FarPoint.Excel.EntityClassLibrary.SpreadsheetML.CT_RElt run in text.r)
                builder.Append(run.t);
            return builder.ToString();
        }

        /// <summary>The Open XML form of a color; an empty color has none.</summary>
        public static CT_Color GetCT_ColorByColor(Color color)
        {
            if (color.IsEmpty)
                return null;
            CT_Color result = new CT_Color();
            int argb = color.ToArgb();
            result.rgb = new byte[] { (byte)(argb >> 24), (byte)(argb >> 16), (byte)(argb >> 8), (byte)argb };
            return result;
        }

        /// <summary>
        /// The color an Open XML color stands for: its ARGB value, a theme color (theme indexes 0
        /// to 3 name light 1, dark 1, light 2 and dark 2), or a palette entry, lightened or
        /// darkened by its tint. An automatic color is empty.
        /// </summary>
        public static Color GetColorByCT_Color(CT_Color color, ArrayList themeColors, CT_RgbColor[] indexColors, object host)
        {
            if (color == null)
                return Color.Empty;
            Color result = Color.Empty;
            if (color.rgb != null && color.rgb.Length >= 3)
            {
                byte[] b = color.rgb;
                result = b.Length >= 4 ? Color.FromArgb(b[0] == 0 ? 255 : b[0], b[1], b[2], b[3]) : Color.FromArgb(b[0], b[1], b[2]);
            }
            else if (color.themeSpecified && themeColors != null)
            {
                int index = (int)color.theme;
                if (index < 4)
                    index ^= 1;
                if (index < themeColors.Count)
                    result = (Color)themeColors[index];
            }
            else if (color.indexedSpecified)
            {
                int index = (int)color.indexed;
                if (indexColors != null && index < indexColors.Length && indexColors[index] != null && indexColors[index].rgb != null)
                {
                    byte[] b = indexColors[index].rgb;
                    result = Color.FromArgb(b[0] == 0 ? 255 : b[0], b[1], b[2], b[3]);
                }
                else
                {
                    result = ColorPalette.GetColor(index);
                }
            }
            else if (color.autoSpecified && color.auto)
            {
                return Color.Empty;
            }
            if (!result.IsEmpty && color.tint != 0)
                result = ApplyTint(result, color.tint);
            return result;
        }

        /// <summary>Lightens (tint above 0) or darkens (below 0) a color in HSL space.</summary>
        private static Color ApplyTint(Color color, double tint)
        {
            double h = color.GetHue() / 360.0, s = color.GetSaturation(), l = color.GetBrightness();
            l = tint < 0 ? l * (1 + tint) : l * (1 - tint) + tint;
            return FromHsl(color.A, h, s, Math.Max(0, Math.Min(1, l)));
        }

        private static Color FromHsl(int alpha, double h, double s, double l)
        {
            if (s == 0)
            {
                int v = (int)Math.Round(l * 255);
                return Color.FromArgb(alpha, v, v, v);
            }
            double q = l < 0.5 ? l * (1 + s) : l + s - l * s;
            double p = 2 * l - q;
            return Color.FromArgb(alpha, HueToRgb(p, q, h + 1.0 / 3), HueToRgb(p, q, h), HueToRgb(p, q, h - 1.0 / 3));
        }

        private static int HueToRgb(double p, double q, double t)
        {
            if (t < 0) t += 1;
            if (t > 1) t -= 1;
            double v = t < 1.0 / 6 ? p + (q - p) * 6 * t : t < 0.5 ? q : t < 2.0 / 3 ? p + (q - p) * (2.0 / 3 - t) * 6 : p;
            return (int)Math.Round(v * 255);
        }

        /// <summary>
        /// The foreground color of a fill pattern, with the density of the pattern as its alpha
        /// (the same densities the BIFF8 reader gives the patterns); a solid fill keeps its color.
        /// </summary>
        public static Color GetPatternedColor(Color color, ST_PatternType pattern)
        {
            if (color.IsEmpty)
                return color;
            int density;
            switch (pattern)
            {
                case ST_PatternType.none:
                case ST_PatternType.solid:
                    return color;
                case ST_PatternType.darkGray:
                    density = 160;
                    break;
                case ST_PatternType.lightGray:
                    density = 50;
                    break;
                case ST_PatternType.gray125:
                    density = 20;
                    break;
                case ST_PatternType.gray0625:
                    density = 10;
                    break;
                default:
                    density = 140;
                    break;
            }
            return Color.FromArgb(density, color.R, color.G, color.B);
        }
        #region DrawingML colours

        /// <summary>The number of rows of an Open XML worksheet.</summary>
        public const int EXCEL12_ROW_COUNT = 1048576;

        /// <summary>The number of columns of an Open XML worksheet.</summary>
        public const int EXCEL12_COLUMN_COUNT = 16384;

        /// <summary>An RGB colour element for a colour; its alpha, when below 255, as an alpha transform.</summary>
        public static CT_SRgbColor GetDrawingColorByColor(Color color)
        {
            CT_SRgbColor result = new CT_SRgbColor();
            result.val = new byte[] { color.R, color.G, color.B };
            if (color.A < 255)
            {
                CT_PositiveFixedPercentage alpha = new CT_PositiveFixedPercentage();
                alpha.val = (color.A * 100000 / 255).ToString(System.Globalization.CultureInfo.InvariantCulture);
                result.alpha = new CT_PositiveFixedPercentage[] { alpha };
            }
            return result;
        }

        /// <summary>The colour of whichever of the six colour forms a colour element holds; null for none.</summary>
        public static Color? GetColorByDrawingColor(EntityClassLibrary.DrawingML.CT_Color color, CT_OfficeStyleSheet theme)
        {
            if (color == null)
                return null;
            if (color.srgbClr != null)
                return GetColorByDrawingColor(color.srgbClr, theme);
            if (color.schemeClr != null)
                return GetColorByDrawingColor(color.schemeClr, theme);
            if (color.sysClr != null)
                return GetColorByDrawingColor(color.sysClr, theme);
            if (color.scrgbClr != null)
                return GetColorByDrawingColor(color.scrgbClr, theme);
            if (color.hslClr != null)
                return GetColorByDrawingColor(color.hslClr, theme);
            if (color.prstClr != null)
                return GetColorByDrawingColor(color.prstClr, theme);
            return null;
        }

        public static Color? GetColorByDrawingColor(CT_SRgbColor color, CT_OfficeStyleSheet theme)
        {
            if (color == null || color.val == null || color.val.Length < 3)
                return null;
            Color rgb = Color.FromArgb(color.val[0], color.val[1], color.val[2]);
            return ApplyTransforms(rgb, null, null, color.alpha, color.lumMod, color.lumOff);
        }

        /// <summary>
        /// A theme colour: bg1/bg2 and tx1/tx2 are the light and dark slots of the scheme; phClr (the
        /// colour of the shape that uses the style) has no colour of its own and gives null.
        /// </summary>
        public static Color? GetColorByDrawingColor(CT_SchemeColor color, CT_OfficeStyleSheet theme)
        {
            if (color == null)
                return null;
            int slot;
            switch (color.val)
            {
                case ST_SchemeColorVal.dk1: case ST_SchemeColorVal.tx1: slot = 0; break;
                case ST_SchemeColorVal.lt1: case ST_SchemeColorVal.bg1: slot = 1; break;
                case ST_SchemeColorVal.dk2: case ST_SchemeColorVal.tx2: slot = 2; break;
                case ST_SchemeColorVal.lt2: case ST_SchemeColorVal.bg2: slot = 3; break;
                case ST_SchemeColorVal.accent1: slot = 4; break;
                case ST_SchemeColorVal.accent2: slot = 5; break;
                case ST_SchemeColorVal.accent3: slot = 6; break;
                case ST_SchemeColorVal.accent4: slot = 7; break;
                case ST_SchemeColorVal.accent5: slot = 8; break;
                case ST_SchemeColorVal.accent6: slot = 9; break;
                case ST_SchemeColorVal.hlink: slot = 10; break;
                case ST_SchemeColorVal.folHlink: slot = 11; break;
                default: return null;
            }
            Color baseColor = (Color)GetColorListFromTheme(theme)[slot];
            return ApplyTransforms(baseColor, color.tint, color.shade, color.alpha, color.lumMod, color.lumOff);
        }

        /// <summary>A colour by its linear red, green and blue percentages, gamma-corrected to sRGB.</summary>
        public static Color? GetColorByDrawingColor(CT_ScRgbColor color, CT_OfficeStyleSheet theme)
        {
            if (color == null)
                return null;
            Color rgb = Color.FromArgb(LinearToByte(ParsePercentage(color.r)), LinearToByte(ParsePercentage(color.g)), LinearToByte(ParsePercentage(color.b)));
            return ApplyTransforms(rgb, null, null, color.alpha, null, null);
        }

        /// <summary>A colour by hue (60000ths of a degree), saturation and luminance.</summary>
        public static Color? GetColorByDrawingColor(CT_HslColor color, CT_OfficeStyleSheet theme)
        {
            if (color == null)
                return null;
            Color rgb = FromHsl(color.hue / 60000.0, ParsePercentage(color.sat), ParsePercentage(color.lum));
            return ApplyTransforms(rgb, null, null, color.alpha, null, null);
        }

        /// <summary>A system colour: the colour last computed for it when the file gives one, else the colour of this system.</summary>
        public static Color? GetColorByDrawingColor(CT_SystemColor color, CT_OfficeStyleSheet theme)
        {
            if (color == null)
                return null;
            Color rgb;
            if (color.lastClr != null && color.lastClr.Length >= 3)
            {
                rgb = Color.FromArgb(color.lastClr[0], color.lastClr[1], color.lastClr[2]);
            }
            else
            {
                switch (color.val)
                {
                    case ST_SystemColorVal.window: rgb = SystemColors.Window; break;
                    case ST_SystemColorVal.windowText: rgb = SystemColors.WindowText; break;
                    case ST_SystemColorVal.windowFrame: rgb = SystemColors.WindowFrame; break;
                    case ST_SystemColorVal.btnFace: rgb = SystemColors.Control; break;
                    case ST_SystemColorVal.btnText: rgb = SystemColors.ControlText; break;
                    case ST_SystemColorVal.btnShadow: rgb = SystemColors.ControlDark; break;
                    case ST_SystemColorVal.btnHighlight: rgb = SystemColors.ControlLightLight; break;
                    case ST_SystemColorVal.highlight: rgb = SystemColors.Highlight; break;
                    case ST_SystemColorVal.highlightText: rgb = SystemColors.HighlightText; break;
                    case ST_SystemColorVal.grayText: rgb = SystemColors.GrayText; break;
                    case ST_SystemColorVal.infoBk: rgb = SystemColors.Info; break;
                    case ST_SystemColorVal.infoText: rgb = SystemColors.InfoText; break;
                    case ST_SystemColorVal.menu: rgb = SystemColors.Menu; break;
                    case ST_SystemColorVal.menuText: rgb = SystemColors.MenuText; break;
                    default: rgb = SystemColors.WindowText; break;
                }
                rgb = Color.FromArgb(rgb.R, rgb.G, rgb.B);
            }
            return ApplyTransforms(rgb, null, null, color.alpha, null, null);
        }

        /// <summary>A preset colour by its name (dk, lt and med stand for Dark, Light and Medium); null when unnamed.</summary>
        public static Color? GetColorByDrawingColor(CT_PresetColor color, CT_OfficeStyleSheet theme)
        {
            if (color == null || !color.valSpecified)
                return null;
            string name = color.val.ToString();
            if (name.StartsWith("dk", StringComparison.Ordinal))
                name = "Dark" + name.Substring(2);
            else if (name.StartsWith("lt", StringComparison.Ordinal))
                name = "Light" + name.Substring(2);
            else if (name.StartsWith("med", StringComparison.Ordinal))
                name = "Medium" + name.Substring(3);
            Color known = Color.FromName(name);
            if (!known.IsKnownColor)
                return null;
            return ApplyTransforms(Color.FromArgb(known.R, known.G, known.B), null, null, color.alpha, null, null);
        }

        /// <summary>
        /// The cell format a differential format (the dxf of a conditional rule) stands for: its font
        /// as style flags and colour, its fill colour (a dxf keeps a solid fill's colour in bgColor),
        /// its border sides and its number format. Parts the dxf leaves out stay unset.
        /// </summary>
        public static ExcelXFormat GetExcelXFByCT_Dxf(EntityClassLibrary.SpreadsheetML.Dxf dxf, ArrayList themeColors, CT_RgbColor[] indexColors, object host)
        {
            ExcelXFormat format = new ExcelXFormat();
            if (dxf == null)
                return format;
            EntityClassLibrary.SpreadsheetML.CT_Font font = dxf.font;
            if (font != null && font.Items != null && font.ItemsElementName != null)
            {
                format.UseFontStyle = true;
                for (int i = 0; i < font.Items.Length && i < font.ItemsElementName.Length; i++)
                {
                    EntityClassLibrary.SpreadsheetML.CT_BooleanProperty flag = font.Items[i] as EntityClassLibrary.SpreadsheetML.CT_BooleanProperty;
                    switch (font.ItemsElementName[i])
                    {
                        case EntityClassLibrary.SpreadsheetML.ItemsChoiceType.b:
                            if (flag != null && flag.val) format.IsBoldFontStyleSet = true; else format.IsRegularFontStyleSet = true;
                            break;
                        case EntityClassLibrary.SpreadsheetML.ItemsChoiceType.i:
                            if (flag != null && flag.val) format.IsItalicFontStyleSet = true; else format.IsRegularFontStyleSet = true;
                            break;
                        case EntityClassLibrary.SpreadsheetML.ItemsChoiceType.strike:
                            if (flag != null && flag.val) format.IsStrikeoutFontStyleSet = true; else format.IsNoStrikeoutFontStyle = true;
                            break;
                        case EntityClassLibrary.SpreadsheetML.ItemsChoiceType.u:
                            EntityClassLibrary.SpreadsheetML.CT_UnderlineProperty underline = font.Items[i] as EntityClassLibrary.SpreadsheetML.CT_UnderlineProperty;
                            if (underline != null && underline.val != EntityClassLibrary.SpreadsheetML.ST_UnderlineValues.none) format.IsUnderlineFontStyleSet = true; else format.IsNoUnderlineFontStyleSet = true;
                            break;
                        case EntityClassLibrary.SpreadsheetML.ItemsChoiceType.color:
                            format.ForeColor = GetColorByCT_Color(font.Items[i] as CT_Color, themeColors, indexColors, host);
                            format.IsFontSet = true;
                            break;
                    }
                }
            }
            EntityClassLibrary.SpreadsheetML.CT_PatternFill fill = dxf.fill != null ? dxf.fill.Item as EntityClassLibrary.SpreadsheetML.CT_PatternFill : null;
            if (fill != null && (!fill.patternTypeSpecified || fill.patternType != ST_PatternType.none))
            {
                CT_Color color = fill.bgColor ?? fill.fgColor;
                if (color != null)
                {
                    format.BackForeColor = GetColorByCT_Color(color, themeColors, indexColors, host);
                    format.IsBackSet = true;
                }
            }
            EntityClassLibrary.SpreadsheetML.CT_Border border = dxf.border;
            if (border != null)
            {
                EntityClassLibrary.SpreadsheetML.CT_BorderPr[] sides = { border.left, border.top, border.right, border.bottom, border.diagonal };
                int[] styles = new int[5];
                Color[] colors = new Color[5];
                for (int i = 0; i < sides.Length; i++)
                {
                    if (sides[i] == null)
                        continue;
                    styles[i] = (int)sides[i].style;
                    colors[i] = sides[i].color != null ? GetColorByCT_Color(sides[i].color, themeColors, indexColors, host) : Color.Empty;
                }
                format.SetBorderStyle(styles);
                format.SetBorderColor(colors);
                format.DiagonalStyle = (byte)((border.diagonalDown ? 2 : 0) | (border.diagonalUp ? 1 : 0));
                format.BorderSet = true;
            }
            if (dxf.numFmt != null)
            {
                format.FormatID = (short)dxf.numFmt.numFmtId;
                format.Format = dxf.numFmt.formatCode;
            }
            return format;
        }

        /// <summary>
        /// A theme colour of a chart style part (its own copy of the DrawingML scheme colour): the
        /// same slot and transforms as GetColorByDrawingColor; empty for none or phClr.
        /// </summary>
        public static Color ChartEx_GetColorByDrawingColor(EntityClassLibrary.DrawingEx.CT_SchemeColor color, CT_OfficeStyleSheet theme)
        {
            if (color == null)
                return Color.Empty;
            CT_SchemeColor drawingColor = new CT_SchemeColor();
            drawingColor.val = (ST_SchemeColorVal)Enum.Parse(typeof(ST_SchemeColorVal), color.val.ToString());
            if (color.tint != null)
                drawingColor.tint = Array.ConvertAll(color.tint, t => new CT_PositiveFixedPercentage { val = t.val });
            if (color.lumMod != null)
                drawingColor.lumMod = Array.ConvertAll(color.lumMod, t => new CT_Percentage { val = t.val });
            if (color.lumOff != null)
                drawingColor.lumOff = Array.ConvertAll(color.lumOff, t => new CT_Percentage { val = t.val });
            return GetColorByDrawingColor(drawingColor, theme) ?? Color.Empty;
        }

        /// <summary>
        /// Applies the colour transforms in file order of kind: tint lightens toward white, shade
        /// darkens toward black, lumMod and lumOff scale and offset the luminance, alpha sets the
        /// opacity. Percentages are in thousandths of a percent (100000 is 100%).
        /// </summary>
        private static Color ApplyTransforms(Color color, CT_PositiveFixedPercentage[] tint, CT_PositiveFixedPercentage[] shade,
            CT_PositiveFixedPercentage[] alpha, CT_Percentage[] lumMod, CT_Percentage[] lumOff)
        {
            double h = color.GetHue(), s = color.GetSaturation(), l = color.GetBrightness();
            bool changed = false;
            if (tint != null && tint.Length > 0)
            {
                double t = ParsePercentage(tint[0].val);
                l = l * t + (1 - t);
                changed = true;
            }
            if (shade != null && shade.Length > 0)
            {
                l = l * ParsePercentage(shade[0].val);
                changed = true;
            }
            if (lumMod != null && lumMod.Length > 0)
            {
                l = l * ParsePercentage(lumMod[0].val);
                changed = true;
            }
            if (lumOff != null && lumOff.Length > 0)
            {
                l = l + ParsePercentage(lumOff[0].val);
                changed = true;
            }
            Color result = changed ? FromHsl(h, s, Math.Max(0, Math.Min(1, l))) : color;
            if (alpha != null && alpha.Length > 0)
            {
                int a = (int)Math.Round(255 * ParsePercentage(alpha[0].val));
                result = Color.FromArgb(Math.Max(0, Math.Min(255, a)), result);
            }
            return result;
        }

        /// <summary>A percentage as a fraction: "65000" (thousandths of a percent) or "65%" give 0.65; 0 when empty.</summary>
        private static double ParsePercentage(string value)
        {
            if (string.IsNullOrEmpty(value))
                return 0;
            double number;
            if (value.EndsWith("%", StringComparison.Ordinal))
            {
                return double.TryParse(value.Substring(0, value.Length - 1), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out number) ? number / 100 : 0;
            }
            return double.TryParse(value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out number) ? number / 100000 : 0;
        }

        private static int LinearToByte(double linear)
        {
            linear = Math.Max(0, Math.Min(1, linear));
            double srgb = linear <= 0.0031308 ? linear * 12.92 : 1.055 * Math.Pow(linear, 1 / 2.4) - 0.055;
            return (int)Math.Round(srgb * 255);
        }

        private static Color FromHsl(double hue, double saturation, double luminance)
        {
            if (saturation <= 0)
            {
                int grey = (int)Math.Round(luminance * 255);
                return Color.FromArgb(grey, grey, grey);
            }
            double q = luminance < 0.5 ? luminance * (1 + saturation) : luminance + saturation - luminance * saturation;
            double p = 2 * luminance - q;
            double hk = (hue % 360) / 360.0;
            return Color.FromArgb(HueToByte(p, q, hk + 1 / 3.0), HueToByte(p, q, hk), HueToByte(p, q, hk - 1 / 3.0));
        }

        private static int HueToByte(double p, double q, double t)
        {
            if (t < 0) t += 1;
            if (t > 1) t -= 1;
            double c;
            if (t < 1 / 6.0) c = p + (q - p) * 6 * t;
            else if (t < 0.5) c = q;
            else if (t < 2 / 3.0) c = p + (q - p) * (2 / 3.0 - t) * 6;
            else c = p;
            return (int)Math.Round(Math.Max(0, Math.Min(1, c)) * 255);
        }

        #endregion

        #region Cell ranges

        /// <summary>The A1 reference of a 0-based range; a single cell gives one cell reference.</summary>
        public static string GetCellRange(int startRow, int startColumn, int endRow, int endColumn)
        {
            string start = WorkbookSynchronizer.CellReference(startRow, startColumn);
            if (startRow == endRow && startColumn == endColumn)
                return start;
            return start + ":" + WorkbookSynchronizer.CellReference(endRow, endColumn);
        }

        /// <summary>
        /// The 0-based corners of an A1 range ("A1:B2", or "A1" for one cell); false, with the corners
        /// left as they were, when the text is not a reference.
        /// </summary>
        public static bool GetCellRange(string range, ref int startRow, ref int startColumn, ref int endRow, ref int endColumn)
        {
            if (string.IsNullOrEmpty(range))
                return false;
            string[] parts = range.Split(':');
            int row1, column1, row2, column2;
            WorkbookSynchronizer.ParseReference(parts[0], out row1, out column1);
            if (parts.Length > 1)
                WorkbookSynchronizer.ParseReference(parts[1], out row2, out column2);
            else
            {
                row2 = row1;
                column2 = column1;
            }
            if (row1 < 0 || column1 < 0 || row2 < 0 || column2 < 0)
                return false;
            startRow = row1;
            startColumn = column1;
            endRow = row2;
            endColumn = column2;
            return true;
        }

        #endregion
    }
}

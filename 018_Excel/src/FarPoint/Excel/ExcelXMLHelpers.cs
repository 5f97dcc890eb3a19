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
    internal static class ExcelXMLHelpers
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
        /// 1 to 6, hyperlink and followed hyperlink. The theme entities hold no color scheme yet,
        /// so the colors of the default Office theme are given.
        /// </summary>
        public static ArrayList GetColorListFromTheme(CT_OfficeStyleSheet themes)
        {
            ArrayList colors = new ArrayList();
            int[] scheme = { 0x000000, 0xFFFFFF, 0x1F497D, 0xEEECE1, 0x4F81BD, 0xC0504D, 0x9BBB59, 0x8064A2, 0x4BACC6, 0xF79646, 0x0000FF, 0x800080 };
            foreach (int rgb in scheme)
                colors.Add(Color.FromArgb(255, (rgb >> 16) & 0xFF, (rgb >> 8) & 0xFF, rgb & 0xFF));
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
    }
}

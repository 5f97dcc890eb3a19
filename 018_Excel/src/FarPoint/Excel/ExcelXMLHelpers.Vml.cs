using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Xml;

namespace FarPoint.Excel
{
    /// <summary>
    /// The values of VML drawings (the notes and pictures of an Open XML sheet): colours, opacities,
    /// lengths, dash styles, shape ids and cell addresses, as VmlDrawingSerializer reads and writes them.
    /// </summary>
    internal static partial class ExcelXMLHelpers
    {
        /// <summary>The A1 address of a 0-based cell, e.g. row 1, column 2 gives "C2".</summary>
        public static string GetCellCoords(int row, int column)
        {
            return WorkbookSynchronizer.CellReference(row, column);
        }

        /// <summary>The shape name an id stands for: the id is the name with its spaces and other
        /// characters not allowed in an XML name escaped ("Picture_x0020_1" is "Picture 1").</summary>
        public static string GetNameFromShapeID(string id)
        {
            return id == null ? null : XmlConvert.DecodeName(id);
        }

        /// <summary>The id of a shape written from its name (the inverse of GetNameFromShapeID).</summary>
        internal static string GetShapeIDFromName(string name)
        {
            return name == null ? null : XmlConvert.EncodeName(name);
        }

        /// <summary>
        /// A VML length in EMU: a number with a unit (pt, px, in, cm, mm, pc, emu); without a unit
        /// it is in points, e.g. "2pt" and "2" both give 25400.
        /// </summary>
        internal static int VmlLengthInEmu(string length)
        {
            string text = length.Trim().ToLowerInvariant();
            double factor = 12700;
            string[] units = { "pt", "px", "in", "cm", "mm", "pc", "emu" };
            double[] factors = { 12700, 9525, 914400, 360000, 36000, 152400, 1 };
            for (int i = 0; i < units.Length; i++)
            {
                if (text.EndsWith(units[i], StringComparison.Ordinal))
                {
                    factor = factors[i];
                    text = text.Substring(0, text.Length - units[i].Length).Trim();
                    break;
                }
            }
            return (int)Math.Round(double.Parse(text, CultureInfo.InvariantCulture) * factor);
        }

        /// <summary>A shadow opacity from 0 to 65535: "65535f" as it stands, "50%" or "0.5" as a share of 65536.</summary>
        internal static int VmlOpacity(string opacity)
        {
            string text = opacity.Trim();
            if (text.EndsWith("f", StringComparison.OrdinalIgnoreCase))
                return int.Parse(text.Substring(0, text.Length - 1), CultureInfo.InvariantCulture);
            return (int)Math.Min(65535, Math.Round(VmlFraction(text) * 65536));
        }

        /// <summary>
        /// A VML colour ("#rrggbb", "#rgb", or a colour name, which may be followed by a palette
        /// index in brackets) with the alpha of its opacity; no opacity is opaque, no colour is black.
        /// </summary>
        internal static Color VmlColor(string color, string opacity)
        {
            int alpha = string.IsNullOrEmpty(opacity) ? 255 : (int)Math.Round(Math.Max(0, Math.Min(1, VmlFraction(opacity.Trim()))) * 255);
            Color rgb = Color.Black;
            if (!string.IsNullOrEmpty(color))
            {
                string name = color.Trim().Split(' ', '[')[0];
                if (name.StartsWith("#", StringComparison.Ordinal) && name.Length == 4)
                    name = "#" + name[1] + name[1] + name[2] + name[2] + name[3] + name[3];
                rgb = ColorTranslator.FromHtml(name);
            }
            return Color.FromArgb(alpha, rgb.R, rgb.G, rgb.B);
        }

        /// <summary>The VML dash style of a line: solid, dash, dot, dashdot or longdashdotdot.</summary>
        internal static string ToVmlDashStyle(DashStyle dashStyle)
        {
            switch (dashStyle)
            {
                case DashStyle.Dash:
                    return "dash";
                case DashStyle.Dot:
                    return "dot";
                case DashStyle.DashDot:
                    return "dashdot";
                case DashStyle.DashDotDot:
                    return "longdashdotdot";
                default:
                    return "solid";
            }
        }

        /// <summary>The line dash style of a VML dash style (its short and long forms alike); any other is solid.</summary>
        internal static DashStyle FromVmlDashStyle(string dashStyle)
        {
            string text = dashStyle.Trim().ToLowerInvariant();
            if (text.EndsWith("dashdotdot", StringComparison.Ordinal))
                return DashStyle.DashDotDot;
            if (text.EndsWith("dashdot", StringComparison.Ordinal))
                return DashStyle.DashDot;
            if (text.EndsWith("dash", StringComparison.Ordinal))
                return DashStyle.Dash;
            if (text.EndsWith("dot", StringComparison.Ordinal))
                return DashStyle.Dot;
            return DashStyle.Solid;
        }

        /// <summary>A VML fraction: "50%", "0.5", or "32768f" (in 65536ths).</summary>
        private static double VmlFraction(string text)
        {
            if (text.EndsWith("%", StringComparison.Ordinal))
                return double.Parse(text.Substring(0, text.Length - 1), CultureInfo.InvariantCulture) / 100;
            if (text.EndsWith("f", StringComparison.OrdinalIgnoreCase))
                return double.Parse(text.Substring(0, text.Length - 1), CultureInfo.InvariantCulture) / 65536;
            return double.Parse(text, CultureInfo.InvariantCulture);
        }
    }
}

/*
 * Splits a line into its kind name and constructor values, and rebuilds a line from them. For each
 * kind, GetConstructorValues and Create must list the values in the same order. Create parses
 * widths as floats and arrow sizes as integers in the given culture, and parses enum values by
 * name through the base converter.
 */
using System.Globalization;

namespace FarPoint.Win.Chart.Design
{
    /// <summary>
    /// Converts a <see cref="Line"/> to and from text: "NoLine", "SolidLine;color;width" or
    /// "EnhancedSolidLine;color;width;compound;dash;cap;join;begin arrow;end arrow;begin size;end size".
    /// </summary>
    public class LineConverter : ChartStyleConverter
    {
        internal override object[] GetConstructorValues(object value, out string kind)
        {
            kind = value == null ? null : value.GetType().Name;
            if (value is NoLine)
            {
                return new object[0];
            }
            // EnhancedSolidLine is tested before SolidLine, so a value that passes both casts is
            // written in the ten-value form.
            EnhancedSolidLine enhanced = value as EnhancedSolidLine;
            if (enhanced != null)
            {
                return new object[] { enhanced.Color, enhanced.Width, enhanced.CompoundType, enhanced.DashType, enhanced.CapType, enhanced.JoinType,
                    enhanced.BeginArrowType, enhanced.EndArrowType, enhanced.BeginArrowSize, enhanced.EndArrowSize };
            }
            SolidLine solid = value as SolidLine;
            if (solid != null)
            {
                return new object[] { solid.Color, solid.Width };
            }
            // Null, and any line type not tested above, gives null values. A null value also
            // leaves kind null.
            return null;
        }

        internal override object Create(string kind, string[] values, CultureInfo culture)
        {
            switch (kind)
            {
                case "NoLine":
                    return new NoLine();
                case "SolidLine":
                    return new SolidLine(ToColor(values[0], culture), ToSingle(values[1], culture));
                case "EnhancedSolidLine":
                    // values[2] through values[9] follow the order of GetConstructorValues:
                    // compound, dash, cap, join, begin and end arrow type, then begin and end
                    // arrow size. Fewer than ten values throws IndexOutOfRangeException.
                    return new EnhancedSolidLine(ToColor(values[0], culture), ToSingle(values[1], culture), ToEnum<CompoundType>(values[2]),
                        ToEnum<DashType>(values[3]), ToEnum<CapType>(values[4]), ToEnum<JoinType>(values[5]), ToEnum<ArrowType>(values[6]),
                        ToEnum<ArrowType>(values[7]), int.Parse(values[8], culture), int.Parse(values[9], culture));
            }
            // An unknown kind gives null instead of throwing.
            return null;
        }
    }
}

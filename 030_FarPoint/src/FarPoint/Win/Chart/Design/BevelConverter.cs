/*
 * Maps a NoBevel to its kind name alone and a CircleBevel to its kind name plus Width and Height,
 * and rebuilds either from that text; for example "CircleBevel;6;4" yields new CircleBevel(6, 4)
 * and "NoBevel" yields a NoBevel. Any other object or kind name gives null, which the base class
 * turns into its fallback or a FormatException.
 */
using System.Globalization;

namespace FarPoint.Win.Chart.Design
{
    /// <summary>
    /// Converts a <see cref="Bevel"/> to and from text: "NoBevel" or "CircleBevel;width;height".
    /// </summary>
    public class BevelConverter : ChartStyleConverter
    {
        internal override object[] GetConstructorValues(object value, out string kind)
        {
            kind = value == null ? null : value.GetType().Name;
            if (value is NoBevel)
            {
                return new object[0];
            }
            CircleBevel circle = value as CircleBevel;
            if (circle != null)
            {
                return new object[] { circle.Width, circle.Height };
            }
            return null;
        }

        internal override object Create(string kind, string[] values, CultureInfo culture)
        {
            switch (kind)
            {
                case "NoBevel":
                    return new NoBevel();
                case "CircleBevel":
                    // Needs at least two values; with fewer, indexing throws
                    // IndexOutOfRangeException, and any values past the second are ignored.
                    return new CircleBevel(ToSingle(values[0], culture), ToSingle(values[1], culture));
            }
            return null;
        }
    }
}

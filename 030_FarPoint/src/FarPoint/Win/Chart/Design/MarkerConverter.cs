/*
 * Splits a marker into its kind name and values and rebuilds it from them. NoMarker carries no
 * values, and BuiltinMarker carries its shape and its size. Create parses the shape by name and
 * the size as a float in the given culture.
 */
using System.Globalization;

namespace FarPoint.Win.Chart.Design
{
    /// <summary>
    /// Converts a <see cref="Marker"/> to and from text: "NoMarker" or "BuiltinMarker;shape;size".
    /// </summary>
    public class MarkerConverter : ChartStyleConverter
    {
        internal override object[] GetConstructorValues(object value, out string kind)
        {
            kind = value == null ? null : value.GetType().Name;
            if (value is NoMarker)
            {
                return new object[0];
            }
            BuiltinMarker builtin = value as BuiltinMarker;
            if (builtin != null)
            {
                return new object[] { builtin.Shape, builtin.Size };
            }
            // Null, or any other marker type, gives null values.
            return null;
        }

        internal override object Create(string kind, string[] values, CultureInfo culture)
        {
            switch (kind)
            {
                case "NoMarker":
                    return new NoMarker();
                case "BuiltinMarker":
                    // Needs at least two values; the shape must come first, as
                    // GetConstructorValues writes it.
                    return new BuiltinMarker(ToEnum<MarkerShape>(values[0]), ToSingle(values[1], culture));
            }
            // An unknown kind gives null.
            return null;
        }
    }
}

/*
 * Splits a projection into its kind name and values and rebuilds it from them. Only the
 * perspective kind carries a value, its angle. All other kinds rebuild from their name alone.
 */
using System.Globalization;

namespace FarPoint.Win.Chart.Design
{
    /// <summary>
    /// Converts a <see cref="Projection"/> to and from text: "ObliqueProjection",
    /// "OrthogonalProjection" or "PerspectiveProjection;angle".
    /// </summary>
    public class ProjectionConverter : ChartStyleConverter
    {
        internal override object[] GetConstructorValues(object value, out string kind)
        {
            kind = value == null ? null : value.GetType().Name;
            // The perspective test must come first, because every other Projection, including the
            // base type, is written with no values.
            PerspectiveProjection perspective = value as PerspectiveProjection;
            if (perspective != null)
            {
                return new object[] { perspective.PerspectiveAngle };
            }
            if (value is Projection)
            {
                return new object[0];
            }
            // Null, and values that are not projections, give null values.
            return null;
        }

        internal override object Create(string kind, string[] values, CultureInfo culture)
        {
            switch (kind)
            {
                case "Projection":
                    return new Projection();
                case "ObliqueProjection":
                    return new ObliqueProjection();
                case "OrthogonalProjection":
                    return new OrthogonalProjection();
                case "PerspectiveProjection":
                    // The angle is parsed as a float in the given culture.
                    return new PerspectiveProjection(ToSingle(values[0], culture));
            }
            // A projection subclass not named in these cases can be written, but reads back as
            // null.
            return null;
        }
    }
}

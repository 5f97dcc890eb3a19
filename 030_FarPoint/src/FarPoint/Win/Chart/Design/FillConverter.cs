/*
 * Turns a fill into a kind name plus constructor values, and rebuilds a fill from a kind name and
 * text values. GetConstructorValues takes the fill apart and Create puts it back together, parsing
 * colours and the gradient style through the base converter's helpers. For each kind, the two
 * methods must list the values in the same order, because the values are matched by position.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;

namespace FarPoint.Win.Chart.Design
{
    /// <summary>
    /// Converts a <see cref="Fill"/> to and from text: "NoFill", "SolidFill;color",
    /// "GradientFill;color0;color1;style" or "ImageFill;PNG bytes in base 64".
    /// </summary>
    public class FillConverter : ChartStyleConverter
    {
        internal override object[] GetConstructorValues(object value, out string kind)
        {
            // The kind is the runtime type name, which Create must match exactly. A null value
            // gives a null kind and, since it matches no case below, a null result.
            kind = value == null ? null : value.GetType().Name;
            if (value is NoFill)
            {
                return new object[0];
            }
            SolidFill solid = value as SolidFill;
            if (solid != null)
            {
                return new object[] { solid.Color };
            }
            GradientFill gradient = value as GradientFill;
            if (gradient != null)
            {
                return new object[] { gradient.Color0, gradient.Color1, gradient.Style };
            }
            ImageFill image = value as ImageFill;
            if (image != null)
            {
                using (MemoryStream stream = new MemoryStream())
                {
                    // The image is re-encoded as PNG whatever its source format, so the text form
                    // always carries a single base-64 value.
                    image.Image.Save(stream, ImageFormat.Png);
                    return new object[] { Convert.ToBase64String(stream.ToArray()) };
                }
            }
            return null;
        }

        internal override object Create(string kind, string[] values, CultureInfo culture)
        {
            switch (kind)
            {
                case "NoFill":
                    return new NoFill();
                case "SolidFill":
                    return new SolidFill(ToColor(values[0], culture));
                case "GradientFill":
                    return new GradientFill(ToColor(values[0], culture), ToColor(values[1], culture), ToEnum<GradientStyle>(values[2]));
                case "ImageFill":
                    // The MemoryStream is left open because Image.FromStream needs its stream to
                    // stay open for the image's lifetime.
                    return new ImageFill(Image.FromStream(new MemoryStream(Convert.FromBase64String(values[0]))));
            }
            // Any other kind, including the name of a fill subclass not listed here, gives null
            // instead of throwing.
            return null;
        }
    }
}

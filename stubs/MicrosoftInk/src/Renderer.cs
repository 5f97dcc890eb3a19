// Stand-in for Microsoft.Ink.Renderer of the Tablet PC ink library.
using System.Drawing;

namespace Microsoft.Ink
{
    /// <summary>
    /// Converts between ink space (0.01 mm per unit) and the pixels of a device.
    /// </summary>
    public class Renderer
    {
        private const float InkUnitsPerInch = 2540f;

        /// <summary>
        /// Turns a point in ink space into pixels of g's resolution.
        /// </summary>
        public void InkSpaceToPixel(Graphics g, ref Point pt)
        {
            pt = new Point((int)System.Math.Round(pt.X * g.DpiX / InkUnitsPerInch), (int)System.Math.Round(pt.Y * g.DpiY / InkUnitsPerInch));
        }

        /// <summary>
        /// Turns a point in pixels of g's resolution into ink space.
        /// </summary>
        public void PixelToInkSpace(Graphics g, ref Point pt)
        {
            pt = new Point((int)System.Math.Round(pt.X * InkUnitsPerInch / g.DpiX), (int)System.Math.Round(pt.Y * InkUnitsPerInch / g.DpiY));
        }
    }
}

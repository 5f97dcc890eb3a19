using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Imaging;
using Xunit;

namespace GrapeCity.Spreadsheet.Tests
{
    public class DrawingHelperJobs
    {
        [Fact]
        public void RotatingARectangleAQuarterTurnSwapsItsBounds()
        {
            var corners = GeometryHelper.Rotate(new Rectangle(0, 0, 40, 20), System.Math.PI / 2);
            GeometryHelper.MinMax(corners, out double minX, out double maxX, out double minY, out double maxY);
            Assert.Equal((10.0, 30.0, -10.0, 30.0), (System.Math.Round(minX, 6), System.Math.Round(maxX, 6), System.Math.Round(minY, 6), System.Math.Round(maxY, 6)));
            Assert.Equal(270.0, GeometryHelper.ToPositiveDegree(-90));
            Assert.Equal(90.0, GeometryHelper.CalculateAngle(new Point(0, 0), new Point(0, 5)));
        }

        [Fact]
        public void HslColorsGoBackToTheirRgb()
        {
            int argb = System.Drawing.Color.FromArgb(255, 200, 120, 40).ToArgb();
            var hsl = HslColor.FromRGB(argb);
            Assert.Equal(30f, hsl.Hue, 3);
            Assert.Equal(argb, hsl.ToArgb());
        }
    }
}

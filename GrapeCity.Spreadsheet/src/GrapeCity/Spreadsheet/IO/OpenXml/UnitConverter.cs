/*
 * Converts spreadsheet lengths in points, EMUs and inches to and from pixels at one resolution,
 * fixed when the converter is made.
 */
namespace GrapeCity.Spreadsheet.IO.OpenXml
{
    /// <summary>Converts the units of a spreadsheet file (inches, points, EMUs) to pixels at a resolution.</summary>
    public class UnitConverter
    {
        public UnitConverter(int dpi)
        {
            // A zero or negative resolution falls back to 96, so the conversions below never
            // divide by zero.
            Dpi = dpi <= 0 ? 96 : dpi;
        }

        public int Dpi { get; }

        public double PointsToPixels(double points) => points * Dpi / 72.0;

        public double PixelsToPoints(double pixels) => pixels * 72.0 / Dpi;

        public double EmuToPixels(long emu) => emu * Dpi / 914400.0;

        /// <summary>
        /// Rounds to the nearest whole EMU; at 96 dpi one pixel is 9525 EMUs (914400 / 96).
        /// </summary>
        public long PixelsToEmu(double pixels) => (long)System.Math.Round(pixels * 914400.0 / Dpi);

        public static double InchesToPixels(double inches, float dpi) => inches * dpi;

        public static double InchesToPixels(double inches, int dpi) => inches * dpi;
    }
}

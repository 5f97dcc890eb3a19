using GrapeCity.Drawing;

namespace GrapeCity.Spreadsheet
{
    /// <summary>Small helpers of the drawing and layout code: zoom with the device's resolution, scaled sizes, swapping.</summary>
    public static class Utils
    {
        /// <summary>The device's resolution against 96 dpi (1 on a 96 dpi screen, 1.25 at 120 dpi); 1 without a device.</summary>
        public static double DeviceScaleFactor(IDrawingContext context)
        {
            int dpi = context?.NativeGraphics?.DeviceDpiY ?? 96;
            return dpi > 0 ? dpi / 96.0 : 1.0;
        }

        /// <summary>The context's zoom times its device's resolution against 96 dpi: the scale sheet units are painted at.</summary>
        public static double ZoomScaleIncludeDpi(IDrawingContext context)
        {
            if (context == null) return 1.0;
            double zoom = context.ZoomScale;
            if (zoom <= 0) zoom = 1.0;
            return zoom * DeviceScaleFactor(context);
        }

        /// <summary>A size at a scale.</summary>
        public static double GetScaleSize(double size, double scale) => size * scale;

        public static void Swap<T>(ref T a, ref T b)
        {
            T t = a;
            a = b;
            b = t;
        }
    }
}

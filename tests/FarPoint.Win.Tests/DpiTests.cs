/*
 * Checks that ScaleBitmap doubles a 16-pixel bitmap to 32 when its processing step changes
 * nothing. It also checks that scaled resource names keep a dot in the scale under a culture that
 * writes a comma.
 */
using System.Drawing;
using System.Globalization;
using System.Threading;
using FarPoint.Win.DPISupporting;
using Xunit;

public class DpiTests
{
    /// <summary>
    /// Returns its argument, so the size of the result comes from ScaleBitmap alone.
    /// </summary>
    private class Unchanged : IBitmapProcessing
    {
        public Bitmap Process(Bitmap bitmap)
        {
            return bitmap;
        }
    }

    [Fact]
    public void ScaledBitmapsStayUsableAndVariantNamesIgnoreTheCulture()
    {
        using (Bitmap original = new Bitmap(16, 16))
        using (Bitmap scaled = DPIUtils.ScaleBitmap(original, 2f, null, new Unchanged()))
        {
            Assert.Equal(32, scaled.Width);
        }
        CultureInfo culture = Thread.CurrentThread.CurrentCulture;
        Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            Assert.Equal("icon.1.5x.png", DPIUtils.GetScaleResourcePaths("icon.png", new float[] { 1.5f })[0]);
        }
        finally
        {
            // Restored in finally so later tests on this thread see the original culture.
            Thread.CurrentThread.CurrentCulture = culture;
        }
    }
}

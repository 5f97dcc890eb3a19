using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace FarPoint.Win.Spread.Visualization
{
    /// <summary>
    /// An off-screen drawing surface of a given size, at the resolution of a device (the screen when no device is
    /// given): a visualizer paints a cell into it, and its picture is taken out as a bitmap.
    /// </summary>
    internal sealed class CompatibleBitmap : IDisposable
    {
        private Bitmap bitmap;

        private CompatibleBitmap(Bitmap bitmap)
        {
            this.bitmap = bitmap;
            Graphics = Graphics.FromImage(bitmap);
        }

        /// <summary>A surface of <paramref name="width"/> by <paramref name="height"/> pixels at the resolution of the device <paramref name="hdc"/>.</summary>
        public static CompatibleBitmap Create(IntPtr hdc, int width, int height)
        {
            var bitmap = new Bitmap(Math.Max(1, width), Math.Max(1, height), PixelFormat.Format32bppArgb);
            if (hdc != IntPtr.Zero)
            {
                using (var device = Graphics.FromHdc(hdc))
                    bitmap.SetResolution(device.DpiX, device.DpiY);
            }
            return new CompatibleBitmap(bitmap);
        }

        /// <summary>The graphics that paint on the surface.</summary>
        public Graphics Graphics { get; private set; }

        /// <summary>A copy of what was painted, which stays valid after the surface is disposed.</summary>
        public Bitmap ToBitmap()
        {
            Graphics.Flush();
            return new Bitmap(bitmap);
        }

        public void Dispose()
        {
            if (bitmap == null)
                return;
            Graphics.Dispose();
            bitmap.Dispose();
            bitmap = null;
        }
    }
}

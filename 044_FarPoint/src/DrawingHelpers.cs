/*
 * Provides shared drawing helpers. It builds a rounded-rectangle path with a separate radius for
 * each corner, and converts a RectangleF to a GrapeCity.Drawing.Rect by rounding its edges. It
 * also loads an icon font embedded in the assembly on first use and caches its family in a static
 * field.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.IO;
using System.Runtime.InteropServices;

internal static class DrawingHelpers
{
    static FontFamily embeddedFont = null;
    /// <summary>
    /// The radii b, c, d and e belong to the top-left, top-right, bottom-right and bottom-left
    /// corners, and the path runs clockwise between them. A radius of 0 adds no arc, only the
    /// straight lines, which gives a square corner. Each arc box is twice its radius, so radius 2
    /// gives a 4 by 4 box.
    /// </summary>
    internal static GraphicsPath CreateRoundedRectanglePath(RectangleF a, float b, float c, float d, float e)
    {
        GraphicsPath path = new GraphicsPath();
        float left = a.Left;
        float top = a.Top;
        float width = a.Width;
        float height = a.Height;
        if (b > 0)
        {
            path.AddArc(left, top, b * 2, b * 2, 180, 90);
        }
        path.AddLine(left + b, top, left + width - c, top);
        if (c > 0)
        {
            path.AddArc(left + width - (c * 2), top, c * 2, c * 2, 270, 90);
        }
        path.AddLine(left + width, top + c, left + width, top + height - d);
        if (d > 0)
        {
            path.AddArc(left + width - (d * 2), top + height - (d * 2), d * 2, d * 2, 0, 90);
        }
        path.AddLine(left + width - d, top + height, left + e, top + height);
        if (e > 0)
        {
            path.AddArc(left, top + height - (e * 2), e * 2, e * 2, 90, 90);
        }
        path.AddLine(left, top + height - e, left, top + b);
        path.CloseFigure();
        return path;
    }

    /// <summary>
    /// X, Y, Right and Bottom are each rounded half away from zero, so 1.5 becomes 2 and -1.5
    /// becomes -2. An empty RectangleF gives Rect.Empty.
    /// </summary>
    public static GrapeCity.Drawing.Rect ToRect(this RectangleF a)
    {
        if (!a.IsEmpty)
        {
            return new GrapeCity.Drawing.Rect(
                (int)Math.Round(a.X, MidpointRounding.AwayFromZero),
                (int)Math.Round(a.Y, MidpointRounding.AwayFromZero),
                (int)Math.Round(a.Right, MidpointRounding.AwayFromZero),
                (int)Math.Round(a.Bottom, MidpointRounding.AwayFromZero));
        }
        return GrapeCity.Drawing.Rect.Empty;
    }

    public static FontFamily EmbeddedFontFamily
    {
        get
        {
            FontFamily fontFamily = embeddedFont;
            // The first call reads the whole resource stream, registers it with a
            // PrivateFontCollection and caches the first family; later calls return the cached
            // family.
            if (fontFamily == null)
            {
                PrivateFontCollection pfc = new PrivateFontCollection();

                Stream fontStream = typeof(FarPoint.Win.Spread.RalraNo).Assembly.GetManifestResourceStream("FarPoint.Win.Spread.SpreadResources.SpreadWinIcons.ttf");
                byte[] fontData = new byte[fontStream.Length];
                fontStream.Read(fontData, 0, (int)fontStream.Length);
                fontStream.Close();
                // AddMemoryFont takes a pointer to unmanaged memory, so the bytes are first copied
                // into a block allocated with AllocHGlobal.
                IntPtr fontPtr = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(byte)) * fontData.Length);
                Marshal.Copy(fontData, 0, fontPtr, fontData.Length);
                pfc.AddMemoryFont(fontPtr, fontData.Length);
                embeddedFont = fontFamily = pfc.Families[0];
            }
            return fontFamily;
        }
    }
}

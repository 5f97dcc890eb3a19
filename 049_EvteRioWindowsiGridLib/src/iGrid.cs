/*
 * Paints the grid's scroll bars and the size box between them onto a Graphics surface, with
 * partial opacity when the opacity setting is below 1.0. Each translucent element is first painted
 * into an off-screen GDI bitmap through a delegate. That bitmap is then drawn back with cached
 * image attributes that carry the opacity.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Drawing.Design;
using System.Drawing.Text;
using System.Drawing.Printing;
using System.Drawing.Imaging;
using System.Security;
using System.Runtime.InteropServices;

namespace EvteRio.Windows.iGridLib
{
    [ToolboxBitmap(typeof(iGrid), "Resources.Toolbox.iGrid.bmp")]
    [Description("Represents the iGrid grid control. Allows you to display and edit tabular data.")]
    [Designer("EvteRio.Windows.iGridLib.Design.iGDesigner, EvteRio.Windows.iGridLib.Design.11.2.5.net4, Version=11.2.5.0")]
    [DesignerSerializer("EvteRio.Windows.iGridLib.Design.iGSerializer, EvteRio.Windows.iGridLib.Design.11.2.5.net4, Version=11.2.5.0",
        "System.ComponentModel.Design.Serialization.CodeDomSerializer, System.Design")]
    public partial class iGrid : Control, ISupportInitialize
    {
        internal iGVScrollBar fVScrollBar;
        internal iGHScrollBar fHScrollBar;
        /// <summary>
        /// Built lazily from fScrollBarOpacity on the first translucent paint, then reused while it
        /// stays non-null.
        /// </summary>
        private ImageAttributes fScrollBarOpacityImageAttributes = null;
        /// <summary>
        /// Exactly 1.0 selects the opaque path in DrawScrollBars; any other value takes the
        /// off-screen translucent path.
        /// </summary>
        private double fScrollBarOpacity;

        /// <summary>
        /// Frees the memory device context that DrawTransparent creates with CreateCompatibleDC.
        /// </summary>
        [DllImport("gdi32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool DeleteDC(IntPtr hdc);

        private void DrawScrollBars(Graphics g)
        {
            if (!fHScrollBar.Visible && !fVScrollBar.Visible) 
                return;

            bool isSizeBoxVisible = IsSizeBoxVisible();

            // On the opaque path only the size box is drawn directly here; the scroll bars are not
            // painted by this method.
            if (fScrollBarOpacity == 1.0)
            {
                if (isSizeBoxVisible)
                    DrawSizeBox(g, fVScrollBar.Left, fHScrollBar.Top);
            }

            else
            {

                if (fScrollBarOpacityImageAttributes == null)
                {
                    fScrollBarOpacityImageAttributes = GetImageAttributes((float)fScrollBarOpacity);
                }

                if (fHScrollBar.Visible)
                {
                    DrawTransparent(g, fHScrollBar.Bounds, fScrollBarOpacityImageAttributes,
                        new iGDrawTransparentDelegate(fHScrollBar.PaintTo));
                }

                if (fVScrollBar.Visible)
                {
                    DrawTransparent(g, fVScrollBar.Bounds, fScrollBarOpacityImageAttributes,
                        new iGDrawTransparentDelegate(fVScrollBar.PaintTo));
                }

                if (isSizeBoxVisible)
                {
                    // The size box fills the corner where the vertical bar's column meets the
                    // horizontal bar's row: Left 283, Top 183 and widths 17 give (283,183,17,17).
                    DrawTransparent(g, new Rectangle(fVScrollBar.Left, fHScrollBar.Top,
                        fVScrollBar.Width, fHScrollBar.Height),
                        fScrollBarOpacityImageAttributes, new iGDrawTransparentDelegate(DrawSizeBox));
                }
            }
        }

        /// <summary>
        /// Paints through the delegate at origin (0,0) of a bitmap sized to bounds, then draws that
        /// bitmap into bounds with the given attributes.
        /// </summary>
        private void DrawTransparent(Graphics g, Rectangle bounds, ImageAttributes attributes,
            iGDrawTransparentDelegate paint)
        {
            IntPtr bitmap, gr;

            IntPtr gHDC = g.GetHdc();
            try
            {
                bitmap = iGNativeMethods.CreateCompatibleBitmap(gHDC, bounds.Width, bounds.Height);
                gr = iGNativeMethods.CreateCompatibleDC(gHDC);
            }
            finally
            {
                // The HDC is released before any Graphics drawing, because GDI+ calls on g fail
                // while its HDC is held.
                g.ReleaseHdc(gHDC);
            }
            try
            {
                iGNativeMethods.SelectObject(gr, bitmap);
                using (Graphics G = Graphics.FromHdc(gr))
                {
                    paint(G, 0, 0);
                }
                using (Image img = Image.FromHbitmap(bitmap))
                {
                    g.DrawImage(img, bounds, 0, 0, bounds.Width, bounds.Height,
                        GraphicsUnit.Pixel, attributes);
                }
            }
            finally
            {
                // Deleting the DC and the bitmap in finally frees both GDI handles even when
                // painting or DrawImage throws.
                DeleteDC(gr);
                iGNativeMethods.DeleteObject(bitmap);
            }
        }
    }
}

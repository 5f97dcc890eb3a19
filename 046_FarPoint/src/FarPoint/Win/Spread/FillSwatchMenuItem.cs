/*
 * Paints the menu item and then overlays a 50x14 swatch (at 96 DPI) of a spreadsheet Fill, with a
 * one-pixel dark shadow. The swatch is scaled for the screen DPI, centred vertically in the clip
 * height and mirrored in right-to-left layout. The fill becomes a GDI brush through the workbook
 * given to the constructor. When no brush results, the window colour is used instead.
 */
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using FarPoint.Win.Spread;
using GrapeCity.Spreadsheet.Extensions.Gdi;

namespace FarPoint.Win.Spread
{
    [ToolboxItem(false)]
    internal class FillSwatchMenuItem : SpreadMenuItemBase
    {
        GrapeCity.Spreadsheet.Workbook workbook;

        public FillSwatchMenuItem(GrapeCity.Spreadsheet.Workbook workbook)
        {
            this.workbook = workbook;
        }

        /// <summary>
        /// Holds the Fill that OnPaint draws; it starts as Fill.Empty.
        /// </summary>
        public GrapeCity.Spreadsheet.Fill SuppressCheckMark
        {
            get { return fill; }
            set { fill = value; }
        }

        const float DpiX = 96F;
        static Size s_iconSize = new Size(50, 14);
        const int IconMarginLeft = 35;

        GrapeCity.Spreadsheet.Fill fill = GrapeCity.Spreadsheet.Fill.Empty;

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            float scale = e.Graphics.DpiX / DpiX;
            // At 120 DPI the scale is 1.25, giving a 62x17 swatch and a margin of 43.
            var iconSize = new Size((int)(s_iconSize.Width * scale), (int)(s_iconSize.Height * scale));
            int iconMarginX = (int)(IconMarginLeft * scale);
            Rectangle imageRect = e.ClipRectangle;
            imageRect.Y = imageRect.Height / 2 - iconSize.Height / 2;
            imageRect.Height = iconSize.Height;

            if (RightToLeft == System.Windows.Forms.RightToLeft.Yes)
            {
                imageRect.X = imageRect.X + imageRect.Width - iconSize.Width - iconMarginX;
            }
            else
            {
                imageRect.X += iconMarginX;
            }
            
            imageRect.Width = iconSize.Width;

            // The shadow is the same rectangle moved 1 right and 1 down; moving back leaves it
            // visible only along the swatch's right and bottom edges.
            imageRect.Offset(1, 1);
            e.Graphics.FillRectangle(SystemBrushes.ControlDark, imageRect);
            imageRect.Offset(-1, -1);

            // imageRect is passed by ref, so the conversion may change the rectangle that is then
            // filled; it also reports whether the brush must be disposed.
            var fillBrush = fill.ToGdiBrush(workbook, ref imageRect, out bool disposeRequired);
            var backBrush = fillBrush ?? SystemBrushes.Window;
            e.Graphics.FillRectangle(backBrush, imageRect);

            // Only a brush the conversion marks as owned is disposed; the SystemBrushes fallback
            // is never disposed.
            if (disposeRequired && fillBrush != null)
            {
                fillBrush.Dispose();
            }
        }
    }
}

/*
 * Draws a menu item's check image itself instead of leaving it to the professional renderer, and
 * leaves the image margin unpainted. OnRenderItemCheck moves the image rectangle to at least twice
 * the item's content offset. It lets the base paint the check background there, then draws the
 * image, greyed if the item is disabled.
 */
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace FarPoint.Win.Spread
{
    internal class CheckImageRenderer : ToolStripProfessionalRenderer
    {
        public CheckImageRenderer() 
        {
        }

        /// <summary>
        /// Left empty, so no image margin band is painted behind the items.
        /// </summary>
        protected override void OnRenderImageMargin(ToolStripRenderEventArgs e)
        {
        }

        protected override void OnRenderItemCheck(ToolStripItemImageRenderEventArgs e)
        {
            Rectangle displayRectangle = e.ImageRectangle;
            // Minimum position is twice the content offset; e.g. content left 3 gives x 6, so an
            // image rectangle at X 4 moves to 6 while one at X 10 stays.
            int x = 2 * e.Item.ContentRectangle.Left;
            int y = 2 * e.Item.ContentRectangle.Top;

            // We dont always have enough room to offset the image to fit the size.
            if (x > displayRectangle.X)
            {
                displayRectangle.X = x;
            }
            if (y > displayRectangle.Y)
            {
                displayRectangle.Y = y;
            }


            Image checkImage = e.Image;

            if (displayRectangle == Rectangle.Empty)
            {
                return;
            }

            if (checkImage == null)
            {
                return;
            }

            bool disposeCheckImage = false;


            if (!e.Item.Enabled)
            {
                // The greyed image is a new bitmap owned by this method and disposed at the end;
                // the item's own image is never disposed here.
                checkImage = ToolStripRenderer.CreateDisabledImage(checkImage);
                disposeCheckImage = true;
            }

            // A null image is passed so the base paints only the check background at the adjusted
            // rectangle, and the image is drawn over it afterwards.
            base.OnRenderItemCheck(
                new ToolStripItemImageRenderEventArgs(e.Graphics, e.Item, null, displayRectangle));


            e.Graphics.DrawImage(checkImage, displayRectangle, new Rectangle(Point.Empty, checkImage.Size), GraphicsUnit.Pixel);


            if (disposeCheckImage)
            {
                checkImage.Dispose();
            }
        }
    }
}

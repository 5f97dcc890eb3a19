/*
 * Paints the menu item normally and then draws one conditional-formatting icon over it, sized and
 * offset for the screen DPI and mirrored for right-to-left layout. The icon is chosen by the index
 * held in SuppressCheckMark and fetched from IconSetCache at the scaled pixel size.
 */
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using FarPoint.Win.Spread;

namespace FarPoint.Win.Spread
{
    [ToolboxItem(false)]
    internal class ConditionalIconMenuItem : SpreadMenuItemBase
    {
        /// <summary>
        /// Holds the icon set index that OnPaint draws; it starts as NoIcon.
        /// </summary>
        public FarPoint.Win.Spread.ConditionalFormattingIconSetIndex SuppressCheckMark
        {
            get { return iconSetIndex; }
            set { iconSetIndex = value; }
        }

        const float DpiX = 96F;
        static Size s_iconSize = new Size(16, 16);
        const int IconMarginLeft = 35;
        FarPoint.Win.Spread.ConditionalFormattingIconSetIndex iconSetIndex = FarPoint.Win.Spread.ConditionalFormattingIconSetIndex.NoIcon;

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            // At 144 DPI the scale is 1.5, giving a 24x24 icon and a margin of 52 (35 * 1.5 =
            // 52.5, truncated).
            float scale = e.Graphics.DpiX / DpiX;
            var iconSize = new Size((int)(s_iconSize.Width * scale), (int)(s_iconSize.Height * scale));
            int iconMarginX = (int)(IconMarginLeft * scale);
            Rectangle imageRect = e.ClipRectangle;
            // Y comes from the clip height alone, so the icon is centred when the clip starts at
            // the item's top; e.g. height 22 and icon 16 give Y 3.
            imageRect.Y = imageRect.Height / 2 - iconSize.Height / 2;
            imageRect.Height = iconSize.Height;
            if (RightToLeft == RightToLeft.Yes)
            {
                // In right-to-left layout the icon sits the same margin in from the right edge
                // instead.
                imageRect.X = imageRect.X + imageRect.Width - iconSize.Width - iconMarginX;
            }
            else
            {
                imageRect.X += iconMarginX;
            }
            imageRect.Width = iconSize.Width;
            Icon icon = IconSetCache.GetIconImageAtSize(iconSetIndex.Icon, iconSize.Width);
            e.Graphics.DrawIcon(icon, imageRect);
        }
    }
}

using System;
using System.Drawing;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// The interface renderer of the default skin (<see cref="DefaultSpreadSkin"/>): the flat look of
    /// Office 2016 with a white active tab underlined in green, and the resize box of a tab strip
    /// that shares its row with the horizontal scroll bar (three dots standing one above the other).
    /// </summary>
    [Serializable]
    internal sealed class DefaultInterfaceRenderer : FlatInterfaceRenderer, ITabStripRenderer
    {
        /// <summary>
        /// Initializes a new instance with the colours of the default skin.
        /// </summary>
        public DefaultInterfaceRenderer()
        {
            BackColor = Color.FromArgb(230, 230, 230);
            ForeColor = Color.FromArgb(68, 68, 68);
            BorderColor = Color.FromArgb(171, 171, 171);
            ActiveTabBackColor = Color.White;
            ActiveTabForeColor = Color.FromArgb(33, 115, 70);
            ArrowColorEnabled = Color.FromArgb(119, 119, 119);
            ArrowColorDisabled = Color.FromArgb(198, 198, 198);
            ButtonNormalColor = Color.FromArgb(119, 119, 119);
            ButtonTaptripActiveColor = Color.FromArgb(210, 210, 210);
            GrayAreaColor = Color.FromArgb(230, 230, 230);
            RangeGroupBackgroundColor = Color.FromArgb(230, 230, 230);
            RangeGroupButtonBackColor = Color.White;
            RangeGroupButtonForeColor = Color.FromArgb(102, 102, 102);
            RangeGroupLineColor = Color.FromArgb(102, 102, 102);
            SplitBarBackgroundColor = Color.FromArgb(171, 171, 171);
            SplitBoxBackgroundColor = Color.FromArgb(230, 230, 230);
            SplitBoxBorderColor = Color.FromArgb(171, 171, 171);
            ActiveFontStyle = FontStyle.Bold;
        }

        /// <summary>
        /// Paints the resize box: the tab strip background with three dots centred one above the
        /// other.
        /// </summary>
        public void PaintTabstripResizeBox(Graphics g, int x, int y, int width, int height)
        {
            if (width <= 0 || height <= 0)
                return;
            Fill(g, BackColor, x, y, width, height);
            int dot = Math.Max(1, (int)Math.Round(2 * g.DpiX / 96f));
            int total = 3 * dot + 2 * dot;
            if (total > height)
                return;
            int left = x + (width - dot) / 2;
            int top = y + (height - total) / 2;
            using (SolidBrush brush = new SolidBrush(ButtonNormalColor))
            {
                for (int i = 0; i < 3; i++)
                    g.FillRectangle(brush, left, top + i * 2 * dot, dot, dot);
            }
        }

        /// <summary>Returns the name of the renderer.</summary>
        public override string ToString()
        {
            return "DefaultInterfaceRenderer";
        }
    }
}

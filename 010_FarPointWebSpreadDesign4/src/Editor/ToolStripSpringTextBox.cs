namespace FarPoint.Web.Spread.Design4.Editor
{
    using System.Windows.Forms;
    using System.Drawing;

    /// <summary>
    /// Toolbar text box that widens to fill the space left by the other items.
    /// </summary>
    internal class ToolStripSpringTextBox : ToolStripTextBox
    {
        public override Size GetPreferredSize(Size constrainingSize)
        {
            // No stretching on the overflow menu or on vertical strips; the default size is used
            // there.
            if (IsOnOverflow || Owner.Orientation == Orientation.Vertical)
            {
                return DefaultSize;
            }

            // Retrieve width available on the toolstrip
            int availableWidth = Owner.DisplayRectangle.Width;
            if (Owner.OverflowButton.Visible)
                availableWidth = availableWidth - Owner.OverflowButton.Width - Owner.OverflowButton.Margin.Horizontal;

            int springBoxCount = 0;
            foreach (ToolStripItem item in Owner.Items)
            {
                if (!item.IsOnOverflow)
                {
                    if (item is ToolStripSpringTextBox)
                    {
                        // Only the margins of spring boxes are subtracted, since their widths are
                        // what is being computed.
                        springBoxCount++;

                        // Subtract the width of the text box's margins,
                        // which will not be reclaimed if the text box is sized.
                        availableWidth -= item.Margin.Horizontal;
                    }
                    else
                    {
                        // Subtract the width of non-text box items.
                        availableWidth = availableWidth - item.Width - item.Margin.Horizontal;
                    }
                }
            }

            // Free space is split evenly among spring boxes, e.g. 300 pixels across 2 boxes gives
            // 150 each.
            if (springBoxCount > 1)
                availableWidth /= springBoxCount;

            // Never narrower than the default width, even if that overflows the strip.
            if (availableWidth < DefaultSize.Width)
            {
                availableWidth = DefaultSize.Width;
            }

            // only return actual size change in spring direction
            Size size = base.GetPreferredSize(constrainingSize);
            size.Width = availableWidth;
            return size;
        }
    }
}

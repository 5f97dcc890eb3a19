/*
 * Splits a button's click by where the mouse went down. OnMouseDown records whether the press
 * landed in the rightmost 16 pixels. OnClick then either shows the context menu under the button
 * or raises Click as usual, and OnPaint draws the divider and arrow for that strip.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace BRASATEC.Forms.Controls
{
    /// <summary>
    /// A button with an optional split part on its right: a click there opens the button's
    /// ContextMenuStrip below it instead of raising Click.
    /// </summary>
    public class DropDownButton : Button
    {
        private const int iSplitWidth = 16;
        private bool bShowSplit;
        private bool bSplitPressed;

        public bool ShowSplit
        {
            get { return bShowSplit; }
            set { bShowSplit = value; Invalidate(); }
        }

        protected override void OnMouseDown(MouseEventArgs mevent)
        {
            // On a 75-pixel button the split strip is x 59 to 74; a press elsewhere, or with
            // ShowSplit off, clears the flag.
            bSplitPressed = bShowSplit && mevent.X >= Width - iSplitWidth;
            base.OnMouseDown(mevent);
        }

        protected override void OnClick(EventArgs e)
        {
            // Without a ContextMenuStrip, a split press falls through to a normal Click.
            if (bSplitPressed && ContextMenuStrip != null)
            {
                bSplitPressed = false;
                // The menu opens at the button's bottom-left corner.
                ContextMenuStrip.Show(this, new Point(0, Height));
                return;
            }
            base.OnClick(e);
        }

        protected override void OnPaint(PaintEventArgs pevent)
        {
            base.OnPaint(pevent);
            if (!bShowSplit) return;

            int x = Width - iSplitWidth;
            pevent.Graphics.DrawLine(SystemPens.ControlDark, x, 4, x, Height - 5);
            int cx = x + iSplitWidth / 2, cy = Height / 2;
            pevent.Graphics.FillPolygon(Enabled ? SystemBrushes.ControlText : SystemBrushes.GrayText,
                new[] { new Point(cx - 3, cy - 1), new Point(cx + 4, cy - 1), new Point(cx, cy + 3) });
        }
    }
}

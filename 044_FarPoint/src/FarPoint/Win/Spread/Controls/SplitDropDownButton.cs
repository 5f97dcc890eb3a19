/*
 * Adds a drop-down strip to the right edge of a standard button. A left press inside the rightmost
 * SplitWidth pixels opens the assigned ContextMenuStrip, and every other press goes to the normal
 * button handling. OnPaint draws a small arrow and a dotted divider on top of the normal button
 * face.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Security.Permissions;
using System.Windows.Forms;

namespace FarPoint.Win.Spread.Controls
{
    [ToolboxItem(false)]
    public class SplitDropDownButton : Button
    {
        /// <summary>
        /// Holds the menu shown by a press on the split area; while it is null, the button acts as
        /// a plain button.
        /// </summary>
        ContextMenuStrip _menu;
        /// <summary>
        /// Width in pixels of the clickable menu strip at the right edge; the constructor sets it
        /// to 20.
        /// </summary>
        int _splitWidth;

        [DefaultValue(null), Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public ContextMenuStrip Menu
        {
            get { return _menu; }
            set { _menu = value; }
        }

        [DefaultValue(20), Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public int SplitWidth
        {
            get { return _splitWidth; }
            set { _splitWidth = value; }
        }

        public SplitDropDownButton()
        {            
            SplitWidth = 20;
        }

        /// <summary>
        /// With Width 85 and SplitWidth 20, the hit area is x 65 to 84 over the full height. A hit
        /// opens the menu at (0, Height), just under the button's left edge. base.OnMouseDown is
        /// skipped, so the button does not enter its pressed state.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs mevent)
        {
            Rectangle splitter = new Rectangle(Width - SplitWidth, 0, SplitWidth, Height);
            if (Menu != null && mevent.Button == MouseButtons.Left && splitter.Contains(mevent.Location))
            {
                Menu.Show(this, 0, Height);
            }
            else
            {
                base.OnMouseDown(mevent);
            }
        }

        /// <summary>
        /// For an 85x23 client area, the arrow is the triangle (71,10), (78,10), (74,14). The
        /// divider runs at x = 65 from y 6 to 18. The arrow's position depends only on the width,
        /// not on SplitWidth.
        /// </summary>
        protected override void OnPaint(PaintEventArgs pevent)
        {
            base.OnPaint(pevent);

            int complementWidth = ClientRectangle.Width - 14;
            int complementHeight = ClientRectangle.Height / 2 - 1;

            // A disabled button gets its arrow drawn in the shadow colour, to match its greyed
            // text.
            Brush brush = this.Enabled ? SystemBrushes.ControlText : SystemBrushes.ButtonShadow;
            // Draw the drop-down arrow
            Point[] polygon = 
            {   
                new Point(complementWidth, complementHeight),
                new Point(complementWidth + 7, complementHeight),
                new Point(complementWidth + 3, complementHeight + 4) };

            pevent.Graphics.FillPolygon(brush, polygon);

            // Draw the dotted "menu area" line
            int lineXPos = this.ClientRectangle.Width - SplitWidth;
            int lineStartYPos = complementHeight - 4;
            int lineEndYPos = complementHeight + 8; 

            using (Pen p = new Pen(Brushes.DarkGray) { DashStyle = DashStyle.Dot })
                pevent.Graphics.DrawLine(p, lineXPos, lineStartYPos, lineXPos, lineEndYPos);
        }
    }
}

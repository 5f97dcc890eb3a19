/*
 * Draws a push button with a drop-down arrow and a dotted divider near its right edge. A left
 * press on the rightmost SplitWidth pixels opens the attached Menu instead of pressing the button.
 * OnMouseDown and OnPaint share the Width and SplitWidth values: the divider is drawn where the
 * hit zone starts.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;

namespace FarPoint.Win.Spread.Controls
{
    [ToolboxItem(false)]
    public class SplitDropDownButton : Button
    {
        ContextMenuStrip _menu;
        int _splitWidth;

        [Browsable(true)]
        [DefaultValue(null)]        
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public ContextMenuStrip Menu { get => _menu; set => _menu = value; }

        [Browsable(true)]
        [DefaultValue(20)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public int SplitWidth { get => _splitWidth; set => _splitWidth = value; }

        public SplitDropDownButton()
        {
            SplitWidth = 20;
        }

        /// <summary>
        /// With Width 85 and the default SplitWidth 20, the zone covers x from 65 to 84. A left
        /// press there, with Menu set, shows the menu below the button at (0, Height) and skips the
        /// base handling for that press. Any other press goes to Button.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs mevent)
        {
            Rectangle rcSplitButton = new Rectangle(Width - SplitWidth, 0, SplitWidth, Height);
            if ((Menu != null) && (mevent.Button == MouseButtons.Left) && rcSplitButton.Contains(mevent.Location))
            {
                Menu.Show(this, 0, this.Height);
                return;
            }
            base.OnMouseDown(mevent);
        }
               
        protected override void OnPaint(PaintEventArgs pevent)
        {           
            base.OnPaint(pevent);

            // The arrow's position depends only on the client size, not on SplitWidth. For Height
            // 23, dy is 23/2-1 = 10, giving points (W-14,10), (W-7,10) and (W-11,14).
            int dx = this.ClientRectangle.Width - 14;
            int dy = this.ClientRectangle.Height / 2 - 1;
            Brush brush = Enabled ? SystemBrushes.ControlText : SystemBrushes.ButtonShadow;
            Point[] arrow = { new Point(dx, dy), new Point(dx + 7, dy), new Point(dx + 3, dy + 4) };
            pevent.Graphics.FillPolygon(brush, arrow);

            // The divider runs from dy-4 to dy+8, so it is 6 to 18 for Height 23.
            int verticalLineTop = ClientRectangle.Width - SplitWidth;
            int verticalLineBottom = dy - 4;
            int verticalLineDy = dy + 8;           
            Pen pen = new Pen(Brushes.DarkGray);
            pen.DashStyle = DashStyle.Dot;
            using (pen)
            {
                pevent.Graphics.DrawLine(pen, verticalLineTop, verticalLineBottom, verticalLineTop, verticalLineDy);
            }
        }
    }
}

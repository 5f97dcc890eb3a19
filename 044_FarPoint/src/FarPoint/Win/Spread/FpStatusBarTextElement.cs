/*
 * Status bar element that shows its own Text, uses that text as its tooltip, sizes itself to fit,
 * and is drawn centered in its slot.
 */
using System;
using System.Drawing;

namespace FarPoint.Win.Spread
{
    public class FpStatusBarTextElement : FpBaseStatusBarElement
    {
        public override string GetTextTip(Point pt)
        {
            return Text;
        }

        public override int GetPreferedWidth()
        {
            // Empty text takes no width; otherwise the string is measured on a 1x1 bitmap surface,
            // 4 pixels are added and the result is rounded up.
            if (Text.Length == 0)
            {
                return 0;
            }

            Bitmap bm = new Bitmap(1, 1);
            Graphics g = Graphics.FromImage(bm);
            int w = (int)Math.Ceiling(g.MeasureString(Text, Owner.Font).Width + 4);

            g.Dispose();
            bm.Dispose();

            return w;
        }

        public override void Dopaint(Graphics g, Rectangle r)
        {
            StringFormat stringFormat = new StringFormat();
            stringFormat.LineAlignment = StringAlignment.Center;
            stringFormat.Alignment = StringAlignment.Center;

            SolidBrush brush = null;
            brush = new SolidBrush(Owner.ForeColor);

            int additionSpace = FarPoint.Win.Text.TextHelper.GetDefaultAddingSpace(g, this.Owner.Font);
            // Moves the text down by the font's default added spacing while keeping the height,
            // then draws it centered both ways in the owner's fore color.
            var rect = new Rectangle(r.Left, r.Top + additionSpace, r.Width, r.Height);
            g.DrawString(Text, Owner.Font, brush, rect, stringFormat);

            brush.Dispose();
        }
    }
}

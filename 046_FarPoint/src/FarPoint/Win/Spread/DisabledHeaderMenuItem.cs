/*
 * A menu header row that can never be enabled or selected: Enabled always reads false and ignores
 * writes, and CanSelect is false. Its caption is bold by default. OnPaint draws the whole row
 * without calling the base: a one-pixel line at the top, a filled background below it, then the
 * text inset 5 pixels and centred vertically. Under ModernMenuRenderer the line takes a fixed grey
 * and the fill takes the colour table's image-margin gradient start. Otherwise both use the item's
 * back colour.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace FarPoint.Win.Spread
{
    [ToolboxItem(false)]
    internal class DisabledHeaderMenuItem : SpreadMenuItemBase
    {
        public override bool Enabled
        {
            get { return false; }
            set { }
        }

        protected readonly System.Drawing.Color lineColor = System.Drawing.Color.FromArgb(197, 197, 197);

        public DisabledHeaderMenuItem(string text, bool displayInBold = true)
           : base(text)
        {
            // Goes through base because this class's own Enabled setter discards the value.
            base.Enabled = false;

            if (displayInBold)
            {
                // Keeps the current family and size and changes only the style to bold.
                base.Font = new System.Drawing.Font(base.Font.FontFamily, base.Font.Size, System.Drawing.FontStyle.Bold);
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            System.Drawing.Rectangle rect = e.ClipRectangle;

            System.Drawing.Pen p = new System.Drawing.Pen((base.Parent.Renderer is ModernMenuRenderer) ? lineColor : base.BackColor);
            e.Graphics.DrawLine(p, rect.X, rect.Y, rect.X + rect.Width, rect.Y);
            p.Dispose();

            System.Drawing.Brush b = new System.Drawing.SolidBrush((base.Parent.Renderer is ModernMenuRenderer) ? ((ModernMenuRenderer)base.Parent.Renderer).ColorTable.ImageMarginGradientBegin : base.BackColor);
            // The background fill starts below the one-pixel line.
            rect.Y += 1;
            rect.Height -= 1;
            e.Graphics.FillRectangle(b, rect);

            if (base.RightToLeft == RightToLeft.Yes)
            {
                // Right-to-left shifts the text left rather than right; the width loses 5 pixels
                // either way.
                rect.X -= 5;
            }
            else
            {
                rect.X += 5;
            }

            rect.Width -= 5;

            System.Drawing.SizeF expectedTextSize = e.Graphics.MeasureString(this.Text, this.Font);
            // Centres the measured text in the row; e.g. rect Y 1, height 21 and text height 15
            // give Y 1 + 10 - 7 = 4.
            rect.Y = rect.Y + rect.Height / 2 - (int)expectedTextSize.Height / 2;
            rect.Height = (int)expectedTextSize.Height;
            // Only the location is used, so the string is drawn from that point without clipping
            // to rect.
            e.Graphics.DrawString(base.Text, base.Font, System.Drawing.SystemBrushes.MenuText, rect.Location);

            b.Dispose();
        }

        public override bool CanSelect
        {
            get { return false; }
        }
    }
}

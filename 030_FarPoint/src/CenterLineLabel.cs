/*
 * Label that draws its text vertically centred at the left edge, then a thin horizontal line at
 * half height from the end of the text toward the right.
 */
using System.Windows.Forms;
using System.Drawing;

#nullable disable

#pragma warning disable 0168, 0219, 0414, 0693

class CenterLineLabel : Label {
	protected override void OnPaint(PaintEventArgs e) {
		int width;

		// Measures and draws with the same engine, GDI+ or TextRenderer, so the line starts where
		// the drawn text ends. Example: Height 20 and text height 13 give a text top of 7 >> 1 =
		// 3.
		if (this.UseCompatibleTextRendering) {
			System.Drawing.SizeF size = e.Graphics.MeasureString(this.Text, this.Font);

			using (Brush brush = new SolidBrush(this.ForeColor)) {
				e.Graphics.DrawString(this.Text, this.Font, brush, 0, (this.Height - (int)(size.Height)) >> 1);
			}

			width = (int)size.Width;
		} else {
			System.Drawing.SizeF size = TextRenderer.MeasureText(this.Text, this.Font);

			TextRenderer.DrawText(e.Graphics, this.Text, this.Font, new Point(0, (this.Height - (int)(size.Height)) >> 1), this.ForeColor);

			width = (int)size.Width;
		}

		using (Pen pen = new Pen(Color.FromArgb(213, 223, 229))) {
			int half_height = this.Height >> 1;
			e.Graphics.DrawLine(pen, width, half_height, this.Right, half_height);
		}
	}
}

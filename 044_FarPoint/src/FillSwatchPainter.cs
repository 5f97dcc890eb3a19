/*
 * Paints a workbook Fill as a 50-by-14 swatch over the normal menu item. It uses the same
 * DPI-scaled, right-to-left-aware placement as ConditionalIconPainter. SuppressCheckMark here
 * holds the Fill and hides the base bool of that name.
 */
using System.ComponentModel;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Extensions.Gdi;

[System.ComponentModel.ToolboxItem(false)]
internal class FillSwatchPainter : NavigableMenuItem
{
	private Workbook workbook;

	private const float BaseDpi = 96f;

	private const int SwatchLeftOffset = 35;

	private Fill fill = Fill.Empty;

	public FillSwatchPainter(Workbook workbook)
		: base()
	{
		this.workbook = workbook;
	}

	public Fill SuppressCheckMark
	{
		get
		{
			return fill;
		}
		set
		{
			fill = value;
		}
	}

	private static System.Drawing.Size SwatchSize = new System.Drawing.Size(50, 14);

	protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
	{
		base.OnPaint(e);

		var scale = e.Graphics.DpiX / BaseDpi;
		var scaledImgSrcSize = new System.Drawing.Size((int)(SwatchSize.Width * scale), (int)(SwatchSize.Height * scale));
		int scaledLeft = (int)(SwatchLeftOffset * scale);
		var rect = e.ClipRectangle;
		rect.Y = rect.Height / 2 - scaledImgSrcSize.Height / 2;
		rect.Height = scaledImgSrcSize.Height;
		if (RightToLeft == System.Windows.Forms.RightToLeft.Yes)
		{
			rect.X = rect.X + rect.Width - scaledImgSrcSize.Width - scaledLeft;
		}
		else
		{
			rect.X += scaledLeft;
		}
		rect.Width = scaledImgSrcSize.Width;

		// A ControlDark copy offset one pixel right and down shows as a shadow beneath the swatch.
		rect.Offset(1, 1);

		e.Graphics.FillRectangle(System.Drawing.SystemBrushes.ControlDark, rect);

		rect.Offset(-1, -1);

		// rect is passed by ref, so the fill may change it. A null brush falls back to the Window
		// system brush, which is never disposed; other brushes are disposed only when disposeBrush
		// is set.
		var brush = fill.ToGdiBrush(workbook, ref rect, out var disposeBrush);

		var colorBrush = brush ?? System.Drawing.SystemBrushes.Window;
		e.Graphics.FillRectangle(colorBrush, rect);

		// if need dispose fill brush
		if (disposeBrush && brush != null)
		{
			brush.Dispose();
		}
	}
}

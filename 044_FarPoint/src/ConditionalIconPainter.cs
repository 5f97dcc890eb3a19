/*
 * Draws an icon from a conditional formatting icon set on top of the normal menu item painting,
 * sized for the screen DPI and mirrored for right-to-left. The SuppressCheckMark property here
 * holds the icon set index and hides the base class's bool of the same name. Setting it therefore
 * leaves the check-mark flag that CustomMenuRenderer reads untouched.
 */
using System.ComponentModel;
using FarPoint.Commands;
using FarPoint.Win.Spread;
using FarPoint.Win;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Extensions.Gdi;

[System.ComponentModel.ToolboxItem(false)]
internal class ConditionalIconPainter : NavigableMenuItem
{
	private const float BaseDpi = 96f;

	private const int IconLeftOffset = 35;

	public ConditionalFormattingIconSetIndex SuppressCheckMark
	{
		get
		{
			return iconSetIndex;
		}
		set
		{
			iconSetIndex = value;
		}
	}

	private ConditionalFormattingIconSetIndex iconSetIndex = ConditionalFormattingIconSetIndex.NoIcon;

	private static System.Drawing.Size IconSourceSize = new System.Drawing.Size(16, 16);

	protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
	{
		base.OnPaint(e);

		var scale = e.Graphics.DpiX / BaseDpi;
		var scaledImgSrcSize = new System.Drawing.Size((int)(IconSourceSize.Width * scale), (int)(IconSourceSize.Height * scale));
		int scaledLeft = (int)(IconLeftOffset * scale);
		var rect = e.ClipRectangle;
		// At 144 DPI the 16-pixel icon becomes 24 pixels, and with a clip height of 30 its top is
		// 15 - 12 = 3.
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

		var icon = IconCatalog.GetIconAtSize(iconSetIndex.Icon, scaledImgSrcSize.Width);

		e.Graphics.DrawIcon(icon, rect);
	}
}

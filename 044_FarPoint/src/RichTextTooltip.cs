/*
 * Tooltip window that shows either plain text in an auto-sized label or rich text drawn directly.
 * Setting Text switches to the label and drops the rich text. ShowAt switches to rich text, whose
 * layout GetPreferredSize builds lazily, stores in _layout, and OnPaint draws. Because the window
 * auto-sizes, GetPreferredSize sets its size in rich-text mode.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using GrapeCity.Drawing;
using GrapeCity.Native;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.UI;
using GrapeCity.Spreadsheet.Win;
using Font = GrapeCity.Spreadsheet.Font;
using TextFormatFlags = GrapeCity.Native.TextFormatFlags;

internal class RichTextTooltip : FloatingWindowBase
{
	private const int LabelMargin = 1;

	private RichText _richText;

	private RichTextLayout _layout;

	private Workbook _workbook;

	private Label _label;

	public override string Text
	{
		set
		{
			_richText = null;
			_layout = null;
			_label.Text = value;
		}
	}

	public RichTextTooltip(Control owner, bool isRoot = true)
		: base(owner, isRoot)
	{
	}

	/// <summary>
	/// The null check covers padding changes before InitializeContent has created the label.
	/// </summary>
	protected override void OnPaddingChanged(EventArgs e)
	{
		base.OnPaddingChanged(e);
		if (_label != null)
		{
			_label.Margin = Padding;
		}
	}

	protected override void OnPaint(PaintEventArgs e)
	{
		base.OnPaint(e);
		if (_layout != null)
		{
			SpreadWindowGraphics spreadWindowGraphics = new SpreadWindowGraphics(e.Graphics);
			spreadWindowGraphics.DrawText(_workbook, _layout);
			spreadWindowGraphics.Dispose();
		}
	}

	private protected override void InitializeContent()
	{
		base.InitializeContent();
		Label label = new Label();
		label.AutoSize = true;
		label.Margin = new Padding(1);
		label.BackColor = (BackColor = System.Drawing.Color.White);
		_label = label;
		Controls.Add(label);
		AutoSize = true;
		AutoSizeMode = AutoSizeMode.GrowAndShrink;
		FormBorderStyle = FormBorderStyle.FixedToolWindow;
	}

	/// <summary>
	/// Adds padding and the window's non-client size to the text size: padding 1 all round, text of
	/// 100×20 and a frame taking 6×22 give 108×44.
	/// </summary>
	public override Size GetPreferredSize(Size proposedSize)
	{
		RichText richText = _richText;
		if (richText != null)
		{
			RichTextLayout richTextLayout = _layout;
			Padding padding = Padding;
			if (richTextLayout == null)
			{
				using (Graphics graphics = CreateGraphics())
				{
					WindowsGraphics.TextPaintingData textData = WindowsGraphics.TextPaintingData.Empty;
					// Uses the owner's font, or the default font when there is no owner.
					textData.Font = ((Owner != null) ? Owner.Font : DefaultFont).ToSCFont(GrapeCity.Spreadsheet.Color.Empty);
					Rect layoutArea = new Rect(padding.Left, padding.Top, int.MaxValue, int.MaxValue);
					SpreadWindowGraphics spreadWindowGraphics = new SpreadWindowGraphics(graphics);
					_layout = richTextLayout = spreadWindowGraphics.LayoutRichText(_workbook, richText, layoutArea, ref textData, 0, wrap: true);
					spreadWindowGraphics.Dispose();
				}
			}
			SizeInt size = richTextLayout.Size;
			Size size2 = Size;
			Size clientSize = ClientSize;
			return new Size(padding.Horizontal + size.Width + (size2.Width - clientSize.Width), padding.Vertical + size.Height + (size2.Height - clientSize.Height));
		}
		return base.GetPreferredSize(proposedSize);
	}

	public void ShowAt(Workbook workbook, RichText richText, Point location)
	{
		_workbook = workbook;
		_label.Text = string.Empty;
		// The layout is rebuilt and the window resized only for different rich text; equal text
		// keeps the cached layout.
		if (_richText == null || !richText.Equals(_richText))
		{
			_richText = richText;
			_layout = null;
			PerformLayout(this, "Size");
			Invalidate();
		}
		Point screenPoint = OwnerControl.PointToScreen(location);
		Rectangle bounds = Screen.FromControl(OwnerControl).Bounds;
		// If the tooltip would pass the screen bottom, it goes above the mouse pointer with a
		// 2-pixel gap.
		if (bounds.Bottom < screenPoint.Y + base.Height)
		{
			screenPoint.Y = Control.MousePosition.Y - base.Height - 2;
		}
		// On right overflow with width 300 the step is 100. At x 1700 on a 1920-wide screen the
		// tooltip moves left by 200 to 1500; at x 1850 its right edge snaps to 1920, giving x
		// 1620.
		if (bounds.Right < screenPoint.X + base.Width)
		{
			int num = base.Width / 3;
			screenPoint.X = ((screenPoint.X + num > bounds.Right) ? (bounds.Right - base.Width) : (screenPoint.X - 2 * num));
		}
		SetPosition(screenPoint);
		ShowFloating(null);
	}
}

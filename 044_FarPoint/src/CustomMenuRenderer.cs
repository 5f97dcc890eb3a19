/*
 * Customises menu painting on top of BaseMenuRenderer: a rounded check box with a drawn tick,
 * greyed images for disabled items, arrows pinned near the right edge, and flat backgrounds for
 * combo boxes and labels. Right-to-left strips that host a control get their text, image or
 * background rectangles shifted 20 pixels or narrowed. On FilterDropDown strips, the image margin
 * and a bottom resize grip depend on the ScalableContextMenu flags CustomSizingEnabled and
 * UseFixedWidth. The three grip colour fields are used only for that grip.
 */
using System;
using FarPoint.Commands;
using FarPoint.Win.Spread;
using FarPoint.Win;

internal class CustomMenuRenderer : BaseMenuRenderer
{
	/// <summary>
	/// The grip band's vertical gradient starts with this colour. Without visual styles it also
	/// backs the right-to-left size grip bitmap.
	/// </summary>
	private System.Drawing.Color gripGradientBegin = System.Drawing.Color.White;

	private System.Drawing.Color gripGradientEnd = System.Drawing.Color.FromArgb(225, 234, 240);

	private System.Drawing.Color gripLineColor = System.Drawing.Color.FromArgb(221, 231, 238);

	protected override void OnRenderItemCheck(System.Windows.Forms.ToolStripItemImageRenderEventArgs e)
	{
		// Up to scale 1.25 (120 DPI) the 17-pixel box stays at the image rectangle's corner; only
		// larger scales resize and nudge it.
		float scale = e.Graphics.DpiX / 96f;
		if (scale <= 1.25f) scale = 1.0f;

		int scaledImageCheckSize = (int)(17f * scale);
		System.Drawing.Rectangle checkRect = new System.Drawing.Rectangle(e.ImageRectangle.X, e.ImageRectangle.Top, scaledImageCheckSize, scaledImageCheckSize);
		if (scale > 1.0f)
		{
			// At scale 1.5 with the image rectangle at 10,4, the 25-pixel box starts at 6,3, since
			// each side is clamped to 2.5 and 3.5 before truncation. The inflate below then makes
			// it 23 pixels at 7,4.
			checkRect = new System.Drawing.Rectangle((int)Math.Max(e.ImageRectangle.Left - (2.5f * scale), 2.5f), (int)Math.Max(3.5f, e.ImageRectangle.Top - (scale * 3.5f)), scaledImageCheckSize, scaledImageCheckSize);
			checkRect.Inflate(-1, -1);
		}

		System.Drawing.Graphics graphics = e.Graphics;

		using (System.Drawing.Pen border = new System.Drawing.Pen(this._x))
		{
			// The state is saved so that anti-aliasing does not carry over to later painting on
			// this Graphics.
			System.Drawing.Drawing2D.GraphicsState graphicsState = e.Graphics.Save();
			e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
			using (System.Drawing.Drawing2D.GraphicsPath path = DrawingHelpers.CreateRoundedRectanglePath(checkRect, 2f, 2f, 2f, 2f))
			{
				using (System.Drawing.SolidBrush brush = new System.Drawing.SolidBrush(this.ColorTable.CheckBackground))
				{
					e.Graphics.FillPath(brush, path);
				}
				e.Graphics.DrawPath(border, path);
			}

			// The tick is skipped only for a NavigableMenuItem whose SuppressCheckMark flag is
			// set, which leaves just the box. Any other item type gets the tick.
			var isMenuItemChecked = (e.Item is NavigableMenuItem) && ((NavigableMenuItem)e.Item).SuppressCheckMark;
			if (!isMenuItemChecked)
			{
				using (System.Drawing.Pen pen = new System.Drawing.Pen(System.Drawing.Color.FromArgb(50, 51, 118), BaseMenuRenderer._l * scale))
				{
					// size of checkmark via hardcoded offsets of image rect
					e.Graphics.DrawLine(pen, checkRect.X + (6 * scale), checkRect.Y + (9 * scale), checkRect.X + (8 * scale), checkRect.Y + (14 * scale));
					// The tick is two strokes: from 6,9 down to 8,14, then up to 12.5,4, all in
					// 17-pixel units times scale. This width change applies only to the second
					// stroke.
					pen.Width = 1.75f * scale;
					e.Graphics.DrawLine(pen, checkRect.X + (8 * scale), checkRect.Y + (14 * scale), checkRect.X + (12.5f * scale), checkRect.Y + (4 * scale));
				}
			}
			e.Graphics.Restore(graphicsState);
		}
	}

	/// <summary>
	/// Attributes are created only for disabled items and disposed right after painting. Enabled
	/// items pass null.
	/// </summary>
	protected override void OnRenderItemImage(System.Windows.Forms.ToolStripItemImageRenderEventArgs e)
	{
		// return unless something to paint
		if (e.Image == null) return;

		// if disabled, use disabled image attributes
		// otherwise, null out attributes
		System.Drawing.Imaging.ImageAttributes disableIAttribs = e.Item.Enabled ?
			null : ContextMenuSkinRenderer.m_a();

		// paint
		BaseMenuRenderer.m_a(e, disableIAttribs, e.ImageRectangle);

		// if not null, cleanup
		disableIAttribs?.Dispose();
	}

	protected override void OnRenderArrow(System.Windows.Forms.ToolStripArrowRenderEventArgs e)
	{
		var r = e.Item.Owner.ClientRectangle;
		// Here * binds before >>, so the arrow sits one and a half widths in from the owner's
		// right edge. A client right of 200 and a width of 8 give X = 200 - 12 = 188.
		e.ArrowRectangle = new System.Drawing.Rectangle(r.Right - (e.ArrowRectangle.Width * 3 >> 1), e.ArrowRectangle.Y, e.ArrowRectangle.Width, e.ArrowRectangle.Height);
		if (e.ArrowRectangle.Width > 0)
		{
			if (e.ArrowRectangle.Height > 0)
			{
				r = e.ArrowRectangle;
				// In a right-to-left FilterDropDown the arrow is pinned at X 4. New arguments are
				// built only when that changes the position.
				if (e.Item.Owner.RightToLeft == System.Windows.Forms.RightToLeft.Yes && e.Item.Owner is FilterDropDown)
				{
					r.X = 4;
				}
				if (r.X != e.ArrowRectangle.X)
				{
					System.Windows.Forms.ToolStripArrowRenderEventArgs toolStripArrowRenderEventArgs = new System.Windows.Forms.ToolStripArrowRenderEventArgs(e.Graphics, e.Item, r, e.ArrowColor, e.Direction);
					base.OnRenderArrow(toolStripArrowRenderEventArgs);
				}
				else
				{
					base.OnRenderArrow(e);
				}
			}
		}
	}

	/// <summary>
	/// Because e is passed by ref, replacing it hands the narrower rectangle back. Only
	/// right-to-left strips holding a ToolStripControlHost lose 20 pixels.
	/// </summary>
	protected override void AdjustTextRender(ref System.Windows.Forms.ToolStripItemTextRenderEventArgs e)
	{
		if (e.ToolStrip.RightToLeft == System.Windows.Forms.RightToLeft.Yes)
		{
			bool flag = false;
			foreach (System.Windows.Forms.ToolStripItem toolStripItem in e.ToolStrip.Items)
			{
				if (toolStripItem is System.Windows.Forms.ToolStripControlHost)
				{
					flag = true;
					break;
				}
			}
			if (flag)
			{
				System.Drawing.Rectangle textRectangle = e.TextRectangle;
				textRectangle.Width -= 20;
				e = new System.Windows.Forms.ToolStripItemTextRenderEventArgs(e.Graphics, e.Item, e.Text, textRectangle, e.TextColor, e.TextFont, e.TextFormat);
			}
		}
	}

	/// <summary>
	/// Uses the same test as AdjustTextRender: the image moves 20 pixels left in right-to-left
	/// strips that host a control.
	/// </summary>
	protected override System.Drawing.Rectangle AdjustImageRectangle(System.Windows.Forms.ToolStripItemImageRenderEventArgs e)
	{
		System.Drawing.Rectangle imageRectangle = e.ImageRectangle;
		if (e.ToolStrip.RightToLeft == System.Windows.Forms.RightToLeft.Yes)
		{
			bool flag = false;
			foreach (System.Windows.Forms.ToolStripItem toolStripItem in e.ToolStrip.Items)
			{
				if (toolStripItem is System.Windows.Forms.ToolStripControlHost)
				{
					flag = true;
					break;
				}
			}
			if (flag)
			{
				imageRectangle.X -= 20;
			}
		}
		return imageRectangle;
	}

	protected override System.Drawing.Rectangle AdjustBackgroundRectangle(System.Drawing.Rectangle bounds, System.Windows.Forms.ToolStripRenderEventArgs e)
	{
		if (e.ToolStrip.RightToLeft == System.Windows.Forms.RightToLeft.Yes)
		{
			bool flag = false;
			// Unlike the text and image adjustments, only FilterDropDown strips qualify here.
			if (e.ToolStrip is FilterDropDown)
			{
				FilterDropDown dropDown = (FilterDropDown)e.ToolStrip;
				foreach (System.Windows.Forms.ToolStripItem toolStripItem in e.ToolStrip.Items)
				{
					if (toolStripItem is System.Windows.Forms.ToolStripControlHost)
					{
						flag = true;
						break;
					}
				}
			}
			if (flag)
			{
				bounds.X -= 20;
			}
		}
		return bounds;
	}

	protected override void OnRenderItemBackground(System.Windows.Forms.ToolStripItemRenderEventArgs e)
	{
		if (e.Item is System.Windows.Forms.ToolStripComboBox || e.Item is System.Windows.Forms.ToolStripLabel)
		{
			// Otherwise the difference in height causes visible repainting artefacts (leftovers)
			using (System.Drawing.SolidBrush brush = new System.Drawing.SolidBrush(this.ColorTable.ToolStripDropDownBackground))
			{
				e.Graphics.FillRectangle(brush, e.Item.ContentRectangle);
			}
		}
		else
		{
			base.OnRenderItemBackground(e);
		}
	}

	protected override void OnRenderImageMargin(System.Windows.Forms.ToolStripRenderEventArgs e)
	{
		// A FilterDropDown with CustomSizingEnabled off gets no image margin. Other strips keep
		// the base margin.
		var menuBuilder = e.ToolStrip as FilterDropDown;
		if (menuBuilder != null)
			if (!((ScalableContextMenu)menuBuilder).CustomSizingEnabled) return;
		base.OnRenderImageMargin(e);
	}

	protected override void OnRenderToolStripBorder(System.Windows.Forms.ToolStripRenderEventArgs e)
	{
		base.OnRenderToolStripBorder(e);

		var menuBuilder = e.ToolStrip as FilterDropDown;
		bool allowResize = false;
		if (menuBuilder != null)
		{
			allowResize = ((ScalableContextMenu)menuBuilder).UseFixedWidth;
		}
		if (allowResize)
		{
			System.Drawing.RectangleF rectangleF = e.AffectedBounds;
			int gripSize = ((ScalableContextMenu)menuBuilder).ExtraHeight;
			var graphics = e.Graphics;

			rectangleF.Inflate(-1f, -1f);
			// The band fills the bottom ExtraHeight pixels inside a 1-pixel inset. Bounds
			// 0,0,200,300 with ExtraHeight 16 give a band at 1,283 sized 198 by 15.
			var rectangle = new System.Drawing.Rectangle((int)rectangleF.X, (int)rectangleF.Bottom - gripSize, (int)rectangleF.Width, gripSize - 1);
			rectangleF = rectangle;
			rectangleF.Height -= 0.0001f;
			using (System.Drawing.Brush brush = new System.Drawing.Drawing2D.LinearGradientBrush(rectangleF, gripGradientBegin, gripGradientEnd, System.Drawing.Drawing2D.LinearGradientMode.Vertical))
			{
				graphics.FillRectangle(brush, rectangle);
			}
			using (System.Drawing.Pen pen = new System.Drawing.Pen(gripLineColor))
			{
				graphics.DrawLine(pen, rectangle.X, rectangle.Y - 1, rectangle.Right - 1, rectangle.Y - 1);
			}

			bool RTL = e.ToolStrip.RightToLeft == System.Windows.Forms.RightToLeft.Yes;

			System.Drawing.Drawing2D.GraphicsState state = null;
			System.Drawing.Bitmap image = null;
			if (RTL)
				state = graphics.Save();

			if (System.Windows.Forms.Application.RenderWithVisualStyles)
			{
				var visualState = new System.Windows.Forms.VisualStyles.VisualStyleRenderer(System.Windows.Forms.VisualStyles.VisualStyleElement.Status.Gripper.Normal);
				var partSize = visualState.GetPartSize(graphics, System.Windows.Forms.VisualStyles.ThemeSizeType.True);
				// The gripper is aligned to the band's bottom. Left to right it sits at the band's
				// right edge; right to left it sits at X 0.
				rectangle.Y += rectangle.Height - partSize.Height + 1;
				if (e.ToolStrip.RightToLeft == System.Windows.Forms.RightToLeft.Yes)
				{
					rectangle.X = 0;
				}
				else
				{
					rectangle.X = rectangle.X + rectangle.Width - partSize.Width;
				}
				rectangle.Width = partSize.Width;
				rectangle.Height = partSize.Height;
				if (RTL)
				{
					image = new System.Drawing.Bitmap(partSize.Width, partSize.Height);
					using (var imageGraphics = System.Drawing.Graphics.FromImage(image))
					{
						visualState.DrawBackground(imageGraphics, new System.Drawing.Rectangle(System.Drawing.Point.Empty, partSize));
					}
				}
				else
				{
					visualState.DrawBackground(graphics, rectangle);
				}
			}
			else
			{
				if (RTL)
				{
					// Without visual styles, the right-to-left grip is an 11-by-11 bitmap left at
					// the band's top-left. Left to right, it is drawn straight onto the band, one
					// pixel lower and one pixel left.
					rectangle.Size = new System.Drawing.Size(11, 11);
					image = new System.Drawing.Bitmap(rectangle.Width, rectangle.Height);
					using (var imageGraphics = System.Drawing.Graphics.FromImage(image))
					{
						System.Windows.Forms.ControlPaint.DrawSizeGrip(imageGraphics, gripGradientBegin, 0, 0, rectangle.Width, rectangle.Height);
					}
				}
				else
				{
					rectangle.Y += 1;
					rectangle.X--;
					System.Windows.Forms.ControlPaint.DrawSizeGrip(graphics, System.Drawing.Color.Transparent, rectangle);
				}
			}

			if (RTL)
			{
				// Rotating 90 degrees clockwise turns a grip aimed at the lower-right corner into
				// one aimed at the lower-left. The bitmap is disposed once drawn.
				image.RotateFlip(System.Drawing.RotateFlipType.Rotate90FlipNone);
				graphics.DrawImageUnscaled(image, rectangle.X, rectangle.Y);
				image.Dispose();
				graphics.Restore(state);
			}
		}
	}

	protected override void OnRenderItemText(System.Windows.Forms.ToolStripItemTextRenderEventArgs e)
	{
		// The text keeps its position and width but spans the item's full height. Clearing
		// HidePrefix lets ampersand mnemonics show as underlined letters.
		e.TextRectangle = new System.Drawing.Rectangle(e.TextRectangle.Location, new System.Drawing.Size(e.TextRectangle.Width, e.Item.Height));
		e.TextFormat = e.TextFormat & ~System.Windows.Forms.TextFormatFlags.HidePrefix;
		base.OnRenderItemText(e);
	}
}

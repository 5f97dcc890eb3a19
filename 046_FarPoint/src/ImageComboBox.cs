/*
 * Owner-drawn combo box that draws each string item with the image mapped to that string in
 * ImageMap, or as plain text while the map is empty. ImageSize sets the drawn image size and
 * raises item height to fit. Scaling multiplies item height by the vertical factor. Selected items
 * get highlight colours behind the text only.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

class ImageComboBox : ComboBox
{
	private Dictionary<object, Image> _images;
	private Size _imageSize = new Size(16, 16);
	private const int _imagePadding = 4;

	public ImageComboBox()
	{
		DrawMode = DrawMode.OwnerDrawVariable;
		MaxDropDownItems = 100;
	}

	public Dictionary<object, Image> ImageMap
	{
		get
		{
			if (_images == null)
				_images = new Dictionary<object, Image>();
			return _images;
		}
	}

	public Size ImageSize
	{
		get
		{
			return _imageSize;
		}
		set
		{
			_imageSize = value;
			// Only grows the height: a 24-pixel image needs 26, while a smaller image leaves a
			// taller current height unchanged.
			ItemHeight = Math.Max(value.Height + 2, ItemHeight);
		}
	}

	protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
	{
		base.ScaleControl(factor, specified);
		// Item height is scaled by hand; 18 at a factor of 1.5 becomes 27, truncated to an int.
		ItemHeight = (int)(ItemHeight * factor.Height);
	}
	protected override void OnDrawItem(DrawItemEventArgs e)
	{
		base.OnDrawItem(e);

		if (Items.Count < 1 || e.Index == -1) { return; }

		Color backColor = SystemColors.Window;
		Color foreColor = SystemColors.WindowText;
		if ((e.State & DrawItemState.Selected) == DrawItemState.Selected)
		{
			backColor = SystemColors.Highlight;
			foreColor = SystemColors.HighlightText;
		}

		StringFormat textFormat = new StringFormat();
		textFormat.Alignment = StringAlignment.Near;
		textFormat.LineAlignment = StringAlignment.Center;
		textFormat.FormatFlags = StringFormatFlags.NoWrap | StringFormatFlags.NoClip;
		string text = this.Items[e.Index] as string;

		if (ImageMap.Count > 0)
		{
			// With 16-pixel images and padding 4, an item at X 0 and 200 wide gets its background
			// from X 20 and 180 wide, so the image column is never highlighted.
			Rectangle boundsBack = new Rectangle(new Point(e.Bounds.X + ImageSize.Width + _imagePadding, e.Bounds.Y)
				, new Size(e.Bounds.Width - (ImageSize.Width + _imagePadding), e.Bounds.Height));
			Rectangle boundsText = new Rectangle(new Point(e.Bounds.X + 1, e.Bounds.Y + 1)
				, new Size(e.Bounds.Width - 2, e.Bounds.Height - 2));

			int imageBoundsX = boundsText.X;
			int imageBoundsY = e.Bounds.Y + (e.Bounds.Height - ImageSize.Height) / 2;
			Rectangle boundsImage = new Rectangle(new Point(imageBoundsX, imageBoundsY), ImageSize);
			Rectangle boundsString = new Rectangle(new Point(boundsImage.X + ImageSize.Width + _imagePadding, boundsImage.Y)
				, new Size(boundsText.Width - boundsImage.Width - _imagePadding, boundsImage.Height));
			using (SolidBrush backBrush = new SolidBrush(backColor))
				e.Graphics.FillRectangle(backBrush, boundsBack);
			e.Graphics.FillRectangle(SystemBrushes.Window, boundsImage);
			// While the map is non-empty, every item's text must be a key in it, or the dictionary
			// indexer throws.
			e.Graphics.DrawImage(ImageMap[text], boundsImage);
			using (SolidBrush foreBrush = new SolidBrush(foreColor))
				e.Graphics.DrawString(text, this.Font, foreBrush, boundsString, textFormat);
			// Shifts the focus rectangle right past the image column; ResetTransform keeps later
			// drawing on this Graphics unshifted.
			e.Graphics.TranslateTransform(ImageSize.Width + _imagePadding, 0);
			e.DrawFocusRectangle();
			e.Graphics.ResetTransform();
		}
		else
		{
			e.DrawBackground();
			using (SolidBrush foreBrush = new SolidBrush(foreColor))
				e.Graphics.DrawString(text, this.Font, foreBrush, e.Bounds, textFormat);
			e.DrawFocusRectangle();
		}
	}
}

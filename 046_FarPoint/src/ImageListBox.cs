/*
 * Owner-drawn, double-buffered list box that draws each string item with the image mapped to it in
 * ImageMap, or as plain text while the map is empty. Unlike ImageComboBox, its item height is set
 * exactly to image height plus 2. The image also sits at the row's top-left inset rather than
 * centred.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

class ImageListBox : ListBox
{
	private Dictionary<object, Image> _images;
	private Size _imageSize = new Size(16, 16);
	private const int _imagePadding = 4;

	public ImageListBox()
	{
		DrawMode = DrawMode.OwnerDrawVariable;
		ItemHeight = 18;
		DoubleBuffered = true;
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
			// Item height follows the image exactly, shrinking as well as growing: 16-pixel images
			// give 18-pixel rows.
			ItemHeight = value.Height + 2;
		}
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
			// The highlight starts past the image column (image width plus 4 padding), so the
			// image cell stays window-coloured when selected.
			Rectangle boundsBack = new Rectangle(new Point(e.Bounds.X + ImageSize.Width + _imagePadding, e.Bounds.Y)
				, new Size(e.Bounds.Width - (ImageSize.Width + _imagePadding), e.Bounds.Height));
			Rectangle boundsText = new Rectangle(new Point(e.Bounds.X + 1, e.Bounds.Y + 1)
				, new Size(e.Bounds.Width - 2, e.Bounds.Height - 2));

			Rectangle boundsImage = new Rectangle(boundsText.Location, ImageSize);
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
			// Shifts the focus rectangle right by the image column; ResetTransform keeps later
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

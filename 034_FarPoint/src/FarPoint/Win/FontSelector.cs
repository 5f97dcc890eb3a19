/*
 * Lists every installed font family by name in an owner-drawn, variable-height drop-down list.
 * FillList loads the names, OnMeasureItem sizes each entry and records the widest one in
 * maxItemWidth, OnDrawItem paints it, and OnDropDown widens the list from that recorded width.
 * When RenderListWithFont is on, the item font is built from the entry's own family; otherwise the
 * default control font's family is used. A sample string, if given, is drawn in that item font
 * after the family name, which is drawn in a fallback font.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

namespace FarPoint.Win 
{
	[
	ToolboxItem(false),
	DesignTimeVisible(false)
	]
	public class FontSelector : ComboBox
	{
		private string sampleText = "";
		private Font itemFont;
		private bool showSample;
		/// <summary>
		/// Largest measured entry width so far; it only ever grows and is not reset by RefreshList.
		/// </summary>
		private int maxItemWidth;
		private System.Drawing.Image fontImage;
		private bool renderAsFont;
		private bool hideImage;

		public FontSelector() : this(false) {}

		public FontSelector(bool renderAsFont) : this(renderAsFont, null) {}

		public FontSelector(bool renderAsFont, string sampleString) 
		{
			this.MaxDropDownItems = 20;
			this.IntegralHeight = false;
			this.Sorted = false;
			this.DropDownStyle = ComboBoxStyle.DropDownList;
			this.DrawMode = DrawMode.OwnerDrawVariable;
			this.renderAsFont = renderAsFont;
			// A null sample string turns sample mode off, but any non-null string, even an empty
			// one, turns it on.
			if (sampleString != null) 
			{
				this.sampleText = sampleString;
				this.showSample = true;
			}
			this.fontImage = new Bitmap(this.GetType(), "opentype.bmp");
			this.FillList();
		}

		public virtual bool HideImage
		{
			get
			{
				return this.hideImage;
			}
			set
			{
				// The old bitmap is disposed before either clearing it or loading a fresh copy, so
				// toggling never leaves two copies alive.
				this.hideImage = value;
				if (this.fontImage != null)
					this.fontImage.Dispose();
				
				if (this.hideImage == true)
				{
					this.fontImage = null;
					this.Invalidate();
				}
				else
				{
					this.fontImage = new Bitmap(this.GetType(), "opentype.bmp");
					this.Invalidate();
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether to render each item text with its own font.
		/// </summary>
		public virtual bool RenderListWithFont
		{
			get
			{
				return this.renderAsFont;
			}
			set
			{
				this.renderAsFont = value;
				this.Invalidate();
			}
		}

		public virtual void RefreshList()
		{
			this.Items.Clear();
			this.FillList();
		}

		private void FillList()
		{
			FontFamily[] fonts = FontFamily.Families;
			foreach (FontFamily objFF in fonts)
			{
				this.Items.Add(objFF.Name);
			}
			// Selecting the first entry keeps the DropDownList style from showing a blank box when
			// fonts exist; with no families, nothing is selected.
			if (this.Items.Count > 0)
				this.SelectedIndex = 0;
		}

		protected override void OnMeasureItem(MeasureItemEventArgs e) 
		{
			if (e.Index > -1) 
			{
				int itemWidth = 0;
				string fName = this.Items[e.Index].ToString();
				Graphics g = this.CreateGraphics();
				string currentFontName = Control.DefaultFont.Name.ToString();
				if (this.renderAsFont) 
					currentFontName = fName;
				
				FontFamily fFamily = new FontFamily(currentFontName);
				Font fAlt = new Font("Arial", 10);
				Font fFont;

				try 
				{
					// Picks the first style the family supports, in the order Regular, Italic,
					// Bold, Bold plus Italic, and falls back to Regular if none of these report as
					// available.
					fFont = new Font(currentFontName, 10, ((fFamily.IsStyleAvailable(FontStyle.Regular)) ? FontStyle.Regular : ((fFamily.IsStyleAvailable(FontStyle.Italic)) ? FontStyle.Italic : ((fFamily.IsStyleAvailable(FontStyle.Bold)) ? FontStyle.Bold : ((fFamily.IsStyleAvailable(FontStyle.Bold | FontStyle.Italic)) ? FontStyle.Bold | FontStyle.Italic : FontStyle.Regular)))));
				}
				catch 
				{
					// If the font cannot be built, the entry is measured with the Arial fallback
					// instead.
					fFont = fAlt;
				}

				e.ItemHeight = (int)g.MeasureString(fName, fFont).Height;
				itemWidth = (int)g.MeasureString(fName, fFont).Width;

				// In sample mode the height is the taller of the sample in the item font and the
				// name in Arial, and the width is their sum; for example, a 20-pixel sample and a
				// 14-pixel name give an item 20 pixels high.
				if (this.showSample) 
				{
					int maxh = (int)g.MeasureString(this.sampleText, fFont).Height;
					int minh = (int)g.MeasureString(this.Items[e.Index].ToString(), fAlt).Height;
					int w1 = (int)g.MeasureString(this.sampleText, fFont).Width;
					int w2 = (int)g.MeasureString(this.Items[e.Index].ToString(), fAlt).Width;
					if (maxh > minh) 
					{
						minh = maxh;
					}
					e.ItemHeight = minh;
					itemWidth = w1 + w2;
				}
                
				// The fallback font is disposed just below, so it is skipped here to avoid
				// disposing it twice.
				if (fFont != fAlt)
					fFont.Dispose();
				fAlt.Dispose();
				fFamily.Dispose();
				g.Dispose();

				// Room is reserved for the image twice over, matching OnDrawItem, which starts
				// text at two image widths; a 16-pixel-wide image would add 32 pixels.
				if (this.fontImage != null)
					itemWidth += this.fontImage.Width * 2;

				if (itemWidth > this.maxItemWidth) 
				{
					this.maxItemWidth = itemWidth;
				}
			}
			base.OnMeasureItem(e);
		}

		protected override void OnDrawItem(DrawItemEventArgs e) 
		{
			if (e.Index > -1) 
			{
				string arialabe = this.Items[e.Index].ToString();
				string arialabeList = this.Items[e.Index].ToString();
				string currentFontName = Control.DefaultFont.Name.ToString();
				int imgwidth = (this.fontImage == null) ? 0 : this.fontImage.Width;

				if (this.renderAsFont == true)
				{
					currentFontName = arialabeList;
				}
				FontFamily fFamily = new FontFamily(currentFontName);
				// Unlike OnMeasureItem, the fallback here is the shared default control font,
				// which is why it is never disposed below.
				Font fAlt = Control.DefaultFont;
				try 
				{
					this.itemFont = new Font(currentFontName, 10, ((fFamily.IsStyleAvailable(FontStyle.Regular)) ? FontStyle.Regular : ((fFamily.IsStyleAvailable(FontStyle.Italic)) ? FontStyle.Italic : ((fFamily.IsStyleAvailable(FontStyle.Bold)) ? FontStyle.Bold : ((fFamily.IsStyleAvailable(FontStyle.Bold | FontStyle.Italic)) ? FontStyle.Bold | FontStyle.Italic : FontStyle.Regular)))));
				}
				catch 
				{
					this.itemFont = fAlt;
				}
				fFamily.Dispose();
				// Centres the text vertically; bounds at Y 40 with height 20 and a 14-pixel font
				// give a start of 43.
				int arialabeStart = e.Bounds.Y + (e.Bounds.Height - this.itemFont.Height) / 2;
				if (this.showSample) 
				{
					Graphics g = this.CreateGraphics();
					// size of the arial label
					int arialabeMeasureStart = (int)g.MeasureString(arialabe, fAlt).Width;
					g.Dispose();
					// Without focus the row uses window colours; with focus it uses highlight
					// colours. The fill starts one image width in, so the image area is left
					// unpainted.
					if ((e.State & DrawItemState.Focus) == 0) 
					{
						e.Graphics.FillRectangle(new SolidBrush(SystemColors.Window), e.Bounds.X + imgwidth, e.Bounds.Y, e.Bounds.Width, e.Bounds.Height);
						e.Graphics.DrawString(arialabeList, fAlt, new SolidBrush(SystemColors.WindowText), e.Bounds.X + imgwidth * 2, arialabeStart);
						e.Graphics.DrawString(this.sampleText, this.itemFont, new SolidBrush(SystemColors.WindowText), e.Bounds.X + arialabeMeasureStart + imgwidth * 2, arialabeStart);
					}
					else 
					{
						e.Graphics.FillRectangle(new SolidBrush(SystemColors.Highlight), e.Bounds.X + imgwidth, e.Bounds.Y, e.Bounds.Width, e.Bounds.Height);
						e.Graphics.DrawString(arialabeList, fAlt, new SolidBrush(SystemColors.HighlightText), e.Bounds.X + imgwidth * 2, e.Bounds.Y);
						e.Graphics.DrawString(this.sampleText, this.itemFont, new SolidBrush(SystemColors.HighlightText), e.Bounds.X + arialabeMeasureStart + imgwidth * 2, arialabeStart);
					}
				} 
				else 
				{
					if ((e.State & DrawItemState.Focus) == 0) 
					{
						e.Graphics.FillRectangle(new SolidBrush(SystemColors.Window), e.Bounds.X + imgwidth, e.Bounds.Y, e.Bounds.Width, e.Bounds.Height);
						e.Graphics.DrawString(arialabeList, this.itemFont, new SolidBrush(SystemColors.WindowText), e.Bounds.X + imgwidth * 2, arialabeStart);
					}
					else 
					{
						e.Graphics.FillRectangle(new SolidBrush(SystemColors.Highlight), e.Bounds.X + imgwidth, e.Bounds.Y, e.Bounds.Width, e.Bounds.Height);
						e.Graphics.DrawString(arialabeList, this.itemFont, new SolidBrush(SystemColors.HighlightText), e.Bounds.X + imgwidth * 2, arialabeStart);
					}
				}
				if (this.fontImage != null)
					e.Graphics.DrawImage(fontImage, new Point(e.Bounds.X, e.Bounds.Y));
				// Disposes only fonts created for this item, never the shared default control
				// font.
				if (this.itemFont != fAlt)
					this.itemFont.Dispose();
			}
			base.OnDrawItem(e);
		}

		protected override void OnDropDown(EventArgs e) 
		{
			// Adds 30 pixels to the widest measured entry, so a widest entry of 150 pixels gives a
			// 180-pixel drop-down.
			this.DropDownWidth = this.maxItemWidth + 30;
			base.OnDropDown(e);
		}
	}
}

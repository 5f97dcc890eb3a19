/*
 * Renders an owner-drawn, single-selection list whose items are painted with orange-to-white
 * gradients for the hover, selected and selected-and-hovered states, with an optional image from
 * an ImageList and a text label. All painting goes through OnDrawListItem: OnPaint calls it for
 * every item that meets the clip rectangle, and the DrawItem event is wired to it as well. Mouse,
 * focus, selection and key handlers only update the hover, last-hover, last-selection and focus
 * fields and invalidate the affected item rectangles, so the next paint picks the new state up.
 * Arrow keys are kept from dialog navigation and wrap from the last item to the first and back.
 * ScaleControl rescales the layout sizes used by drawing and measuring.
 */
using System;
using System.Linq;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Windows.Forms;

namespace FarPoint.Win.Chart
{
    internal class GradientListBox : ListBox
    {
        #region field

        private System.ComponentModel.IContainer components;

        private bool _disposed = false;

        /// <summary>
        /// Outline colour drawn around any item that is hovered or selected.
        /// </summary>
        private Color _borderColor = Color.FromArgb(182, 157, 115);

        /// <summary>
        /// Stop positions shared by all three gradient colour sets, four each to match the four
        /// colours; the colours change sharply between 45% and 48% of the item height, which gives
        /// a band across the middle.
        /// </summary>
        private float[] _blendPositions = new float[] { 0f, 0.45f, 0.48f, 1f };

        /// <summary>
        /// Each colour is orange mixed with white by a weight out of 255; a lower weight gives a
        /// paler colour (see BlendWithWhite).
        /// </summary>
        private Color[] _hoverColors = new Color[] {GradientListBox.BlendWithWhite(70f,Color.Orange),GradientListBox.BlendWithWhite(120f,Color.Orange),	GradientListBox.BlendWithWhite(180f,Color.Orange),	GradientListBox.BlendWithWhite(70f,Color.Orange)};

        private Color[] _selectedColors = new Color[] {GradientListBox.BlendWithWhite(200f,Color.Orange),GradientListBox.BlendWithWhite(150f,Color.Orange),	GradientListBox.BlendWithWhite(200f,Color.Orange),	GradientListBox.BlendWithWhite(100f,Color.Orange)};

        private Color[] _selectedHoverColors = new Color[] {GradientListBox.BlendWithWhite(200f,Color.Orange),GradientListBox.BlendWithWhite(200f,Color.Orange),	GradientListBox.BlendWithWhite(240f,Color.Orange),	GradientListBox.BlendWithWhite(240f,Color.Orange)};

        private const int DefaultMargin = 2;

        private const int DefaultImageWidth = 21;

        private const int DefaultTextMargin = 0;

        private const int DefaultPadding = 5;

        private const float DefaultFontSize = 8f;

        private int _margin = DefaultMargin;

        private int _imageWidth = DefaultImageWidth;

        private int _textMargin = DefaultTextMargin;

        private int _padding = DefaultPadding;

        private float _fontSize = DefaultFontSize;

        /// <summary>
        /// Index painted as selected before the latest selection change, or -1;
        /// OnSelectedIndexChanged uses it to repaint that old item.
        /// </summary>
        private int _lastSelectedIndex = -1;

        /// <summary>
        /// Item currently under the mouse, or -1. OnDrawListItem compares it with each item's index
        /// to pick the hover look.
        /// </summary>
        private int _hoverIndex = -1;

        /// <summary>
        /// Hover index at the last repaint request, so OnMouseMove can invalidate the item the
        /// mouse has just left.
        /// </summary>
        private int _lastHoverIndex = -1;

        private const int DefaultItemHeight = 25;

        private Color _initialTextColor = Color.FromArgb(0, 0, 0);

        private bool _showImages = true;

        private int _itemHeight = DefaultItemHeight;

        /// <summary>
        /// Set by the focus handlers; the selected item gets a focus rectangle only while this is
        /// true.
        /// </summary>
        private bool _focused = false;

        private Font _initialFont = new Font("Tahoma", 8.25f);

        /// <summary>
        /// Created on first read of DefaultItemFont and disposed in Dispose.
        /// </summary>
        private Font _defaultItemFont = null;

        private Font _itemFont;

        private Color _textColor;

        private ImageList _images;

        #endregion

        public GradientListBox()
        {
            InitializeComponent();
            // OwnerDrawVariable makes the list raise MeasureItem once per item, so each row can
            // take the height OnMeasureListItem computes.
            this.DrawItem += new DrawItemEventHandler(OnDrawListItem);
            this.MeasureItem += new MeasureItemEventHandler(OnMeasureListItem);
            this.DrawMode = DrawMode.OwnerDrawVariable;

            this.SelectionMode = SelectionMode.One;

            this.TabStop = true;

            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            // With UserPaint the list does not draw its items itself; OnPaint below paints the
            // background and every visible item.
            this.SetStyle(ControlStyles.UserPaint, true);
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);

            TextColor = _initialTextColor;
            ItemFont = _initialFont;
        }

        protected override void Dispose(bool disposing)
        {
            // A second Dispose call returns here and does not dispose the fonts again.
            if (this._disposed)
            {
                return;
            }
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            if (this._initialFont != null)
            {
                this._initialFont.Dispose();
            }
            if (this._defaultItemFont != null)
            {
                this.DefaultItemFont.Dispose();
            }
            this._disposed = true;
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }

        protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
        {
            // Every layout size is the default times the horizontal scale factor, cut down to an
            // integer; at factor 1.5 the margin becomes 3, the image width 31, the padding 7 and
            // the item height 37, and the font size 12.
            this._margin = (int)(DefaultMargin * factor.Width);
            this._imageWidth = (int)(DefaultImageWidth * factor.Width);
            this._textMargin = (int)(DefaultTextMargin * factor.Width);
            this._padding = (int)(DefaultPadding * factor.Width);
            this._fontSize = DefaultFontSize * factor.Width;
            this._itemHeight = (int)(DefaultItemHeight * factor.Width);
            base.ScaleControl(factor, specified);
        }

        public bool ShowImages
        {
            get
            {
                return this._showImages;
            }
            set
            {
                if (this._showImages != value)
                {
                    this._showImages = value;
                }
            }
        }

        public ImageList Images
        {
            get
            {
                return this._images;
            }
            set
            {
                if (this._images != value)
                {
                    this._images = value;
                }
            }
        }

        public Font ItemFont
        {
            get
            {
                return this._itemFont;
            }
            set
            {
                if (this._itemFont != value)
                {
                    this._itemFont = value;
                }
            }
        }

        public Color TextColor
        {
            get
            {
                return this._textColor;
            }
            set
            {
                if (this._textColor != value)
                {
                    this._textColor = value;
                }
            }
        }

        public override DrawMode DrawMode
        {
            get
            {
                return base.DrawMode;
            }
            set
            {
                base.DrawMode = DrawMode.OwnerDrawVariable; // do not allow change
            }
        }

        public override SelectionMode SelectionMode
        {
            get
            {
                return base.SelectionMode;
            }
            set
            {
                // Any assigned mode is replaced by single selection, so OnPaint's comparison
                // against SelectedIndex covers every selected item.
                base.SelectionMode = SelectionMode.One;
            }
        }

        public override int SelectedIndex
        {
            get
            {
                return base.SelectedIndex;
            }
            set
            {
                base.SelectedIndex = value;
            }
        }

        protected override void OnLostFocus(EventArgs e)
        {
            this._focused = false;
            // Repaints the selected item so its focus rectangle is drawn again without it.
            if (this.SelectedIndex >= 0)
            {
                Rectangle selectedRect = this.GetItemRectangle(this.SelectedIndex);
                this.Invalidate(selectedRect);
            }
            base.OnLostFocus(e);

        }

        protected override void OnGotFocus(EventArgs e)
        {
            this._focused = true;
            if (this.SelectedIndex >= 0)
            {
                Rectangle selectedRect = this.GetItemRectangle(this.SelectedIndex);
                base.Invalidate(selectedRect);
            }
            base.OnGotFocus(e);
        }

        protected override void OnSelectedIndexChanged(EventArgs e)
        {

            // Repaints the item that was selected before, so its highlight is erased; the new
            // index is then recorded for the next change.
            if (this._lastSelectedIndex != -1)
            {
                Rectangle oldSelectedRect = this.GetItemRectangle(this._lastSelectedIndex);
                this.Invalidate(oldSelectedRect);
            }

            this._lastSelectedIndex = this.SelectedIndex;

            base.OnSelectedIndexChanged(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {

            if (this._lastHoverIndex != -1)
            {
                Rectangle oldHoverRect = this.GetItemRectangle(this._lastHoverIndex);
                this.Invalidate(oldHoverRect);
            }

            this._lastHoverIndex = this._hoverIndex = -1;

            base.OnMouseLeave(e);
        }


        protected override void OnMouseMove(MouseEventArgs e)
        {
            // Maps the pointer to an item index; this is -1 when no item is hit.
            this._hoverIndex = this.IndexFromPoint(new Point(e.X, e.Y));

            if (this._hoverIndex >= 0 && this._hoverIndex < this.Items.Count)
            {
                Rectangle rect = this.GetItemRectangle(this._hoverIndex);

                // When the pointer lies below the bottom of the reported item, the hover is
                // cleared, so no item is highlighted.
                if (e.Y > rect.Y + this.GetItemHeight(this._hoverIndex))
                {
                    this._hoverIndex = -1;
                }
            }

            // Only when the hover moves to another item are the old and new rows invalidated, so
            // plain moves within one row cause no repaint.
            if (this._hoverIndex != this._lastHoverIndex)
            {
                if (this._lastHoverIndex != -1)
                {
                    Rectangle oldSelectedRect = this.GetItemRectangle(this._lastHoverIndex);
                    this.Invalidate(oldSelectedRect);
                }

                this._lastHoverIndex = this._hoverIndex;

                if (this._hoverIndex != -1)
                {
                    Rectangle selectedRect = this.GetItemRectangle(this._hoverIndex);
                    this.Invalidate(selectedRect);
                }
            }

            base.OnMouseMove(e);
        }

        public Font DefaultItemFont
        {
            get
            {
                if (this._defaultItemFont == null)
                {
                    // Size comes from _fontSize at first access, so after ScaleControl has run the
                    // font is created at the scaled size.
                    this._defaultItemFont = new Font(SystemFonts.DefaultFont.FontFamily, this._fontSize);

                }
                return this._defaultItemFont;
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // The clip area is cleared to white first, so space below the last item and outside
            // the clipped item corners shows white.
            e.Graphics.FillRectangle(Brushes.White, e.ClipRectangle);
            for (int index = 0; index < this.Items.Count; index++)
            {
                Rectangle rect = this.GetItemRectangle(index);
                if (e.ClipRectangle.IntersectsWith(rect))
                {
                    DrawItemEventArgs draw = null;
                    // With DrawItemState.None, the plain and hover looks are chosen by
                    // OnDrawListItem from the hover index alone.
                    if (index != this.SelectedIndex)
                    {
                        draw = new DrawItemEventArgs(e.Graphics, DefaultItemFont, rect, index, DrawItemState.None);
                    }
                    else
                    {
                        draw = new DrawItemEventArgs(e.Graphics, DefaultItemFont, rect, index, DrawItemState.Selected);
                    }
                    this.OnDrawListItem(this, draw);
                }
            }
        }

        protected override bool ProcessDialogKey(Keys keyData)
        {
            // Returning false for the four arrow keys keeps them from moving focus between
            // controls, so they reach the list's own key handling.
            switch (keyData)
            {
                case Keys.Left:
                case Keys.Down:
                case Keys.Right:
                case Keys.Up:
                    return false;
            }
            return base.ProcessDialogKey(keyData);
        }

        protected override Boolean ProcessKeyMessage(ref Message m)
        {
            // 256 is the Win32 WM_KEYDOWN message; 40 and 38 are the virtual-key codes for Down
            // and Up.
            if (m.Msg == 256)
            {
                if ((int)m.WParam == 40)
                {
                    int defValue;
                    defValue = this.SelectedIndex;
                    // Down on the last item wraps to item 0; returning true consumes the key so
                    // the list does not also handle it. With 5 items and index 4 selected, the
                    // selection becomes 0 and both rows are repainted.
                    if (defValue >= 0 && defValue == this.Items.Count - 1)
                    {
                        this.SelectedIndex = 0;
                        Rectangle selectedRect = this.GetItemRectangle(defValue);
                        this.Invalidate(selectedRect);

                        selectedRect = this.GetItemRectangle(0);
                        this.Invalidate(selectedRect);

                        return true;
                    }
                }
                else if ((int)m.WParam == 38)
                {
                    int defValue;
                    defValue = this.SelectedIndex;
                    // Up on item 0 wraps to the last item. With nothing selected the index is -1,
                    // so this branch is skipped.
                    if (defValue == 0)
                    {
                        this.SelectedIndex = this.Items.Count - 1;
                        Rectangle selectedRect = this.GetItemRectangle(defValue);
                        this.Invalidate(selectedRect);

                        selectedRect = this.GetItemRectangle(this.Items.Count - 1);
                        this.Invalidate(selectedRect);

                        return true;
                    }
                }
            }
            return base.ProcessKeyMessage(ref m);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);

            // Any key press drops the hover highlight and repaints that row, so the keyboard
            // selection is not confused with a mouse hover.
            if (this._hoverIndex != -1)
            {
                int oldIndex = this._hoverIndex;

                if (this._hoverIndex != -1)
                {
                    this._hoverIndex = -1;
                    Rectangle rect = this.GetItemRectangle(oldIndex);
                    this.Invalidate(rect);
                }
            }

            // Down on the last item sets the selection to 0, then the old row and row 0 are
            // invalidated.
            if (e.KeyData == Keys.Down && this.SelectedIndex >= 0)
            {
                int defValue;
                defValue = this.SelectedIndex;
                if (defValue == this.Items.Count - 1)
                {
                    this.SelectedIndex = 0;
                }
                Rectangle selectedRect = this.GetItemRectangle(defValue);
                this.Invalidate(selectedRect);

                selectedRect = this.GetItemRectangle(0);
                this.Invalidate(selectedRect);
            }
            else if (e.KeyData == Keys.Up && this.SelectedIndices.Count > 0)
            {
                // Up with the first selected index at 0 clears the selection and selects the last
                // item.
                int a2 = this.SelectedIndices[0] - 1;
                if (a2 < 0)
                {
                    this.SelectedIndices.Clear();
                    this.SelectedIndices.Add(this.Items.Count - 1);
                }
            }
        }

        private void OnDrawListItem(object sender, DrawItemEventArgs e)
        {
            // An empty list has no item text to draw, so drawing stops here.
            if (this.Items.Count == 0)
            {
                return;
            }

            Graphics g = e.Graphics;

            Rectangle bounds = e.Bounds;

            g.SmoothingMode = SmoothingMode.AntiAlias;
            g.TextRenderingHint = TextRenderingHint.AntiAliasGridFit;
            g.CompositingMode = CompositingMode.SourceOver;
            g.CompositingQuality = CompositingQuality.HighQuality;

            /**
             * create clipping border
             */
            int margin = 2;
            using (GraphicsPath borderPath = new GraphicsPath())
            {
                borderPath.AddPolygon(new Point[]{
										  new Point(bounds.Left,bounds.Top+margin),
										  new Point(bounds.Left,bounds.Bottom-margin-1),
										  new Point(bounds.Left+margin,bounds.Bottom-1),
										  new Point(bounds.Right-margin-1,bounds.Bottom-1),
										  new Point(bounds.Right-1,bounds.Bottom-margin-1),
										  new Point(bounds.Right-1,bounds.Top+margin),
										  new Point(bounds.Right-margin-1,bounds.Top),
										  new Point(bounds.Left+margin,bounds.Top),
									  });
                borderPath.CloseFigure();
            }

            using (GraphicsPath borderPath2 = new GraphicsPath())
            {
                borderPath2.AddPolygon(new Point[]{
										  new Point(bounds.Left,bounds.Top+margin),
										  new Point(bounds.Left,bounds.Bottom-margin),
										  new Point(bounds.Left+margin,bounds.Bottom),
										  new Point(bounds.Right-margin,bounds.Bottom),
										  new Point(bounds.Right,bounds.Bottom-margin),
										  new Point(bounds.Right,bounds.Top+margin),
										  new Point(bounds.Right-margin,bounds.Top),
										  new Point(bounds.Left+margin,bounds.Top),
									  });
                borderPath2.CloseFigure();
                // Clips drawing to the item bounds with 2-pixel corners cut off, so the corners
                // keep the white background from OnPaint.
                g.SetClip(borderPath2);
            }
            /**
             * Create bitmap on which to render item
             */
            Bitmap bitmap = new Bitmap(bounds.Width, bounds.Height);
            // Each item is rendered into an off-screen bitmap the size of its bounds and then
            // copied to the screen in one DrawImage call.
            Graphics bmGraphics = Graphics.FromImage(bitmap);
            bmGraphics.SmoothingMode = SmoothingMode.AntiAlias;
            bmGraphics.TextRenderingHint = TextRenderingHint.SingleBitPerPixelGridFit;
            bmGraphics.CompositingQuality = CompositingQuality.HighQuality;
            bmGraphics.CompositingMode = CompositingMode.SourceOver;

            // use local rect for bitmap so coordinates match those in 'bitmap'
            Rectangle rect = new Rectangle(0, 0, bounds.Width, bounds.Height);

            // create rounded corner path
            using (GraphicsPath path = new GraphicsPath())
            {
                // Outline in bitmap coordinates; the right and bottom edges are pulled in by 1
                // pixel so the pen stays inside the bitmap, which ends at Width-1 and Height-1.
                path.AddPolygon(new Point[]{
										   new Point(rect.Left,rect.Top+margin),
										   new Point(rect.Left,rect.Bottom-margin-1),
										   new Point(rect.Left+margin,rect.Bottom-1),
										   new Point(rect.Right-margin-1,rect.Bottom-1),
										   new Point(rect.Right-1,rect.Bottom-margin-1),
										   new Point(rect.Right-1,rect.Top+margin),
										   new Point(rect.Right-margin-1,rect.Top),
										   new Point(rect.Left+margin,rect.Top)
									   });

                path.CloseFigure();


                // Four looks in order of priority: hovered and selected, selected, hovered, and
                // plain white. The first branch only needs the hover index to equal SelectedIndex,
                // not the Selected state.
                if (this._hoverIndex == e.Index && this._hoverIndex == this.SelectedIndex) // select state
                {
                    using (LinearGradientBrush gradientBrush = new LinearGradientBrush(rect, Color.White, Color.Orange, LinearGradientMode.Vertical))
                    {
                        // Create a color blend.
                        ColorBlend colorBlend = new ColorBlend();
                        // The brush's own two colours are replaced by the four-stop blend set
                        // here.
                        colorBlend.Positions = this._blendPositions;
                        colorBlend.Colors = this._selectedHoverColors;
                        gradientBrush.InterpolationColors = colorBlend;
                        bmGraphics.FillRectangle(gradientBrush, rect);
                    }
                    using (Pen borderPen = new Pen(_borderColor))
                    {
                        bmGraphics.DrawPath(borderPen, path);
                    }
                    if (this._focused)
                    {
                        Rectangle rect2 = new Rectangle(rect.Location, rect.Size);
                        // The focus rectangle is inset by 2 pixels so it lies inside the border
                        // outline.
                        rect2.Inflate(-2, -2);
                        ControlPaint.DrawFocusRectangle(bmGraphics, rect2);
                    }
                }
                else if ((e.State & DrawItemState.Selected) == DrawItemState.Selected)
                {
                    using (LinearGradientBrush gradientBrush = new LinearGradientBrush(rect, Color.White, Color.Orange, LinearGradientMode.Vertical))
                    {
                        // Create a color blend.
                        ColorBlend colorBlend = new ColorBlend();
                        colorBlend.Positions = this._blendPositions;
                        colorBlend.Colors = this._selectedColors;
                        gradientBrush.InterpolationColors = colorBlend;
                        bmGraphics.FillRectangle(gradientBrush, rect);
                    }
                    using (Pen borderPen = new Pen(_borderColor))
                    {
                        bmGraphics.DrawPath(borderPen, path);
                    }

                    if (this._focused)
                    {
                        Rectangle rect2 = new Rectangle(rect.Location, rect.Size);
                        rect2.Inflate(-2, -2);
                        ControlPaint.DrawFocusRectangle(bmGraphics, rect2);
                    }
                }
                else
                {
                    if (this._hoverIndex == e.Index)
                    {
                        using (LinearGradientBrush gradientBrush = new LinearGradientBrush(rect, Color.White, Color.Orange, LinearGradientMode.Vertical))
                        {
                            // Create a color blend.
                            ColorBlend colorBlend = new ColorBlend();
                            colorBlend.Positions = this._blendPositions;
                            colorBlend.Colors = this._hoverColors;
                            gradientBrush.InterpolationColors = colorBlend;
                            bmGraphics.FillRectangle(gradientBrush, rect);
                        }
                        using (Pen borderPen = new Pen(_borderColor))
                        {
                            bmGraphics.DrawPath(borderPen, path);
                        }
                    }
                    else if ((e.State & DrawItemState.Selected) == 0)
                    {
                        // The white fill is grown by 1 pixel on each side, then the rectangle is
                        // restored so images and text use the original size.
                        rect.Inflate(1, 1);
                        bmGraphics.FillRectangle(Brushes.White, rect);
                        rect.Inflate(-1, -1);
                    }

                }

                if (this._showImages && this.Images != null)
                {
                    // Images are paired with items by index; items past the end of the ImageList
                    // get no image.
                    if (e.Index >= 0 && e.Index < this.Images.Images.Count)
                    {
                        Image img = this.Images.Images[e.Index];
                        // White pixels of bitmap images become transparent, so the item gradient
                        // shows through them; this changes the image held by the list.
                        if (img is Bitmap)
                        {
                            ((Bitmap)img).MakeTransparent(Color.White);
                        }
                        Rectangle iRect;

                        // An image shorter than the item height is drawn at its own size and
                        // centred vertically: a 16-pixel image in a 25-pixel row starts 4 pixels
                        // down. A taller one is drawn as a square of the item height at the top.
                        if (img.Height < this._itemHeight)
                        {
                            iRect = new Rectangle(rect.X + this._margin, rect.Top + (rect.Height - img.Height) / 2, img.Width, img.Height);
                        }
                        else
                        {
                            iRect = new Rectangle(rect.X + this._margin, rect.Y, this._itemHeight, this._itemHeight);
                        }

                        bmGraphics.DrawImage(img, iRect);
                    }
                }
            }


            StringFormat format = new StringFormat();
            format.LineAlignment = StringAlignment.Center;

            using (Brush br = new SolidBrush(this.TextColor))
            {
                if (this._showImages)
                {
                    // Text starts after margin, image width and text margin; with the defaults
                    // that is 2 + 21 + 0 = 23 pixels, and the line is centred vertically by the
                    // format.
                    bmGraphics.DrawString(this.Items[e.Index].ToString(), this.ItemFont, br, new RectangleF(rect.X + this._margin + this._imageWidth + this._textMargin,
                        rect.Y, rect.Width - this._margin - this._imageWidth - this._textMargin, rect.Height), format);
                }
                else
                {
                    // Without images the text starts at the text margin alone.
                    bmGraphics.DrawString(this.Items[e.Index].ToString(), this.ItemFont, br, new RectangleF(rect.X + this._textMargin,
                        rect.Y, rect.Width + this._padding, rect.Height), format);
                }
            }

            // render result epilog
            g.DrawImage(bitmap, bounds);

            // The bitmap and its Graphics are created per item, so both are released after the
            // item is drawn.
            bmGraphics.Dispose();
            bitmap.Dispose();

        }

        private void OnMeasureListItem(object sender, MeasureItemEventArgs e)
        {
            // assume single line items, ensure at least image height plus margin
            int height = this._itemHeight;
            // Text is measured with word wrap at the client width, so long item text yields a
            // taller size.
            SizeF size = e.Graphics.MeasureString(this.Items[e.Index].ToString(), this._itemFont, this.ClientRectangle.Width);

            // Row height is the text height plus padding above and below, never below the item
            // height: 13-pixel text with padding 5 gives 23, so the row stays 25.
            height = Math.Max((int)Math.Ceiling(size.Height + 2 * this._padding), this._itemHeight);
            e.ItemHeight = height;
        }


        private static Color BlendWithWhite(float a, Color c)
        {
            // Weight a ranges over 0 to 255: 255 returns c unchanged and 0 returns white. For
            // orange (255, 165, 0) and a = 70, green is (165 × 70 + 255 × 185) / 255 = 230 and
            // blue is 185, giving (255, 230, 185).
            int R = (int)((c.R) * a + 255 * (255 - a)) / 255;
            int G = (int)((c.G) * a + 255 * (255 - a)) / 255;
            int B = (int)((c.B) * a + 255 * (255 - a)) / 255;
            return Color.FromArgb(R, G, B);
        }
    }
}

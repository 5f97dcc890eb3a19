/*
 * Draws a collapsible panel with a gradient title strip, a small square button and the title text,
 * and keeps a Minimum flag that hides or shows all child controls. Minimum is set by resizing
 * below MinSize, by clicking the button or by double-clicking the panel, and each change raises
 * MinimumChanged and requests a repaint. Painting works out where the button sits and stores it in
 * _btnRect, and the mouse handlers hit-test against that stored rectangle. When minimized, the
 * title is drawn rotated a quarter turn, so the strip fills the narrow panel with its text running
 * downward.
 */
namespace FarPoint.Web.Spread.Design4.Editor
{
    using System;
    using System.Windows.Forms;
    using System.Drawing;
    using System.Drawing.Drawing2D;

    class MinablePanel : Panel
    {
        /// <summary>
        /// Gap in pixels added to the font height to get the title strip's height, and also left
        /// between the button and the title text.
        /// </summary>
        private const int _space = 4;

        private bool _minimum = false;
        /// <summary>
        /// Width threshold: whenever the panel is resized narrower than this, it switches to
        /// Minimum, and at this width or wider it switches back.
        /// </summary>
        private int _minSize = 25;
        private string _title;
        private EventHandler<EventArgs> _minimumChanged;

        public event EventHandler<EventArgs> MinimumChanged
        {
            add { _minimumChanged += value; }
            remove { _minimumChanged -= value; }
        }
        /// <summary>
        /// Called from the Minimum setter before Invalidate, so handlers run while the old layout
        /// is still on screen.
        /// </summary>
        protected virtual void OnMinimumChanged()
        {
            if (_minimumChanged != null)
                _minimumChanged(this, new EventArgs());
        }

        Font _titleFont;
        Color _titleColor = Color.White;

        /// <summary>
        /// Written by DrawTitle on every paint and read by the mouse handlers; before the first
        /// paint it is empty, so no click can hit it. While minimized it holds rotated title-space
        /// coordinates rather than panel coordinates.
        /// </summary>
        Rectangle _btnRect;
        bool _hover = false;
        Rectangle _titleRect;

        public MinablePanel()
        {
            this.DoubleBuffered = true;
        }

        public string Title
        {
            get { return _title; }
            set
            {
                if (_title != value)
                {
                    _title = value;
                    this.Invalidate();
                }
            }
        }
        public bool Minimum
        {
            get { return _minimum; }
            set
            {
                if (_minimum != value)
                {
                    _minimum = value;
                    OnMinimumChanged();
                    this.Invalidate();
                }
            }
        }
        /// <summary>
        /// The default is built once from the control's Font in bold and cached, so a later Font
        /// change does not reach it until TitleFont is set to null.
        /// </summary>
        public Font TitleFont
        {
            get
            {
                if (_titleFont == null)
                    _titleFont = new Font(this.Font, FontStyle.Bold);
                return _titleFont;
            }
            set
            {
                if (_titleFont != value)
                {
                    _titleFont = value;
                    this.Invalidate();
                }
            }
        }
        public Color TitleColor
        {
            get { return _titleColor; }
            set
            {
                if (_titleColor != value)
                {
                    _titleColor = value;
                    this.Invalidate();
                }
            }
        }
        public int MinSize
        {
            get { return _minSize; }
            set { _minSize = value; }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            DrawTitle(e.Graphics);
          
            // Child visibility follows Minimum only when a paint happens; the Minimum setter calls
            // Invalidate, so a paint normally follows each change.
            SetChildsVisible(!this.Minimum);
            base.OnPaint(e);
        }

        protected override void OnResize(EventArgs eventargs)
        {
            // Example: with MinSize 25, a width of 20 gives Minimum true and a width of 25 gives
            // false, so widening the panel restores it automatically.
            Minimum = _minSize > this.Width;
            base.OnResize(eventargs);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            Rectangle btnRect;
            // The button was drawn in rotated space, where title-space (x, y) appears at panel
            // (Width - y, x). Because the button is centred across the panel's width, swapping X
            // and Y lands on the same square, and the square's side is Width.
            if (this.Minimum)
                btnRect = new Rectangle(_btnRect.Y, _btnRect.X, _btnRect.Width, _btnRect.Width);
            else
                btnRect = new Rectangle(_btnRect.X, _btnRect.Y, _btnRect.Width, _btnRect.Height);
            bool hover = btnRect.Contains(e.Location);
            // Invalidating only when the hover state flips avoids a repaint on every mouse move.
            if (_hover != hover)
            {
                _hover = hover;
                this.Invalidate();
            }
            base.OnMouseMove(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            _hover = false;
            this.Invalidate();
            base.OnMouseLeave(e);
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            Rectangle btnRect;
            if (this.Minimum)
                btnRect = new Rectangle(_btnRect.Y, _btnRect.X, _btnRect.Width, _btnRect.Width);
            else
                btnRect = new Rectangle(_btnRect.X, _btnRect.Y, _btnRect.Width, _btnRect.Height);
            if (btnRect.Contains(e.Location))
            {

                this.Minimum = !this.Minimum;
            }
            base.OnMouseClick(e);
        }
        protected override void OnDoubleClick(EventArgs e)
        {
            this.Minimum = !this.Minimum;
            base.OnDoubleClick(e);
        }
        private void SetChildsVisible(bool visible)
        {
            foreach (Control c in Controls)
            {
                c.Visible = visible;
            }
        }

        private void DrawTitle(Graphics g)
        {
            if (g == null)
                return;
            // Example: with a font height of 13, the strip is 17 high, the button is at (2, 2)
            // with size 13×13, and the text starts at x = 19, y = 2.
            _titleRect = new Rectangle(0, 0, this.Width, (int)this.TitleFont.GetHeight() + _space);
            Color titleBK = SystemColors.ActiveCaption;
            Color titleBK2 = SystemColors.GradientActiveCaption;
            if (this.Minimum)
            {
                // Rotate then translate maps title-space (x, y) to panel (Width - y, x); the
                // strip's width and height are swapped so it covers the whole panel.
                g.RotateTransform(90);
                g.TranslateTransform(0, -this.Width);
                _titleRect.Width = this.Height;
                _titleRect.Height = this.Width;
            }
            using (LinearGradientBrush brush = new LinearGradientBrush(_titleRect, titleBK, titleBK2, 0f))
            {
                g.FillRectangle(brush, _titleRect);
            }
            // The button is a square one font-height wide, 2 pixels from the strip's left edge and
            // centred vertically in the strip.
            _btnRect = new Rectangle(2, (_titleRect.Height - (int)this.TitleFont.GetHeight()) / 2, (int)this.TitleFont.GetHeight(), (int)this.TitleFont.GetHeight());
            DrawButton(g, _btnRect);
            using (SolidBrush brush = new SolidBrush(this.TitleColor))
            {
                g.DrawString(this.Title, this.TitleFont, brush, _btnRect.Right + _space, (_titleRect.Height - this.TitleFont.GetHeight()) / 2);
            }

        }
        private void DrawButton(Graphics g, Rectangle btnRect)
        {

            using (Pen pen = new Pen(this.TitleColor))
            {
                if (_hover)
                    g.DrawRectangle(pen, btnRect);
                int midX = btnRect.X + btnRect.Width / 2;
                int midY = btnRect.Y + btnRect.Height / 2;
                // The translation is saved and restored so it does not shift the title text drawn
                // after the button.
                GraphicsState state = g.Save();
                g.TranslateTransform(midX, midY + 1);

                // In coordinates centred one pixel below the button's middle, this draws a 4×5 box
                // above the centre, a line inside it, a 6-pixel base line and a 3-pixel stem
                // downward.
                g.DrawRectangle(pen, -2, -5, 4, 5);
                g.DrawLine(pen, 1, -5, 1, 0);
                g.DrawLine(pen, -3, 0, 3, 0);
                g.DrawLine(pen, 0, 0, 0, 3);
                g.Restore(state);
            }
        }
    }
}

namespace BRASATEC.Desktop.WinForms.Core
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Windows.Forms;

    /// <summary>
    /// A panel under a shaded header band carrying its text. With ShowClose the band has a glyph
    /// that closes the panel (down to the band) and opens it again; each change of height is told
    /// through HeightChanged, so the panels below can move.
    /// </summary>
    public class GroupPanel : Panel
    {
        protected const int HeaderHeight = 20;

        private bool _showClose = true;
        private bool _closed;
        private bool _reverseGlyphs;
        private int _openHeight;

        public event HeightChangedHandler HeightChanged;

        public GroupPanel()
        {
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer, true);
            Padding = new Padding(0, HeaderHeight, 0, 0);
        }

        [Browsable(true), EditorBrowsable(EditorBrowsableState.Always), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public override string Text
        {
            get { return base.Text; }
            set { base.Text = value; Invalidate(); }
        }

        [DefaultValue(true)]
        public bool ShowClose
        {
            get { return _showClose; }
            set { _showClose = value; Invalidate(); }
        }

        /// <summary>
        /// Draws the glyphs the other way round (open shows "+", closed "-").
        /// </summary>
        [DefaultValue(false)]
        public bool ReverseGlyphs
        {
            get { return _reverseGlyphs; }
            set { _reverseGlyphs = value; Invalidate(); }
        }

        [DefaultValue(false)]
        public bool Closed
        {
            get { return _closed; }
            set
            {
                if (_closed == value)
                {
                    return;
                }
                _closed = value;
                int oldHeight = Height;
                if (_closed)
                {
                    _openHeight = Height;
                    Height = HeaderHeight;
                }
                else if (_openHeight > 0)
                {
                    Height = _openHeight;
                }
                Invalidate();
                HeightChanged?.Invoke(this, Height - oldHeight);
            }
        }

        /// <summary>
        /// Where the header text starts; panels with a button in the header move it right.
        /// </summary>
        protected virtual int HeaderTextLeft => 4;

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            var band = new Rectangle(0, 0, Width, HeaderHeight);
            if (band.Width <= 0)
            {
                return;
            }
            using (var brush = new LinearGradientBrush(band, SystemColors.Control, SystemColors.ControlLightLight, LinearGradientMode.Horizontal))
            {
                e.Graphics.FillRectangle(brush, band);
            }
            TextRenderer.DrawText(e.Graphics, Text, Font, new Rectangle(HeaderTextLeft, 0, Math.Max(Width - HeaderTextLeft - HeaderHeight, 0), HeaderHeight), ForeColor,
                TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
            if (_showClose)
            {
                bool showPlus = _closed != _reverseGlyphs;
                TextRenderer.DrawText(e.Graphics, showPlus ? "+" : "-", Font, GlyphBounds(), ForeColor,
                    TextFormatFlags.VerticalCenter | TextFormatFlags.HorizontalCenter);
            }
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            if (_showClose && GlyphBounds().Contains(e.Location))
            {
                Closed = !Closed;
            }
        }

        private Rectangle GlyphBounds()
        {
            return new Rectangle(Width - HeaderHeight, 0, HeaderHeight, HeaderHeight);
        }
    }
}

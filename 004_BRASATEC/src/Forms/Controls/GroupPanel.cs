/*
 * Paints a fixed 20-pixel caption band over a standard panel: a horizontal gradient from
 * StartColor to EndColor, the caption text and, with ShowClose, a +/- glyph in the square at the
 * band's right end. A click in that square flips Closed. The Closed setter shrinks the panel to
 * the band or restores the height remembered when it was closed. It then raises HeightChanged with
 * the signed change, so a container can move what sits below. Each appearance setter invalidates
 * so the band repaints.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace BRASATEC.Forms.Controls
{
    /// <summary>
    /// A panel under a shaded caption band. With ShowClose the band carries a glyph that closes
    /// (collapses to the band) and reopens the panel; each change of height is told through
    /// HeightChanged.
    /// </summary>
    public class GroupPanel : Panel
    {
        /// <summary>
        /// Band height and glyph square side in pixels, and also the closed height.
        /// </summary>
        private const int iCaptionHeight = 20;
        private Color clrStart = SystemColors.Control;
        private Color clrEnd = SystemColors.ControlLightLight;
        private bool bShowClose = true;
        private bool bClosed;
        /// <summary>
        /// Set only on closing and read only on reopening, so its initial 0 is never applied.
        /// </summary>
        private int iOpenHeight;
        private System.Windows.Forms.VisualStyles.ContentAlignment enumTextAlignment = System.Windows.Forms.VisualStyles.ContentAlignment.Left;
        private System.Windows.Forms.VisualStyles.ContentAlignment enumGlyphAlignment = System.Windows.Forms.VisualStyles.ContentAlignment.Center;

        public event HeightChangedHandler HeightChanged;

        public GroupPanel()
        {
            // ResizeRedraw repaints the whole panel on resize, which the gradient and the
            // right-end glyph need since both depend on Width.
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer, true);
        }

        /// <summary>
        /// These attributes show and serialize Text in the designer and property grid.
        /// </summary>
        [Browsable(true), EditorBrowsable(EditorBrowsableState.Always), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public override string Text
        {
            get { return base.Text; }
            set { base.Text = value; Invalidate(); }
        }

        public Color StartColor
        {
            get { return clrStart; }
            set { clrStart = value; Invalidate(); }
        }

        public Color EndColor
        {
            get { return clrEnd; }
            set { clrEnd = value; Invalidate(); }
        }

        public bool ShowClose
        {
            get { return bShowClose; }
            set { bShowClose = value; Invalidate(); }
        }

        /// <summary>
        /// Where the caption sits in the band between the header's start and the close glyph.
        /// </summary>
        public System.Windows.Forms.VisualStyles.ContentAlignment HeaderTextAlignment
        {
            get { return enumTextAlignment; }
            set { enumTextAlignment = value; Invalidate(); }
        }

        /// <summary>
        /// Where the close glyph sits in its square at the band's right end.
        /// </summary>
        public System.Windows.Forms.VisualStyles.ContentAlignment CloseGlyphAlignment
        {
            get { return enumGlyphAlignment; }
            set { enumGlyphAlignment = value; Invalidate(); }
        }

        /// <summary>
        /// Where the caption starts; panels with a button in the header move it right.
        /// </summary>
        protected virtual int HeaderTextLeft
        {
            // 4 pixels from the left edge; subclasses override it to make room.
            get { return 4; }
        }

        [DefaultValue(false)]
        public bool Closed
        {
            get { return bClosed; }
            set
            {
                // Setting the current value does nothing, so HeightChanged fires only on a real
                // change.
                if (bClosed == value) return;
                bClosed = value;
                int iOld = Height;
                if (bClosed)
                {
                    // Closing remembers the open height first: a 150-pixel panel closes to 20 and
                    // HeightChanged gets 20 - 150 = -130, and reopening gives +130.
                    iOpenHeight = Height;
                    Height = iCaptionHeight;
                }
                else
                {
                    Height = iOpenHeight;
                }
                Invalidate();
                // Height is read back after assignment, so the reported change is the size
                // actually applied.
                if (HeightChanged != null) HeightChanged(this, Height - iOld);
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Rectangle band = new Rectangle(0, 0, Width, iCaptionHeight);
            // A zero-width panel skips the band, since a gradient brush cannot be built on an
            // empty rectangle.
            if (band.Width <= 0) return;
            using (LinearGradientBrush brush = new LinearGradientBrush(band, clrStart, clrEnd, LinearGradientMode.Horizontal))
                e.Graphics.FillRectangle(brush, band);
            // The caption gets the width between HeaderTextLeft and the glyph square, never
            // negative, and is cut with an ellipsis when it does not fit. The square is left out
            // of that width even when ShowClose is off.
            TextRenderer.DrawText(e.Graphics, Text, Font, new Rectangle(HeaderTextLeft, 0, Math.Max(Width - HeaderTextLeft - iCaptionHeight, 0), iCaptionHeight), ForeColor,
                TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | Horizontal(enumTextAlignment));
            if (bShowClose)
                TextRenderer.DrawText(e.Graphics, bClosed ? "+" : "-", Font, GlyphBounds(), ForeColor,
                    TextFormatFlags.VerticalCenter | Horizontal(enumGlyphAlignment));
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            // Clicks outside the glyph square, or with ShowClose off, leave Closed as it is.
            if (bShowClose && GlyphBounds().Contains(e.Location)) Closed = !Closed;
        }

        /// <summary>
        /// Only the horizontal sense is used; Left and any other value give left-aligned text.
        /// </summary>
        private static TextFormatFlags Horizontal(System.Windows.Forms.VisualStyles.ContentAlignment enumAlignment)
        {
            switch (enumAlignment)
            {
                case System.Windows.Forms.VisualStyles.ContentAlignment.Center: return TextFormatFlags.HorizontalCenter;
                case System.Windows.Forms.VisualStyles.ContentAlignment.Right: return TextFormatFlags.Right;
                default: return TextFormatFlags.Left;
            }
        }

        private Rectangle GlyphBounds()
        {
            // Painting and hit-testing share this square so the drawn glyph and the clickable area
            // match.
            return new Rectangle(Width - iCaptionHeight, 0, iCaptionHeight, iCaptionHeight);
        }
    }
}

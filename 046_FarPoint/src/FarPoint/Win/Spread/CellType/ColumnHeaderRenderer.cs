using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.Serialization;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using FarPoint.Win;
using FarPoint.Win.Text;
using HorizontalAlignment = FarPoint.Win.HorizontalAlignment;
using VerticalAlignment = FarPoint.Win.VerticalAlignment;

namespace FarPoint.Win.Spread.CellType
{
    /// <summary>
    /// Paints the cells of a column header: the header button (themed when visual styles are on,
    /// otherwise a raised face in the back colour), its caption and the sort and filter marks.
    /// </summary>
    /// <remarks>
    /// Header renderers derive from this class. They change the look of the header by overriding
    /// <see cref="PaintBackground"/>, which paints the face of the header, and
    /// <see cref="AdjustCellBounds"/>, which keeps the strip of the grid lines (the right and bottom
    /// <see cref="CellMargins"/>) free of the face.
    /// </remarks>
    [Serializable]
    public class ColumnHeaderRenderer : ButtonCellType
    {
        /// <summary>
        /// Theme of the header parts, shared by the header renderers.
        /// </summary>
        internal static readonly VisualStyleTheme headerTheme = new VisualStyleTheme("Header");

        /// <summary>
        /// Appearance of the cell being painted, for the overrides of <see cref="PaintBackground"/>.
        /// </summary>
        [NonSerialized]
        internal Appearance appearance;

        /// <summary>
        /// Widths of the left, top, right and bottom strips around the face of the header; the right
        /// and bottom ones hold the grid lines.
        /// </summary>
        private int[] cellMargins = new int[] { 0, 0, 1, 1 };

        /// <summary>
        /// Initializes a new instance of the <see cref="ColumnHeaderRenderer"/> class.
        /// </summary>
        public ColumnHeaderRenderer()
        {
        }

        /// <summary>
        /// Initializes a new instance; a flat look of false leaves no strip for the grid lines around
        /// the face, any other value keeps one pixel on the right and at the bottom.
        /// </summary>
        internal ColumnHeaderRenderer(bool? flatLook)
        {
            if (flatLook == false)
                cellMargins = new int[] { 0, 0, 0, 0 };
        }

        /// <summary>
        /// Initializes a new instance from serialized data.
        /// </summary>
        protected ColumnHeaderRenderer(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Gets the widths of the left, top, right and bottom strips around the face of the header.
        /// </summary>
        internal int[] CellMargins
        {
            get { return cellMargins; }
        }

        /// <summary>
        /// Gets the rectangle of the face of the header inside the cell bounds: the cell less the
        /// strips of <see cref="CellMargins"/> (the left and right strips swap sides in right-to-left
        /// layout).
        /// </summary>
        internal virtual Rectangle AdjustCellBounds(Rectangle bounds, Appearance appearance)
        {
            int[] margins = cellMargins;
            if (margins == null)
                return bounds;
            Rectangle rect = bounds;
            bool rightToLeft = appearance != null && appearance.RightToLeft;
            rect.Offset(rightToLeft ? margins[2] : margins[0], margins[1]);
            rect.Width -= margins[0] + margins[2];
            rect.Height -= margins[1] + margins[3];
            return rect;
        }

        /// <summary>
        /// Gets the size of the square of a sort or filter mark at the scale of the sheet.
        /// </summary>
        internal static int GetFilterSortButtonSize(float scale)
        {
            if (scale <= 0f)
                scale = 1f;
            return (int)Math.Round(16 * scale);
        }

        /// <summary>
        /// Gets the size of the square of the editing mark of a row selector at the scale of the sheet.
        /// </summary>
        internal static int GetSelectorEditingButtonSize(float scale)
        {
            if (scale <= 0f)
                scale = 1f;
            return (int)Math.Round(12 * scale);
        }

        /// <summary>
        /// Paints the face of the header: the themed header item when visual styles are used,
        /// otherwise the back colour with a raised (or, when pressed, sunken) edge.
        /// </summary>
        protected virtual void PaintBackground(Graphics g, ref bool useXpStyles, bool toscreen, bool pressed, bool focus, Rectangle r, int dpx, int dpy, VisualStyles style, bool rightToLeft, Color backColor)
        {
            useXpStyles = toscreen && VisualStyle.UseVisualStyles(Application.VisualStyleState, style);
            if (useXpStyles)
            {
                VisualStyleElement element = focus ? VisualStyleElement.Header.Item.Hot : (pressed ? VisualStyleElement.Header.Item.Pressed : VisualStyleElement.Header.Item.Normal);
                if (VisualStyleRenderer.IsElementDefined(element))
                {
                    new VisualStyleRenderer(element).DrawBackground(g, r);
                    return;
                }
                useXpStyles = false;
            }
            if (backColor.IsEmpty)
                backColor = SystemColors.Control;
            using (SolidBrush brush = new SolidBrush(backColor))
                g.FillRectangle(brush, RectangleClamp.ClampRectangle(r));
            if (r.Width > 1 && r.Height > 1)
                ControlPaint.DrawBorder3D(g, r, pressed ? Border3DStyle.SunkenOuter : Border3DStyle.RaisedInner);
        }

        /// <summary>
        /// Paints a header cell: the face, the caption (the value of the cell) and the sort and
        /// filter marks of the column.
        /// </summary>
        public override void PaintCell(Graphics g, Rectangle r, Appearance appearance, object value, bool isSelected, bool isLocked, float zoomFactor)
        {
            if (appearance == null)
                appearance = new Appearance();
            this.appearance = appearance;
            GraphicsState state = g.Save();
            g.IntersectClip(r);
            Font font = appearance.Font ?? Control.DefaultFont;
            bool disposeFont = false;
            if (zoomFactor != 1f && zoomFactor > 0f)
            {
                font = FontScaler.Scale(font, zoomFactor);
                disposeFont = true;
            }
            try
            {
                Color backColor = appearance.BackColor;
                Color foreColor = appearance.ForeColor;
                if (isSelected)
                {
                    if (!appearance.SelectionBackColor.IsEmpty)
                        backColor = appearance.SelectionBackColor;
                    if (!appearance.SelectionForeColor.IsEmpty)
                        foreColor = appearance.SelectionForeColor;
                }
                if (isLocked)
                {
                    backColor = SystemColors.Control;
                    foreColor = SystemColors.ControlDark;
                }
                if (appearance.IsGrayscale)
                {
                    backColor = ElementWindowless.ToGrayscale(backColor);
                    foreColor = ElementWindowless.ToGrayscale(foreColor);
                }

                bool useXpStyles = false;
                bool toScreen = g.VisibleClipBounds.Width > 0 && g.DpiX > 0;
                PaintBackground(g, ref useXpStyles, toScreen, false, appearance.ShowActive && !isLocked, r, (int)g.DpiX, (int)g.DpiY, appearance.VisualStyles, appearance.RightToLeft, backColor);

                int markSize = GetFilterSortButtonSize(appearance.ScaleDimensionX);
                Rectangle textRect = r;
                if (appearance.FilterState != FilterState.None)
                    textRect.Width -= markSize;
                if (appearance.SortState != SortState.None)
                    textRect.Width -= markSize;
                if (!appearance.CellPadding.IsEmpty)
                    textRect = GetInnerRectangle(appearance.CellPadding, textRect, zoomFactor);

                string text = value != null ? value.ToString() : string.Empty;
                if (textRect.Width > 0 && textRect.Height > 0 && text.Length > 0)
                {
                    if (foreColor.IsEmpty)
                        foreColor = SystemColors.ControlText;
                    DrawTextArgs args = new DrawTextArgs(g, text, font, foreColor, textRect);
                    args.HorizontalAlignment = appearance.HorizontalAlignment == CellHorizontalAlignment.General ? HorizontalAlignment.Center : ToHorizontalAlignment(appearance.HorizontalAlignment);
                    args.VerticalAlignment = appearance.VerticalAlignment == CellVerticalAlignment.General ? VerticalAlignment.Center : ToVerticalAlignment(appearance.VerticalAlignment);
                    args.TextOrientation = TextOrientation;
                    args.WordWrap = WordWrap;
                    args.HotkeyPrefix = HotkeyPrefix;
                    args.RightToLeft = appearance.RightToLeft;
                    TextHelper.Draw(args);
                }

                int markY = r.Y + Math.Max(0, (r.Height - markSize) / 2);
                Rectangle rest = r;
                if (appearance.FilterState != FilterState.None)
                {
                    PaintFilterIndicator(g, new Rectangle(rest.X + rest.Width - markSize, markY, markSize, markSize), appearance, zoomFactor);
                    rest.Width -= markSize;
                }
                if (appearance.SortState != SortState.None)
                    PaintSortIndicator(g, new Rectangle(rest.X + rest.Width - markSize, markY, markSize, markSize), appearance, zoomFactor);
            }
            finally
            {
                g.Restore(state);
                if (disposeFont)
                    font.Dispose();
            }
        }

        /// <summary>
        /// Gets the size of the caption with the padding of the cell and room for the marks.
        /// </summary>
        public override Size GetPreferredSize(Graphics g, Size size, Appearance appearance, object value, float zoomFactor)
        {
            string text = value != null ? value.ToString() : string.Empty;
            Font font = appearance.Font ?? Control.DefaultFont;
            bool disposeFont = false;
            if (zoomFactor != 1f && zoomFactor > 0f)
            {
                font = FontScaler.Scale(font, zoomFactor);
                disposeFont = true;
            }
            try
            {
                Size textSize = Size.Empty;
                if (text.Length > 0)
                {
                    DrawTextArgs args = new DrawTextArgs(g, text, font, Color.Empty, new RectangleF(0, 0, WordWrap ? size.Width : int.MaxValue / 2, int.MaxValue / 2));
                    args.TextOrientation = TextOrientation;
                    args.WordWrap = WordWrap;
                    args.HotkeyPrefix = HotkeyPrefix;
                    textSize = Size.Ceiling(TextHelper.Measure(args));
                }
                int markSize = GetFilterSortButtonSize(appearance.ScaleDimensionX);
                if (appearance.FilterState != FilterState.None)
                    textSize.Width += markSize;
                if (appearance.SortState != SortState.None)
                    textSize.Width += markSize;
                int[] margins = cellMargins ?? new int[4];
                textSize.Width += margins[0] + margins[2];
                textSize.Height += margins[1] + margins[3];
                return GetSizeWithPadding(textSize, appearance.CellPadding, zoomFactor);
            }
            finally
            {
                if (disposeFont)
                    font.Dispose();
            }
        }

        /// <summary>
        /// A header caption never overflows into the next header.
        /// </summary>
        public override bool CanOverflow()
        {
            return false;
        }

        /// <summary>
        /// Other headers never overflow into this one.
        /// </summary>
        public override bool CanBeOverflown()
        {
            return false;
        }

        /// <summary>
        /// Paints the filter mark of a filtered column: a funnel, filled when the filter is active,
        /// dimmed when it is disabled.
        /// </summary>
        internal void PaintFilterIndicator(Graphics g, Rectangle r, Appearance appearance, float zoomFactor)
        {
            FilterState state = appearance.FilterState;
            if (state == FilterState.None || r.Width <= 2 || r.Height <= 2)
                return;
            bool disabled = state == FilterState.FilterActiveDisabled || state == FilterState.FilterInactiveDisabled;
            bool active = state == FilterState.FilterActive || state == FilterState.FilterActiveDisabled;
            Color color = disabled ? SystemColors.GrayText : (appearance.ForeColor.IsEmpty ? SystemColors.ControlText : appearance.ForeColor);
            Rectangle b = Rectangle.Inflate(r, -Math.Max(2, r.Width / 5), -Math.Max(2, r.Height / 5));
            int stem = Math.Max(1, b.Width / 4);
            int cx = b.X + b.Width / 2;
            Point[] funnel =
            {
                new Point(b.Left, b.Top),
                new Point(b.Right, b.Top),
                new Point(cx + stem / 2 + 1, b.Top + b.Height / 2),
                new Point(cx + stem / 2 + 1, b.Bottom),
                new Point(cx - stem / 2, b.Bottom - stem),
                new Point(cx - stem / 2, b.Top + b.Height / 2)
            };
            using (Pen pen = new Pen(color))
            {
                if (active)
                {
                    using (SolidBrush brush = new SolidBrush(color))
                        g.FillPolygon(brush, funnel);
                }
                g.DrawPolygon(pen, funnel);
            }
        }

        /// <summary>
        /// Paints the sort mark of a sorted column: a triangle pointing up for ascending, down for
        /// descending, and a small diamond for a sortable column that is not sorted.
        /// </summary>
        internal void PaintSortIndicator(Graphics g, Rectangle r, Appearance appearance, float zoomFactor)
        {
            SortState state = appearance.SortState;
            if (state == SortState.None || r.Width <= 2 || r.Height <= 2)
                return;
            bool disabled = state == SortState.AscendingDisabled || state == SortState.DescendingDisabled || state == SortState.UnsortedDisabled;
            Color color = disabled ? SystemColors.GrayText : (appearance.ForeColor.IsEmpty ? SystemColors.ControlText : appearance.ForeColor);
            Rectangle b = Rectangle.Inflate(r, -Math.Max(3, r.Width / 4), -Math.Max(3, r.Height / 3));
            Point[] mark;
            if (state == SortState.Ascending || state == SortState.AscendingDisabled)
                mark = new Point[] { new Point(b.Left, b.Bottom), new Point(b.Right, b.Bottom), new Point(b.Left + b.Width / 2, b.Top) };
            else if (state == SortState.Descending || state == SortState.DescendingDisabled)
                mark = new Point[] { new Point(b.Left, b.Top), new Point(b.Right, b.Top), new Point(b.Left + b.Width / 2, b.Bottom) };
            else
            {
                int cx = b.Left + b.Width / 2, cy = b.Top + b.Height / 2, h = Math.Max(1, Math.Min(b.Width, b.Height) / 3);
                mark = new Point[] { new Point(cx, cy - h), new Point(cx + h, cy), new Point(cx, cy + h), new Point(cx - h, cy) };
            }
            using (SolidBrush brush = new SolidBrush(color))
                g.FillPolygon(brush, mark);
        }

        /// <summary>
        /// Paints the selector mark of the active row: a triangle pointing into the sheet.
        /// </summary>
        internal void PaintRowSelector(Graphics g, Rectangle r, Appearance appearance, float zoomFactor)
        {
            if (r.Width <= 0 || r.Height <= 0)
                return;
            Color color = appearance.RowSelector == RowSelectorState.Disabled ? SystemColors.GrayText : (appearance.ForeColor.IsEmpty ? SystemColors.ControlText : appearance.ForeColor);
            Point[] mark = appearance.RightToLeft
                ? new Point[] { new Point(r.Right, r.Top), new Point(r.Right, r.Bottom), new Point(r.Left, r.Top + r.Height / 2) }
                : new Point[] { new Point(r.Left, r.Top), new Point(r.Left, r.Bottom), new Point(r.Right, r.Top + r.Height / 2) };
            using (SolidBrush brush = new SolidBrush(color))
                g.FillPolygon(brush, mark);
        }

        /// <summary>
        /// Paints the editing mark of a row whose cell is being edited: a pencil.
        /// </summary>
        internal void PaintRowEditingSelector(Graphics g, Rectangle r, Appearance appearance, float zoomFactor)
        {
            if (r.Width <= 2 || r.Height <= 2)
                return;
            Color color = appearance.ForeColor.IsEmpty ? SystemColors.ControlText : appearance.ForeColor;
            SmoothingMode mode = g.SmoothingMode;
            g.SmoothingMode = SmoothingMode.AntiAlias;
            using (Pen pen = new Pen(color, Math.Max(1f, r.Width / 6f)))
            {
                g.DrawLine(pen, r.Left + 1, r.Bottom - 1, r.Right - 1, r.Top + 1);
                g.DrawLine(pen, r.Left + 1, r.Bottom - 1, r.Left + 1 + r.Width / 4, r.Bottom - 1);
            }
            g.SmoothingMode = mode;
        }

        /// <summary>
        /// Paints the mark of a merged (grouped) row header: two short bars.
        /// </summary>
        internal void PaintUnsortMarkIndicator(Graphics g, Rectangle r)
        {
            if (r.Width <= 4 || r.Height <= 4)
                return;
            Rectangle b = Rectangle.Inflate(r, -r.Width / 4, -r.Height / 3);
            using (SolidBrush brush = new SolidBrush(SystemColors.ControlDark))
            {
                g.FillRectangle(brush, b.Left, b.Top, b.Width, Math.Max(1, b.Height / 4));
                g.FillRectangle(brush, b.Left, b.Bottom - Math.Max(1, b.Height / 4), b.Width, Math.Max(1, b.Height / 4));
            }
        }

        /// <summary>
        /// Returns the name of the renderer.
        /// </summary>
        public override string ToString()
        {
            return "ColumnHeaderRenderer";
        }
    }
}

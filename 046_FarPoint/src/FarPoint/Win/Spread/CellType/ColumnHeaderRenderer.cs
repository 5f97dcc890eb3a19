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
        /// Gets or sets the name of the renderer, by which the designer refers to it.
        /// </summary>
        [DefaultValue(null)]
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the back colour the designer gives the renderer.
        /// </summary>
        public Color BackColor { get; set; }

        /// <summary>
        /// Gets or sets the text colour the designer gives the renderer.
        /// </summary>
        public Color ForeColor { get; set; }

        /// <summary>
        /// Gets or sets the font the designer gives the renderer.
        /// </summary>
        [DefaultValue(null)]
        public Font Font { get; set; }

        /// <summary>
        /// Gets or sets whether the designer lays the renderer out from right to left.
        /// </summary>
        [DefaultValue(RightToLeft.No)]
        public RightToLeft RightToLeft { get; set; }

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
        /// Gets or sets the word wrap the sheet measures header text with when it fits rows and
        /// columns to their contents; null (not set) measures the text wrapped.
        /// </summary>
        internal bool? WordWrap2 { get; set; }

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
        /// <summary>
        /// The bounds of the header picture in the cell, laid out with the caption as the header
        /// button lays them out (picture and text side by side or stacked by the text alignment, 2
        /// pixels apart, the block placed by the alignments inside the face less the shadow); empty
        /// when there is no picture.
        /// </summary>
        internal Rectangle GetImageBox(Graphics g, Rectangle r, Font font, HorizontalAlignment halign, VerticalAlignment valign, string text, ButtonTextAlign textAlign, Image image)
        {
            if (image == null)
                return Rectangle.Empty;
            const int spacing = 2;
            int shadow = ShadowSize;
            r.Inflate(-shadow, -shadow);
            int imageWidth = image.Width;
            int imageHeight = image.Height;
            int textWidth = 0;
            int textHeight = 0;
            if (!string.IsNullOrEmpty(text) && g != null && font != null)
            {
                Size measured = Size.Ceiling(g.MeasureString(text, font));
                textWidth = measured.Width;
                textHeight = measured.Height;
            }
            int x = r.X;
            int y = r.Y;
            int w;
            int h;
            switch (textAlign)
            {
                case ButtonTextAlign.TextLeftPictRight:
                    h = Math.Max(imageHeight, textHeight);
                    x = r.X + textWidth + spacing;
                    y = r.Y + (h - imageHeight) / 2;
                    w = textWidth + imageWidth + spacing;
                    break;
                case ButtonTextAlign.TextTopPictBottom:
                    w = Math.Max(imageWidth, textWidth);
                    x = r.X + (w - imageWidth) / 2;
                    y = r.Y + textHeight + spacing;
                    h = imageHeight + textHeight + spacing;
                    break;
                case ButtonTextAlign.TextBottomPictTop:
                    w = Math.Max(imageWidth, textWidth);
                    x = r.X + (w - imageWidth) / 2;
                    h = imageHeight + textHeight + spacing;
                    break;
                default:
                    h = Math.Max(imageHeight, textHeight);
                    y = r.Y + (h - imageHeight) / 2;
                    w = textWidth + imageWidth + spacing;
                    break;
            }
            if (halign == HorizontalAlignment.Center)
                x += (int)Math.Round((r.Width - w) / 2.0, MidpointRounding.AwayFromZero);
            else if (halign == HorizontalAlignment.Right)
                x += r.Width - w;
            if (valign == VerticalAlignment.Center)
                y += (int)Math.Round((r.Height - h) / 2.0, MidpointRounding.AwayFromZero);
            else if (valign == VerticalAlignment.Bottom)
                y += r.Height - h;
            return new Rectangle(x, y, imageWidth, imageHeight);
        }

        /// <summary>The picture bounds as above, in the cell less its text indent on the left.</summary>
        internal Rectangle GetImageBox(Graphics g, Rectangle r, Font font, HorizontalAlignment halign, VerticalAlignment valign, string text, ButtonTextAlign textAlign, Image image, int textIndent)
        {
            if (textIndent > 0)
            {
                r.X += textIndent;
                r.Width -= textIndent;
            }
            return GetImageBox(g, r, font, halign, valign, text, textAlign, image);
        }

        /// <summary>Lets go of the appearance of the last cell painted (the view disposes its renderers with it).</summary>
        internal void Dispose()
        {
            appearance = null;
        }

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
        /// otherwise the back colour (the raised edge is painted by PaintHeader).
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
        }

        /// <summary>
        /// Paints a header cell: the face, the caption (the value of the cell) and the sort and
        /// filter marks of the column. The face and the caption are painted by <see cref="PaintHeader(Graphics, Rectangle, Rectangle, Color, Color, Font, HorizontalAlignment, VerticalAlignment, bool, bool, string, string, ButtonTextAlign, TextOrientation, bool, int, Color, Color, Image, Image, bool, System.Drawing.Text.HotkeyPrefix, VisualStyles, bool, bool, Appearance, double, float)"/>,
        /// which the header renderers override.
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
                Color darkColor = DarkColor;
                Color lightColor = LightColor;
                if (isLocked)
                {
                    backColor = SystemColors.Control;
                    foreColor = SystemColors.ControlDark;
                    darkColor = SystemColors.ControlDark;
                    lightColor = SystemColors.ControlLight;
                }
                if (foreColor.IsEmpty)
                    foreColor = SystemColors.ControlText;

                // The marks take squares at the right of the cell; the caption keeps the rest.
                int markSize = GetFilterSortButtonSize(appearance.ScaleDimensionX);
                Rectangle textRect = r;
                if (appearance.FilterState != FilterState.None)
                    textRect.Width -= markSize;
                if (appearance.SortState != SortState.None)
                    textRect.Width -= markSize;
                if (appearance.RightToLeft)
                    textRect.X = r.Right - textRect.Width;

                ButtonTextAlign textAlign = TextAlign;
                if (appearance.RightToLeft)
                {
                    if (textAlign == ButtonTextAlign.TextLeftPictRight)
                        textAlign = ButtonTextAlign.TextRightPictLeft;
                    else if (textAlign == ButtonTextAlign.TextRightPictLeft)
                        textAlign = ButtonTextAlign.TextLeftPictRight;
                }
                HorizontalAlignment halign = appearance.HorizontalAlignment == CellHorizontalAlignment.General ? HorizontalAlignment.Center : ToHorizontalAlignment(appearance.HorizontalAlignment);
                VerticalAlignment valign = appearance.VerticalAlignment == CellVerticalAlignment.General ? VerticalAlignment.Center : ToVerticalAlignment(appearance.VerticalAlignment);
                string text = value != null ? value.ToString() : string.Empty;
                PaintHeader(g, r, textRect, backColor, foreColor, font, halign, valign, false, appearance.ShowActive && !isLocked,
                    text, null, textAlign, TextOrientation, WordWrap, ShadowSize, darkColor, lightColor, Picture, PictureDown, isLocked,
                    HotkeyPrefix, appearance.VisualStyles, appearance.MouseOver, appearance.RightToLeft, appearance, TextRotationAngle, zoomFactor);

                int markY = r.Y + Math.Max(0, (r.Height - markSize) / 2);
                Rectangle rest = r;
                if (appearance.FilterState != FilterState.None)
                {
                    PaintFilterIndicator(g, new Rectangle(appearance.RightToLeft ? rest.X : rest.X + rest.Width - markSize, markY, markSize, markSize), appearance, zoomFactor);
                    rest.Width -= markSize;
                    if (appearance.RightToLeft)
                        rest.X += markSize;
                }
                if (appearance.SortState != SortState.None)
                    PaintSortIndicator(g, new Rectangle(appearance.RightToLeft ? rest.X : rest.X + rest.Width - markSize, markY, markSize, markSize), appearance, zoomFactor);
            }
            finally
            {
                g.Restore(state);
                if (disposeFont)
                    font.Dispose();
            }
        }

        /// <summary>
        /// Paints the header button at zoom 1: see the overload with the zoom factor.
        /// </summary>
        public virtual void PaintHeader(Graphics g, Rectangle r, Rectangle rectTextIn, Color backColor, Color foreColor, Font font,
            HorizontalAlignment halign, VerticalAlignment valign, bool pressed, bool focus, string text, string textDown,
            ButtonTextAlign nAlign, TextOrientation textOrientation, bool wordWrap, int shadowSize, Color darkColor, Color lightColor,
            Image pictUp, Image pictDown, bool bLocked, System.Drawing.Text.HotkeyPrefix prefix, VisualStyles style,
            bool mouseOver, bool rightToLeft, Appearance appearance, double textRotationAngle)
        {
            PaintHeader(g, r, rectTextIn, backColor, foreColor, font, halign, valign, pressed, focus, text, textDown, nAlign,
                textOrientation, wordWrap, shadowSize, darkColor, lightColor, pictUp, pictDown, bLocked, prefix, style, mouseOver,
                rightToLeft, appearance, textRotationAngle, 1f);
        }

        /// <summary>
        /// Paints the header button: the face (<see cref="PaintBackground"/>), the picture and the
        /// caption laid out by <paramref name="nAlign"/> inside <paramref name="rectTextIn"/>, and, on a
        /// face that is not themed, the raised (or, when pressed, sunken) edge of
        /// <paramref name="shadowSize"/> pixels in the light and dark colours.
        /// </summary>
        /// <param name="g">Graphics to paint on.</param>
        /// <param name="r">Bounds of the header button.</param>
        /// <param name="rectTextIn">Bounds of the caption and the picture.</param>
        /// <param name="backColor">Colour of the face.</param>
        /// <param name="foreColor">Colour of the caption.</param>
        /// <param name="font">Font of the caption.</param>
        /// <param name="halign">Horizontal alignment of the caption and the picture.</param>
        /// <param name="valign">Vertical alignment of the caption and the picture.</param>
        /// <param name="pressed">Whether the button is drawn pressed (the caption moves one pixel).</param>
        /// <param name="focus">Whether the header is the active one (hot face, or a dotted focus frame).</param>
        /// <param name="text">Caption.</param>
        /// <param name="textDown">Caption of the pressed button (null: the caption).</param>
        /// <param name="nAlign">Where the caption stands against the picture.</param>
        /// <param name="textOrientation">Orientation of the caption.</param>
        /// <param name="wordWrap">Whether the caption wraps.</param>
        /// <param name="shadowSize">Width of the raised edge.</param>
        /// <param name="darkColor">Dark colour of the edge.</param>
        /// <param name="lightColor">Light colour of the edge.</param>
        /// <param name="pictUp">Picture of the button.</param>
        /// <param name="pictDown">Picture of the pressed button.</param>
        /// <param name="bLocked">Whether the header is locked (the caption is engraved).</param>
        /// <param name="prefix">How the ampersand of the caption is shown.</param>
        /// <param name="style">Whether visual styles are used.</param>
        /// <param name="mouseOver">Whether the pointer is over the header.</param>
        /// <param name="rightToLeft">Right-to-left layout.</param>
        /// <param name="appearance">Appearance of the cell.</param>
        /// <param name="textRotationAngle">Angle of the caption, in degrees.</param>
        /// <param name="zoomFactor">Zoom of the sheet.</param>
        public virtual void PaintHeader(Graphics g, Rectangle r, Rectangle rectTextIn, Color backColor, Color foreColor, Font font,
            HorizontalAlignment halign, VerticalAlignment valign, bool pressed, bool focus, string text, string textDown,
            ButtonTextAlign nAlign, TextOrientation textOrientation, bool wordWrap, int shadowSize, Color darkColor, Color lightColor,
            Image pictUp, Image pictDown, bool bLocked, System.Drawing.Text.HotkeyPrefix prefix, VisualStyles style,
            bool mouseOver, bool rightToLeft, Appearance appearance, double textRotationAngle, float zoomFactor)
        {
            if (appearance == null)
                appearance = new Appearance();
            if (this.appearance == null)
                this.appearance = appearance;
            if (font == null)
                font = Control.DefaultFont;
            bool grayscale = appearance.IsGrayscale;
            if (grayscale)
            {
                backColor = ElementWindowless.ToGrayscale(backColor);
                foreColor = ElementWindowless.ToGrayscale(foreColor);
                darkColor = ElementWindowless.ToGrayscale(darkColor);
                lightColor = ElementWindowless.ToGrayscale(lightColor);
            }

            bool useXpStyles = false;
            bool toScreen = g.VisibleClipBounds.Width > 0 && g.DpiX > 0;
            PaintBackground(g, ref useXpStyles, toScreen, pressed, focus || mouseOver, r, (int)g.DpiX, (int)g.DpiY, style, rightToLeft, backColor);

            Rectangle area = rectTextIn;
            if (!appearance.CellPadding.IsEmpty)
                area = GetInnerRectangle(appearance.CellPadding, area, zoomFactor);
            if (!useXpStyles && shadowSize > 0)
                area.Inflate(-shadowSize, -shadowSize);

            string textShow = pressed && textDown != null ? textDown : text;
            Image picture = pressed && pictDown != null ? pictDown : pictUp;
            Size pictSize = picture != null ? new Size((int)(picture.Width * (zoomFactor > 0f ? zoomFactor : 1f)), (int)(picture.Height * (zoomFactor > 0f ? zoomFactor : 1f))) : Size.Empty;
            int gap = picture != null ? 2 : 0;
            bool sideBySide = nAlign == ButtonTextAlign.TextLeftPictRight || nAlign == ButtonTextAlign.TextRightPictLeft;

            // The caption gets the area less the picture (beside or above/below it).
            Rectangle textArea = area;
            if (picture != null)
            {
                if (sideBySide)
                    textArea.Width = Math.Max(0, textArea.Width - pictSize.Width - gap);
                else
                    textArea.Height = Math.Max(0, textArea.Height - pictSize.Height - gap);
            }
            Size textSize = Size.Empty;
            DrawTextArgs args = new DrawTextArgs(g, textShow ?? string.Empty, font, foreColor, textArea);
            args.HorizontalAlignment = halign;
            args.VerticalAlignment = valign;
            args.TextOrientation = textOrientation;
            args.RotationAngle = textRotationAngle;
            args.WordWrap = wordWrap;
            args.HotkeyPrefix = prefix;
            args.RightToLeft = rightToLeft;
            bool hasText = !string.IsNullOrEmpty(textShow) && textArea.Width > 0 && textArea.Height > 0;
            if (hasText && picture != null)
                textSize = Size.Ceiling(TextHelper.Measure(args));

            if (picture != null && area.Width > 0 && area.Height > 0)
            {
                // The picture and the caption form one block aligned in the area.
                int blockWidth = sideBySide ? pictSize.Width + gap + Math.Min(textSize.Width, textArea.Width) : Math.Max(pictSize.Width, Math.Min(textSize.Width, textArea.Width));
                int blockHeight = sideBySide ? Math.Max(pictSize.Height, Math.Min(textSize.Height, textArea.Height)) : pictSize.Height + gap + Math.Min(textSize.Height, textArea.Height);
                int x = halign == HorizontalAlignment.Left ? area.X : halign == HorizontalAlignment.Right ? area.Right - blockWidth : area.X + (area.Width - blockWidth) / 2;
                int y = valign == VerticalAlignment.Top ? area.Y : valign == VerticalAlignment.Bottom ? area.Bottom - blockHeight : area.Y + (area.Height - blockHeight) / 2;
                Rectangle pictRect;
                switch (nAlign)
                {
                    case ButtonTextAlign.TextLeftPictRight:
                        pictRect = new Rectangle(x + blockWidth - pictSize.Width, y + (blockHeight - pictSize.Height) / 2, pictSize.Width, pictSize.Height);
                        textArea = new Rectangle(x, y, blockWidth - pictSize.Width - gap, blockHeight);
                        break;
                    case ButtonTextAlign.TextRightPictLeft:
                        pictRect = new Rectangle(x, y + (blockHeight - pictSize.Height) / 2, pictSize.Width, pictSize.Height);
                        textArea = new Rectangle(x + pictSize.Width + gap, y, blockWidth - pictSize.Width - gap, blockHeight);
                        break;
                    case ButtonTextAlign.TextTopPictBottom:
                        pictRect = new Rectangle(x + (blockWidth - pictSize.Width) / 2, y + blockHeight - pictSize.Height, pictSize.Width, pictSize.Height);
                        textArea = new Rectangle(x, y, blockWidth, blockHeight - pictSize.Height - gap);
                        break;
                    default:
                        pictRect = new Rectangle(x + (blockWidth - pictSize.Width) / 2, y, pictSize.Width, pictSize.Height);
                        textArea = new Rectangle(x, y + pictSize.Height + gap, blockWidth, blockHeight - pictSize.Height - gap);
                        break;
                }
                lock (picture)
                {
                    if (grayscale)
                    {
                        using (Image gray = ElementWindowless.ToGrayscale(picture))
                            g.DrawImage(gray, pictRect);
                    }
                    else
                        g.DrawImage(picture, pictRect);
                }
                args.Rectangle = textArea;
            }

            if (hasText)
            {
                if (pressed)
                {
                    RectangleF moved = args.Rectangle;
                    moved.Offset(1, 1);
                    args.Rectangle = moved;
                }
                if (bLocked)
                {
                    // Engraved: a light copy one pixel down and right under the caption.
                    DrawTextArgs engraved = args;
                    RectangleF moved = args.Rectangle;
                    moved.Offset(1, 1);
                    engraved.Rectangle = moved;
                    engraved.ForeColor = grayscale ? ElementWindowless.ToGrayscale(SystemColors.ControlLightLight) : SystemColors.ControlLightLight;
                    TextHelper.Draw(engraved);
                }
                TextHelper.Draw(args);
                if (focus && !bLocked && !useXpStyles)
                {
                    using (Pen pen = new Pen(Color.Black))
                    {
                        pen.DashStyle = DashStyle.Dot;
                        Rectangle frame = Rectangle.Round(args.Rectangle);
                        frame.Width--;
                        frame.Height--;
                        if (frame.Width > 0 && frame.Height > 0)
                            g.DrawRectangle(pen, frame);
                    }
                }
            }

            if (!useXpStyles && shadowSize > 0)
            {
                Rectangle face = r;
                using (Pen lightPen = new Pen(lightColor.IsEmpty ? SystemColors.ControlLightLight : lightColor))
                using (Pen darkPen = new Pen(darkColor.IsEmpty ? SystemColors.ControlDark : darkColor))
                {
                    for (int i = 1; i <= shadowSize; i++)
                    {
                        Pen topLeft = pressed ? darkPen : lightPen;
                        Pen bottomRight = pressed ? lightPen : darkPen;
                        g.DrawLine(topLeft, face.X + i - 1, face.Y + i - 1, face.Right - i, face.Y + i - 1);
                        g.DrawLine(topLeft, face.X + i - 1, face.Y + i - 1, face.X + i - 1, face.Bottom - i);
                        g.DrawLine(bottomRight, face.X + i - 1, face.Bottom - i, face.Right - i, face.Bottom - i);
                        g.DrawLine(bottomRight, face.Right - i, face.Y + i - 1, face.Right - i, face.Bottom - i);
                    }
                }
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

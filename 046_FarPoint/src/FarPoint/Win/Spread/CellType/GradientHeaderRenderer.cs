using System;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Design;
using System.Xml;
using System.Resources;
using System.Runtime.Serialization;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.DrawingSpace;
namespace FarPoint.Win.Spread.CellType
{
    #region GradientHeaderRenderer Class
    /// <summary>
    /// Represents the renderer for a header cell using the gradient painting.
    /// </summary>
    [Serializable]
    public class GradientHeaderRenderer : ColumnHeaderRenderer, ISerializeSupport, ISerializable
    {
        #region Fields
        private const int RenderVersion = 2;

        private Color topColor = SystemColors.Control;
        private Color bottomColor = SystemColors.ControlLight;
        private Color activeTopColor = SystemColors.Control;
        private Color activeBottomColor = SystemColors.ControlLight;
        private LinearGradientMode mode = LinearGradientMode.Vertical;
        private Appearance appearance = new Appearance();

        private Color selTopColor = Color.Orange;
        private Color selBottomColor = Color.White;
        #endregion

        #region Constructors and Finalizer
        /// <summary>
        /// Initializes a new instance of the GradientHeaderRenderer class.
        /// </summary>
        /// <param name="info">The serialization info.</param>
        /// <param name="context">The streaming context.</param>
        protected GradientHeaderRenderer(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            topColor = (Color)info.GetValue("topColor", typeof(Color));
            bottomColor = (Color)info.GetValue("bottomColor", typeof(Color));
            activeTopColor = (Color)info.GetValue("activeTopColor", typeof(Color));
            activeBottomColor = (Color)info.GetValue("activeBottomColor", typeof(Color));
            mode = (LinearGradientMode)info.GetValue("mode", typeof(LinearGradientMode));
            // The selection colours may be absent from older streams. Any read failure keeps the
            // default orange-to-white pair.
            try
            {
                selTopColor = (Color)info.GetValue("selTopColor", typeof(Color));
                selBottomColor = (Color)info.GetValue("selBottomColor", typeof(Color));
            }
            catch (Exception)
            {
            }
        }

        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // The base data is written first, then the gradient fields under the same names the
            // deserializing constructor reads.
            this.GetObjectData(info, context);
            info.AddValue("topColor", topColor, typeof(Color));
            info.AddValue("bottomColor", bottomColor, typeof(Color));
            info.AddValue("activeTopColor", activeTopColor, typeof(Color));
            info.AddValue("activeBottomColor", activeBottomColor, typeof(Color));
            info.AddValue("mode", mode, typeof(LinearGradientMode));
            info.AddValue("selTopColor", selTopColor, typeof(Color));
            info.AddValue("selBottomColor", selBottomColor, typeof(Color));
        }

        /// <summary>
        /// Initializes a new instance of the GradientHeaderRenderer class.
        /// </summary>
        public GradientHeaderRenderer()
        {
        }

        /// <summary>
        /// Initializes a new instance of the GradientHeaderRenderer class.
        /// </summary>
        /// <param name="topColor">The top <see cref="System.Drawing.Color"/> of the gradient.</param>
        /// <param name="bottomColor">The bottom <see cref="System.Drawing.Color"/> of the gradient.</param>
        /// <param name="activeTopColor">The active top <see cref="System.Drawing.Color"/> of the gradient.</param>
        /// <param name="activeBottomColor">The active bottom <see cref="System.Drawing.Color"/> of the gradient.</param>
        /// <param name="mode">The <see cref="System.Drawing.Drawing2D.LinearGradientMode"/> of the gradient.</param>
        /// <param name="selTopColor">The selection top color of the gradient</param>
        /// <param name="selBottomColor">The selection bottom color of the gradient</param>
        public GradientHeaderRenderer(Color topColor, Color bottomColor, Color activeTopColor, Color activeBottomColor, LinearGradientMode mode, Color selTopColor, Color selBottomColor)
        {
            this.topColor = topColor;
            this.bottomColor = bottomColor;
            this.activeTopColor = activeTopColor;
            this.activeBottomColor = activeBottomColor;
            this.mode = mode;
            this.selTopColor = selTopColor;
            this.selBottomColor = selBottomColor;
        }

        /// <summary>
        /// Returns a string that represents the current object.
        /// </summary>
        /// <returns>A string that represents the current object.</returns>
        public override string ToString()
        {
            return "GradientHeaderRenderer";
        }

        /// <summary>
        /// Initializes a new instance of the GradientHeaderRenderer class.
        /// </summary>
        /// <param name="topColor">The top <see cref="System.Drawing.Color"/> of the gradient.</param>
        /// <param name="bottomColor">The bottom <see cref="System.Drawing.Color"/> of the gradient.</param>
        /// <param name="activeTopColor">The active top <see cref="System.Drawing.Color"/> of the gradient.</param>
        /// <param name="activeBottomColor">The active bottom <see cref="System.Drawing.Color"/> of the gradient.</param>
        /// <param name="mode">The <see cref="System.Drawing.Drawing2D.LinearGradientMode"/> of the gradient.</param>
        public GradientHeaderRenderer(Color topColor, Color bottomColor, Color activeTopColor, Color activeBottomColor, LinearGradientMode mode)
        {
            this.topColor = topColor;
            this.bottomColor = bottomColor;
            this.activeTopColor = activeTopColor;
            this.activeBottomColor = activeBottomColor;
            this.mode = mode;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the top color.
        /// </summary>
        /// <value>The top color.</value>
        public Color TopColor
        {
            get
            {
                return topColor;
            }
            set
            {
                topColor = value;
            }
        }

        /// <summary>
        /// Gets or sets the bottom color.
        /// </summary>
        /// <value>The bottom color.</value>
        public Color BottomColor
        {
            get
            {
                return bottomColor;
            }
            set
            {
                bottomColor = value;
            }
        }

        /// <summary>
        /// Gets or sets the active top color.
        /// </summary>
        /// <value>The active top color.</value>
        public Color ActiveTopColor
        {
            get
            {
                return activeTopColor;
            }
            set
            {
                activeTopColor = value;
            }
        }

        /// <summary>
        /// Gets or sets the active bottom color.
        /// </summary>
        /// <value>The active bottom color.</value>
        public Color ActiveBottomColor
        {
            get
            {
                return activeBottomColor;
            }
            set
            {
                activeBottomColor = value;
            }
        }

        /// <summary>
        /// Gets or sets the selection top color.
        /// </summary>
        /// <value>The selection top color.</value>
        public Color SelectionTopColor
        {
            get
            {
                return selTopColor;
            }
            set
            {
                selTopColor = value;
            }
        }

        /// <summary>
        /// Gets or sets the selection bottom color.
        /// </summary>
        /// <value>The selection bottom color.</value>
        public Color SelectionBottomColor
        {
            get
            {
                return selBottomColor;
            }
            set
            {
                selBottomColor = value;
            }
        }

        
        /// <summary>
        /// Gets or sets the gradient mode.
        /// </summary>
        /// <value>The gradient mode.</value>
        public LinearGradientMode Mode
        {
            get
            {
                return mode;
            }
            set
            {
                mode = value;
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Paints the header, using the hover, focus or pressed color of the appearance as the foreground color when set.
        /// </summary>
        public override void PaintHeader(Graphics g, Rectangle r, Rectangle rectTextIn, Color backColor, Color foreColor, Font font,
            HorizontalAlignment halign, VerticalAlignment valign, bool pressed, bool focus, string text, string textDown,
            ButtonTextAlign nAlign, TextOrientation textOrientation, bool wordWrap, int shadowSize, Color darkColor, Color lightColor,
            Image pictUp, Image pictDown, bool bLocked, System.Drawing.Text.HotkeyPrefix prefix, VisualStyles style,
            bool mouseOver, bool rightToLeft, Appearance appearance, double textRotationAngle)
        {
            // The appearance's own colours override the foreground in a fixed order: hover, then
            // the dirty state's focus colour, then the pressed colour when the header contains the
            // selection. Empty colours are skipped.
            if (appearance.MouseOver && !appearance.HoverColor.IsEmpty)
            {
                foreColor = appearance.HoverColor;
            }
            else if (appearance.IsDirty && !appearance.FocusColor.IsEmpty)
            {
                foreColor = appearance.FocusColor;
            }
            else if (appearance.ContainsSelection && !appearance.PressedColor.IsEmpty)
            {
                foreColor = appearance.PressedColor;
            }
            base.PaintHeader(g, r, rectTextIn, backColor, foreColor, font, halign, valign, pressed, focus, text, textDown,
                nAlign, textOrientation, wordWrap, shadowSize, darkColor, lightColor, pictUp, pictDown, bLocked, prefix,
                style, mouseOver, rightToLeft, appearance, textRotationAngle);
        }

        /// <summary>
        /// Paints the gradient background.
        /// </summary>
        /// <param name="g">The graphics to use.</param>
        /// <param name="r">The rectangle.</param>
        public virtual void PaintBackground(Graphics g, Rectangle r)
        {
            // first draw the gray gradient as the background
            Color topColor, bottomColor;
            // Selection takes priority over hover. Otherwise the resting colours are used, and
            // grayscale is applied to whichever pair was chosen.
            if (this.appearance.ContainsSelection) 
            {
                topColor = this.selTopColor;
                bottomColor = this.selBottomColor;
            }
            else if (this.appearance.MouseOver)
            {
                topColor = this.activeTopColor;
                bottomColor = this.activeBottomColor;
            }

            else
            {
                topColor = this.topColor;
                bottomColor = this.bottomColor;

            }
            if (this.appearance.IsGrayscale)
            {
                topColor = ElementWindowless.ToGrayscale(topColor);
                bottomColor = ElementWindowless.ToGrayscale(bottomColor);
            }
            using (LinearGradientBrush brush = new LinearGradientBrush(r,

                topColor,
                bottomColor,
                this.mode
                ))
            {
                g.FillRectangle(brush, r);
            }
        }

        /// <summary>
        /// Gets the appearance.
        /// </summary>
        /// <returns>The appearance.</returns>
        public Appearance GetAppearance()
        {
            return this.appearance;
        }

        /// <summary>
        /// Draws the header.
        /// </summary>
        /// <param name="g">The graphics to use.</param>
        /// <param name="r">The rectangle of the header.</param>
        /// <param name="rectTextIn">The rectangle for the text.</param>
        /// <param name="topColor">The top color.</param>
        /// <param name="bottomColor">The bottom color.</param>
        /// <param name="activeTopColor">The active top color.</param>
        /// <param name="activeBottomColor">The active bottom color.</param>
        /// <param name="mode">The gradient mode.</param>
        /// <param name="foreColor">The foreground color.</param>
        /// <param name="font">The font.</param>
        /// <param name="halign">The horizontal alignment.</param>
        /// <param name="valign">The vertical alignment.</param>
        /// <param name="pressed">If set to <c>true</c>, to simulate a pressed button</param>
        /// <param name="text">The text of the header.</param>
        /// <param name="textDown">The text of the header when pressed.</param>
        /// <param name="nAlign">The alignment of the text relative to the picture.</param>
        /// <param name="textOrientation">The text orientation.</param>
        /// <param name="wordWrap">If set to <c>true</c>, text of this element will automatically wrap.</param>
        /// <param name="shadowSize">The size of the button shadow.</param>
        /// <param name="darkColor">The button shadow dark color.</param>
        /// <param name="lightColor">The button shadow light color.</param>
        /// <param name="pictUp">The picture when not pressed</param>
        /// <param name="pictDown">The picture when pressed.</param>
        /// <param name="bLocked">If set to <c>true</c>, the header is drawn as locked.</param>
        /// <param name="prefix">The prefix used for a keyboard shortcut.</param>
        /// <param name="appearance">The appearance.</param>
        public void DrawHeader(Graphics g, Rectangle r, Rectangle rectTextIn,
            Color topColor, Color bottomColor,
            Color activeTopColor, Color activeBottomColor,
            LinearGradientMode mode,
            Color foreColor, Font font,
            HorizontalAlignment halign, VerticalAlignment valign,
            bool pressed, string text, string textDown,
            ButtonTextAlign nAlign, TextOrientation textOrientation,
            bool wordWrap, int shadowSize, Color darkColor, Color lightColor,
            Image pictUp, Image pictDown, bool bLocked,
            System.Drawing.Text.HotkeyPrefix prefix, Appearance appearance)
        {
            DrawHeader(g, r, rectTextIn, topColor,
                bottomColor, activeTopColor, activeBottomColor,
                mode, foreColor,
                font, halign, valign,
                pressed, text, textDown, nAlign, textOrientation, wordWrap,
                shadowSize, darkColor, lightColor, pictUp, pictDown,
                bLocked, prefix, appearance, 1f);
        }

        /// <summary>
        /// Draws the header.
        /// </summary>
        /// <param name="g">The graphics to use.</param>
        /// <param name="r">The rectangle of the header.</param>
        /// <param name="rectTextIn">The rectangle for the text.</param>
        /// <param name="topColor">The top color.</param>
        /// <param name="bottomColor">The bottom color.</param>
        /// <param name="activeTopColor">The active top color.</param>
        /// <param name="activeBottomColor">The active bottom color.</param>
        /// <param name="mode">The gradient mode.</param>
        /// <param name="foreColor">The foreground color.</param>
        /// <param name="font">The font.</param>
        /// <param name="halign">The horizontal alignment.</param>
        /// <param name="valign">The vertical alignment.</param>
        /// <param name="pressed">If set to <c>true</c>, to simulate a pressed button</param>
        /// <param name="text">The text of the header.</param>
        /// <param name="textDown">The text of the header when pressed.</param>
        /// <param name="nAlign">The alignment of the text relative to the picture.</param>
        /// <param name="textOrientation">The text orientation.</param>
        /// <param name="wordWrap">If set to <c>true</c>, text of this element will automatically wrap.</param>
        /// <param name="shadowSize">The size of the button shadow.</param>
        /// <param name="darkColor">The button shadow dark color.</param>
        /// <param name="lightColor">The button shadow light color.</param>
        /// <param name="pictUp">The picture when not pressed</param>
        /// <param name="pictDown">The picture when pressed.</param>
        /// <param name="bLocked">If set to <c>true</c>, the header is drawn as locked.</param>
        /// <param name="prefix">The prefix used for a keyboard shortcut.</param>
        /// <param name="appearance">The appearance.</param>
        /// <param name="zoomFactor">The zoom factor.</param>
        public void DrawHeader(Graphics g, Rectangle r, Rectangle rectTextIn,
            Color topColor, Color bottomColor,
            Color activeTopColor, Color activeBottomColor,
            LinearGradientMode mode,
            Color foreColor, Font font,
            HorizontalAlignment halign, VerticalAlignment valign,
            bool pressed, string text, string textDown,
            ButtonTextAlign nAlign, TextOrientation textOrientation,
            bool wordWrap, int shadowSize, Color darkColor, Color lightColor,
            Image pictUp, Image pictDown, bool bLocked,
            System.Drawing.Text.HotkeyPrefix prefix, Appearance appearance, float zoomFactor)
        {
            float w = 0;
            float h = 0;
            float textX = 0;
            float textY = 0;
            float picX = 0, picY = 0;
            float barHeight = 0;
            float barWidth = 0;

            float textWidth;
            float textHeight;
            Image bmpDraw = null;
            // The pressed text applies only when it is not null. Otherwise the normal text is
            // shown in both states.
            string drawText = (pressed && textDown != null ? textDown : text);
            StringFormat drawFormat = null;
            // These scales round down to whole multiples of 96 DPI, so 144 DPI gives 1.
            int xDpiScale = (int)(g.DpiX / 96);
            int yDpiScale = (int)(g.DpiY / 96);

            // The appearance passed in replaces the stored one before PaintBackground runs,
            // because the colour choice there reads it. Later PaintBackground calls reuse this
            // last value.
            this.appearance = appearance;
            // first draw the gray gradient as the background
            PaintBackground(g, r);

            Rectangle origRect = r;
            r = rectTextIn;

            if (pressed && pictDown != null)
            {
                w = pictDown.Width;
                h = pictDown.Height;
                bmpDraw = pictDown;
            }
            else if (pictUp != null)
            {
                w = pictUp.Width;
                h = pictUp.Height;
                bmpDraw = pictUp;
            }
            // A 2-pixel gap separates the picture from the text and the edges only when a picture
            // will be drawn.
            int xOffSet = (bmpDraw != null ? 2 : 0);
            if (drawText != null && drawText.Length > 0 && r.Width > 0)
            {
                if (wordWrap)
                {
                    drawFormat = new StringFormat();
                }
                else
                {
                    drawFormat = new StringFormat(StringFormatFlags.NoWrap);
                }

                drawFormat.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;

                if (halign == HorizontalAlignment.Center)
                {
                    drawFormat.LineAlignment = StringAlignment.Center;
                }
                else if (halign == HorizontalAlignment.Right)
                {
                    drawFormat.LineAlignment = StringAlignment.Far;
                }
                if (appearance.RightToLeft)
                    drawFormat.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
                drawFormat.HotkeyPrefix = prefix;

                RectangleF layoutRect;
                // The && binds tighter than ||, so Right alignment takes this branch even with no
                // picture (w is 0 then), and Left only takes it when there is a picture.
                if (w > 0 && nAlign == ButtonTextAlign.TextRightPictLeft || nAlign == ButtonTextAlign.TextLeftPictRight)
                {
                    // Side-by-side layouts narrow the measuring box by the picture width, a gap on
                    // each side and the shadow on both edges. For example, a 100-wide text area
                    // with a 16-wide picture and shadow 1 leaves 100 - 16 - 4 - 2 = 78 for the
                    // text.
                    layoutRect = new RectangleF(0, 0, r.Width - w - 2 * xOffSet - 2 * shadowSize, r.Height - 2 * shadowSize);
                }
                else if (w > 0)
                {
                    // Stacked layouts (Above or Below) keep the full width minus the shadows and
                    // take the picture height and gaps out of the height instead.
                    layoutRect = new RectangleF(0, 0, r.Width - 2 * shadowSize, r.Height - h - 2 * xOffSet - 2 * shadowSize);
                }
                else
                {
                    layoutRect = new RectangleF(0, 0, r.Width - 2 * shadowSize, r.Height - 2 * shadowSize);
                }

                var drawTextArgs = new FarPoint.Win.Text.DrawTextArgs(g, drawText, font, Color.Empty, layoutRect)
                {
                    HorizontalAlignment = halign,
                    VerticalAlignment = valign,
                    TextOrientation = textOrientation,
					WordWrap = wordWrap,
                    HotkeyPrefix = prefix,
                    RotationAngle = this.TextRotationAngle,
                    RightToLeft = appearance.RightToLeft,
                };

                SizeF textSize = FarPoint.Win.Text.TextHelper.Measure(drawTextArgs);
                textWidth = textSize.Width;
                textHeight = textSize.Height;
            }
            else
            {
                textWidth = 0;
                textHeight = 0;
            }

            // When the text rectangle is the whole header, the shadow band is excluded from both
            // sides. When PaintCell has already narrowed it for filter or sort buttons, a fixed
            // 2-pixel inset is used instead and the shadow size is ignored.
            if (origRect == rectTextIn) 
            { 
                r.Inflate(-2 * shadowSize, -2 * shadowSize);
            }
            else 
            {
                r.X += 2;
                r.Y += 2;
                r.Width -= 2;
                r.Height -= 4;  
            }
            switch (nAlign)
            {
                case ButtonTextAlign.TextRightPictLeft:
                    picX = r.X + xOffSet;
                    textX = picX + w + xOffSet;
                    // The bar is the union of picture and text. Each is centred vertically inside
                    // it, so a 16-high picture beside 12-high text puts the text 2 pixels lower
                    // than the picture.
                    barHeight = Math.Max(h, textHeight);
                    picY = r.Y + (barHeight - h) / 2;
                    textY = r.Y + (barHeight - textHeight) / 2;
                    barWidth = textWidth + w + xOffSet;
                    break;
                case ButtonTextAlign.TextLeftPictRight:
                    textX = r.X;
                    picX = textX + textWidth + xOffSet;
                    // Right alignment puts the text at the left edge of the content box and the
                    // picture after it, separated by the 2-pixel gap when a picture exists.
                    barHeight = Math.Max(h, textHeight);
                    picY = r.Y + (barHeight - h) / 2;
                    textY = r.Y + (barHeight - textHeight) / 2;
                    barWidth = textWidth + w + xOffSet;
                    break;
                // Above places the text first with no leading gap, while Below starts the picture
                // after one gap. The bar height is the same in both cases.
                case ButtonTextAlign.TextTopPictBottom:
                    textY = r.Y;
                    picY = textY + textHeight + xOffSet;
                    barWidth = Math.Max(w, textWidth);
                    picX = r.X + (barWidth - w) / 2;
                    textX = r.X + (barWidth - textWidth) / 2;
                    barHeight = h + textHeight + xOffSet;
                    break;
                case ButtonTextAlign.TextBottomPictTop:
                    picY = r.Y + xOffSet;
                    textY = picY + h + xOffSet;
                    barWidth = Math.Max(w, textWidth);
                    picX = r.X + (barWidth - w) / 2;
                    textX = r.X + (barWidth - textWidth) / 2;
                    barHeight = h + textHeight + xOffSet;
                    break;
            }

            // The bar is then shifted as a whole inside the content box. Centre moves it by half
            // the spare width, so a 60-wide bar in an 80-wide box moves right by 10.
            if (halign == HorizontalAlignment.Center)
            {
                picX = picX + (r.Width - barWidth) / 2;
                textX = textX + (r.Width - barWidth) / 2;
            }
            else if (halign == HorizontalAlignment.Right)
            {
                picX = picX + r.Width - barWidth;
                textX = textX + r.Width - barWidth;
            }

            if (valign == VerticalAlignment.Center)
            {
                picY = picY + (r.Height - barHeight) / 2;
                textY = textY + (r.Height - barHeight) / 2;
            }
            else if (valign == VerticalAlignment.Bottom)
            {
                picY = picY + r.Height - barHeight;
                textY = textY + r.Height - barHeight;
            }
            // This inflate undoes the shadow inset from the branch above. After the fixed 2-pixel
            // branch it widens r instead. Only r.Height is read later, as DrawRectHeight, until r
            // is reset to origRect.
            r.Inflate(2 * shadowSize, 2 * shadowSize);

            if (bmpDraw != null)
            {
                // draw the gradient first and then the bitmap to show on top of it
                RectangleF picRect = new RectangleF((int)picX, (int)picY, (int)w, (int)h);

                // A grayscale copy is created only for drawing and is disposed afterwards. The
                // caller's image is never disposed.
                Image image = appearance.IsGrayscale ? ElementWindowless.ToGrayscale(bmpDraw) : bmpDraw;
                // The lock is taken on the source image, so other painters that share the same
                // picture do not draw it at the same time.
                lock (bmpDraw)
                {
                    g.DrawImage(image, picRect);
                }
                if (appearance.IsGrayscale)
                {
                    image.Dispose();
                }

                // then draw the header text
            }
            if (drawText != null && drawText.Length > 0)
            {
                if (pressed)
                {
                    // Pressed headers draw their text one pixel down and to the right to look
                    // pushed in.
                    textX++;
                    textY++;
                }
                RectangleF drawRect = new RectangleF(textX, textY, textWidth, textHeight);
                // Text that contains a newline but does not end with one gets a trailing newline,
                // so a single wrapped line aligns vertically like a multi-line block.
                int newLineIndex = drawText.IndexOf("\n");
                // for the issue that a string has newline at the end but just 1 line so that vertical alignment is fault
                if ((newLineIndex != -1) && !(drawText.EndsWith("\n"))) drawText = drawText + "\n";

                //adjust the top edge and bottom edge of drawRect by cellmargin
                double textRotationAngle = this.TextRotationAngle;

                // Cell padding shrinks the measured rectangle, scaled by the zoom factor. It can
                // collapse to empty, and in that case no text is drawn.
                if (!appearance.CellPadding.IsEmpty)
                    drawRect = BaseCellType.GetInnerRectangle(appearance.CellPadding, Rectangle.Round(drawRect), zoomFactor);

                if (drawRect != Rectangle.Empty)
                {
                    var drawTextArgs = new FarPoint.Win.Text.DrawTextArgs(g, drawText, font, Color.Empty, RectangleF.Empty)
                    {
                        HorizontalAlignment = halign,
                        TextOrientation = textOrientation,
						WordWrap = wordWrap,
                        HotkeyPrefix = prefix,
                        DrawRectHeight = r.Height,
                        RotationAngle = textRotationAngle,
                        RightToLeft = appearance.RightToLeft,
                        KeepNewline = true
                    };

                    // A locked header first draws the text in the light system colour offset by
                    // one pixel, then draws the real text over it, which gives an embossed look.
                    if (bLocked)
                    {
                        drawTextArgs.ForeColor = SystemColors.ControlLightLight;
                        drawTextArgs.Rectangle = new RectangleF(drawRect.Left + 1, drawRect.Top + 1, drawRect.Width, drawRect.Height);
                        FarPoint.Win.Text.TextHelper.Draw(drawTextArgs);
                    }
                    drawTextArgs.ForeColor = foreColor;
                    drawTextArgs.Rectangle = drawRect;
                    drawTextArgs.VerticalAlignment = valign;
                    FarPoint.Win.Text.TextHelper.Draw(drawTextArgs);
                }
            }
            r = origRect;

            // finally draw shadows around the cell
            if (shadowSize > 0)
            {
                Pen penLight = new Pen(appearance.IsGrayscale ? ElementWindowless.ToGrayscale(lightColor) : lightColor);
                Pen penDark = new Pen(appearance.IsGrayscale ? ElementWindowless.ToGrayscale(darkColor) : darkColor);
                // Each shadow ring is one pixel further in. Light is on the top and left and dark
                // on the bottom and right, and the two are swapped when the header is pressed so
                // it looks sunken.
                for (int i = 1; i <= shadowSize; i++)
                {
                    g.DrawLine(pressed ? penDark : penLight, r.X + i - 1, r.Y + i - 1, r.X + r.Width - i, r.Y + i - 1);
                    g.DrawLine(pressed ? penDark : penLight, r.X + i - 1, r.Y + i - 1, r.X + i - 1, r.Y + r.Height - i);
                    g.DrawLine(pressed ? penLight : penDark, r.X + i - 1, r.Y + r.Height - i, r.X + r.Width - i, r.Y + r.Height - i);
                    g.DrawLine(pressed ? penLight : penDark, r.X + r.Width - i, r.Y + i - 1, r.X + r.Width - i, r.Y + r.Height - i);
                }
                penLight.Dispose();
                penDark.Dispose();
            }

            if (drawFormat != null)
            {
                drawFormat.Dispose();
            }
        }

        public override void PaintCell(Graphics g, Rectangle r, Appearance appearance, object value, bool isSelected, bool isLocked, float zoomFactor)
        {
            string text = (value != null) ? value.ToString() : "";
            // The clip is limited to the cell and restored afterwards, so nothing the header or
            // its indicators draw spills into neighbouring cells.
            GraphicsState state = g.Save();
            g.IntersectClip(r);
            Font drawFont = appearance.Font;
            // A scaled font is created only when zoomed, and it is disposed at the end only in
            // that case, so the appearance's own font is never disposed.
            if (zoomFactor != 1)
                drawFont = FontScaler.Scale(drawFont, zoomFactor);

            Color backColor = appearance.BackColor;
            Color foreColor = appearance.ForeColor;

            if (isSelected)
            {
                if (!appearance.SelectionBackColor.IsEmpty)
                    backColor = appearance.SelectionBackColor;
                if (!appearance.SelectionForeColor.IsEmpty)
                    foreColor = appearance.SelectionForeColor;
            }

            // The filter and sort buttons each take one button width from the right of the text
            // area but are drawn only after the header. Filter is rightmost, and sort sits to its
            // left.
            int size = ColumnHeaderRenderer.GetFilterSortButtonSize(appearance.ScaleDimensionX);
            int shadowSize = 0;
            Rectangle origRect = new Rectangle(r.X, r.Y, r.Width, r.Height);
            Rectangle textRect = r;
            if (appearance.FilterState != FilterState.None)
            {
                textRect.Width -= size;
            }
            if (appearance.SortState != SortState.None)
            {
                textRect.Width -= size;
            }
            if (origRect.Width > 0)
            {
                // Locked headers ignore the gradient settings. They are drawn flat in the control
                // colour with dimmed text and no shadow.
                if (isLocked)
                {
                    backColor = SystemColors.Control;
                    foreColor = SystemColors.ControlDark;
                    DrawHeader(
                        g,
                        origRect,
                        textRect,
                        backColor, backColor, backColor, backColor,
                        this.mode,
                        foreColor,
                        drawFont,
                        ToHorizontalAlignment(appearance.HorizontalAlignment),
                        ToVerticalAlignment(appearance.VerticalAlignment),
                        false,
                        text,
                        null,
                        this.TextAlign,
                        this.TextOrientation,
                        this.WordWrap,
                        0,
                        SystemColors.ControlDark,
                        SystemColors.ControlLight,
                        this.Picture,
                        this.PictureDown,
                        isLocked,
                        this.HotkeyPrefix,
                        appearance, zoomFactor);
                }
                else
                {
                    // now draw the actual header
                    DrawHeader(
                        g,
                        origRect,
                        textRect,
                        topColor, bottomColor,
                        activeTopColor, activeBottomColor,
                        this.mode,
                        foreColor,
                        drawFont,
                        ToHorizontalAlignment(appearance.HorizontalAlignment),
                        ToVerticalAlignment(appearance.VerticalAlignment),
                        false,
                        text,
                        null,
                        this.TextAlign,
                        this.TextOrientation,
                        this.WordWrap,
                        shadowSize,
                        this.DarkColor,
                        this.LightColor,
                        this.Picture,
                        this.PictureDown,
                        isLocked,
                        this.HotkeyPrefix,
                       appearance, zoomFactor);

                }
            }
            r = origRect;
            // The indicators are centred vertically. When the header is shorter than a button they
            // sit at the top instead of above it.
            int yOffSet = r.Y + Math.Max(0, (r.Height - size) / 2);
            if (appearance.FilterState != FilterState.None)
            {
                PaintFilterIndicator(g, new Rectangle(r.X + r.Width - size, yOffSet, size, size), appearance, zoomFactor);
                r.Width -= size;
            }
            if (appearance.SortState != SortState.None)
            {
                PaintSortIndicator(g, new Rectangle(r.X + r.Width - size, yOffSet, size, size), appearance, zoomFactor);
            }

            g.Restore(state);
            if (zoomFactor != 1)
            {
                drawFont.Dispose();
                drawFont = null;
            }
        }

        #endregion

        #region ISerializeSupport Members

        bool ISerializeSupport.Serialize(XmlTextWriter xmlOut)
        {
            base.Serialize(xmlOut);
            Serializer.SerializeColor(activeBottomColor, "ActiveBottomColor", xmlOut);
            Serializer.SerializeColor(activeTopColor, "ActiveTopColor", xmlOut);
            Serializer.SerializeColor(bottomColor, "BottomColor", xmlOut);
            Serializer.SerializeEnum(mode, "Mode", xmlOut);
            Serializer.SerializeColor(selBottomColor, "SelectionBottomColor", xmlOut);
            Serializer.SerializeColor(selTopColor, "SelectionTopColor", xmlOut);
            Serializer.SerializeColor(topColor, "TopColor", xmlOut);
            return true;
        }

        bool ISerializeSupport.Deserialize(XmlNodeReader xmlIn)
        {
            base.Deserialize(xmlIn);
            bool reading = true;
            bool ingradientactivebottomcolor = false;
            bool ingradientactivetopcolor = false;
            bool ingradientbottomcolor = false;
            bool ingradientmode = false;
            bool ingradientselectionbottomcolor = false;
            bool ingradientselectiontopcolor = false;
            bool ingradienttopcolor = false;
            // The loop reads only text inside known element names and sets the matching field.
            // Unknown elements and text outside them are skipped. The reading flag is never
            // cleared, so each pass reads one more node.
            while (true)
            {
                if (reading)
                {
                    if (!xmlIn.Read())
                        break;
                }
                else
                    reading = true;
                switch (xmlIn.NodeType)
                {
                    case XmlNodeType.Element:
                        if (xmlIn.Name.Equals("ActiveBottomColor"))
                        {
                            ingradientactivebottomcolor = true;
                            continue;
                        }
                        if (xmlIn.Name.Equals("ActiveTopColor"))
                        {
                            ingradientactivetopcolor = true;
                            continue;
                        }
                        if (xmlIn.Name.Equals("BottomColor"))
                        {
                            ingradientbottomcolor = true;
                            continue;
                        }
                        if (xmlIn.Name.Equals("Mode"))
                        {
                            ingradientmode = true;
                            continue;
                        }
                        if (xmlIn.Name.Equals("SelectionBottomColor"))
                        {
                            ingradientselectionbottomcolor = true;
                            continue;
                        }
                        if (xmlIn.Name.Equals("SelectionTopColor"))
                        {
                            ingradientselectiontopcolor = true;
                            continue;
                        }
                        if (xmlIn.Name.Equals("TopColor"))
                        {
                            ingradienttopcolor = true;
                            continue;
                        }
                        continue;
                    case XmlNodeType.Text:
                        if (ingradientactivebottomcolor)
                        {
                            activeBottomColor = Serializer.DeserializeColorValue(xmlIn.Value);
                            continue;
                        }
                        if (ingradientactivetopcolor)
                        {
                            activeTopColor = Serializer.DeserializeColorValue(xmlIn.Value);
                            continue;
                        }
                        if (ingradientbottomcolor)
                        {
                            bottomColor = Serializer.DeserializeColorValue(xmlIn.Value);
                            continue;
                        }
                        if (ingradientmode)
                        {
                            mode = (LinearGradientMode)Serializer.DeserializeEnumValue(xmlIn.Value, typeof(LinearGradientMode));
                            continue;
                        }
                        if (ingradientselectionbottomcolor)
                        {
                            selBottomColor = Serializer.DeserializeColorValue(xmlIn.Value);
                            continue;
                        }
                        if (ingradientselectiontopcolor)
                        {
                            selTopColor = Serializer.DeserializeColorValue(xmlIn.Value);
                            continue;
                        }
                        if (ingradienttopcolor)
                        {
                            topColor = Serializer.DeserializeColorValue(xmlIn.Value);
                            continue;
                        }
                        continue;
                    case XmlNodeType.EndElement:
                        // Each flag is cleared only by its own end tag, so a stray end element
                        // leaves the current field open.
                        if (ingradientactivebottomcolor && xmlIn.Name.Equals("ActiveBottomColor"))
                            ingradientactivebottomcolor = false;
                        else if (ingradientactivetopcolor && xmlIn.Name.Equals("ActiveTopColor"))
                            ingradientactivetopcolor = false;
                        else if (ingradientbottomcolor && xmlIn.Name.Equals("BottomColor"))
                            ingradientbottomcolor = false;
                        else if (ingradientmode && xmlIn.Name.Equals("Mode"))
                            ingradientmode = false;
                        else if (ingradientselectionbottomcolor && xmlIn.Name.Equals("SelectionBottomColor"))
                            ingradientselectionbottomcolor = false;
                        else if (ingradientselectiontopcolor && xmlIn.Name.Equals("SelectionTopColor"))
                            ingradientselectiontopcolor = false;
                        else if (ingradienttopcolor)
                        {
                            if (xmlIn.Name.Equals("TopColor"))
                                ingradienttopcolor = false;
                        }
                        continue;
                }
            }
            return true;
        }

        #endregion
    }
    #endregion

}

internal class ThemedButton : FarPoint.Win.FpButton
{
	internal static FarPoint.Win.VisualStyleTheme SharedTheme
	{
		get
		{
			// Every instance exposes the same static theme that the base button keeps.
			return FarPoint.Win.FpButton.theme;
		}
	}

	public ThemedButton()
		: base()
	{
	}
}

using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Windows.Forms;
using System.Xml;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Draws the parts of the control around the sheets (the sheet tabs and their buttons, the
    /// scroll box, the split box and bar, the gray area and the range group area) in the flat look
    /// of the Office 2013/2016 skins: plain fills, one-pixel borders and no gradients.
    /// </summary>
    /// <remarks>
    /// The active sheet tab is painted in <see cref="ActiveTabBackColor"/> with its caption in
    /// <see cref="ActiveFontStyle"/>; the other tabs lie on <see cref="BackColor"/>, separated by
    /// <see cref="BorderColor"/>. The arrows of the tab strip buttons use
    /// <see cref="ArrowColorEnabled"/> or <see cref="ArrowColorDisabled"/>, a hovered or pressed
    /// button is backed with <see cref="ButtonTaptripActiveColor"/>.
    /// </remarks>
    [Serializable, TypeConverter(typeof(InterfaceRendererConverter))]
    public class FlatInterfaceRenderer : IInterfaceRenderer, ISerializeSupport, ITabStripLayout, IEnhancedInterfaceRenderer, ICloneable
    {
        /// <summary>Reference DPI of the sizes below.</summary>
        private const float DesignDpi = 96f;

        /// <summary>Horizontal room between the caption of a tab and its sides, at 96 DPI.</summary>
        private const int TabTextMargin = 6;

        private Color backColor = Color.FromArgb(241, 241, 241);
        private Color foreColor = Color.FromArgb(68, 68, 68);
        private Color borderColor = Color.FromArgb(171, 171, 171);
        private Color activeTabBackColor = Color.White;
        private Color activeTabForeColor = Color.FromArgb(33, 115, 70);
        private Color arrowColorEnabled = Color.FromArgb(68, 68, 68);
        private Color arrowColorDisabled = Color.FromArgb(198, 198, 198);
        private Color buttonNormalColor = Color.FromArgb(119, 119, 119);
        private Color buttonTaptripActiveColor = Color.FromArgb(210, 210, 210);
        private Color grayAreaColor = Color.FromArgb(241, 241, 241);
        private Color rangeGroupBackgroundColor = Color.FromArgb(241, 241, 241);
        private Color rangeGroupButtonBackColor = Color.White;
        private Color rangeGroupButtonForeColor = Color.FromArgb(68, 68, 68);
        private Color rangeGroupLineColor = Color.FromArgb(68, 68, 68);
        private Color splitBarBackgroundColor = Color.FromArgb(171, 171, 171);
        private Color splitBoxBackgroundColor = Color.FromArgb(241, 241, 241);
        private Color splitBoxBorderColor = Color.FromArgb(171, 171, 171);
        private FontStyle activeFontStyle = FontStyle.Bold;
        private Padding tabPadding;

        /// <summary>
        /// Initializes a new instance of the <see cref="FlatInterfaceRenderer"/> class with the colours
        /// of the Office 2016 look.
        /// </summary>
        public FlatInterfaceRenderer()
        {
        }

        #region Colours

        /// <summary>Gets or sets the colour of the tab strip, the scroll box and the inactive sheet tabs.</summary>
        [Category("Appearance"), NotifyParentProperty(true)]
        public Color BackColor
        {
            get { return backColor; }
            set { backColor = value; }
        }

        /// <summary>Gets or sets the colour of the captions of the inactive sheet tabs.</summary>
        [Category("Appearance"), NotifyParentProperty(true)]
        public Color ForeColor
        {
            get { return foreColor; }
            set { foreColor = value; }
        }

        /// <summary>Gets or sets the colour of the lines between the tabs and around the tab strip.</summary>
        [Category("Appearance"), NotifyParentProperty(true)]
        public Color BorderColor
        {
            get { return borderColor; }
            set { borderColor = value; }
        }

        /// <summary>Gets or sets the colour of the active sheet tab.</summary>
        [Category("Appearance"), NotifyParentProperty(true)]
        public Color ActiveTabBackColor
        {
            get { return activeTabBackColor; }
            set { activeTabBackColor = value; }
        }

        /// <summary>Gets or sets the colour of the caption and the underline of the active sheet tab.</summary>
        [Category("Appearance"), NotifyParentProperty(true)]
        public Color ActiveTabForeColor
        {
            get { return activeTabForeColor; }
            set { activeTabForeColor = value; }
        }

        /// <summary>Gets or sets the colour of the arrows of the enabled tab strip buttons.</summary>
        [Category("Appearance"), NotifyParentProperty(true)]
        public Color ArrowColorEnabled
        {
            get { return arrowColorEnabled; }
            set { arrowColorEnabled = value; }
        }

        /// <summary>Gets or sets the colour of the arrows of the disabled tab strip buttons.</summary>
        [Category("Appearance"), NotifyParentProperty(true)]
        public Color ArrowColorDisabled
        {
            get { return arrowColorDisabled; }
            set { arrowColorDisabled = value; }
        }

        /// <summary>Gets or sets the colour of the new-sheet button and the ellipsis buttons.</summary>
        [Category("Appearance"), NotifyParentProperty(true)]
        public Color ButtonNormalColor
        {
            get { return buttonNormalColor; }
            set { buttonNormalColor = value; }
        }

        /// <summary>Gets or sets the colour behind a hovered or pressed tab strip button.</summary>
        [Category("Appearance"), NotifyParentProperty(true)]
        public Color ButtonTaptripActiveColor
        {
            get { return buttonTaptripActiveColor; }
            set { buttonTaptripActiveColor = value; }
        }

        /// <summary>Gets or sets the colour of the area past the last row and column.</summary>
        [Category("Appearance"), NotifyParentProperty(true)]
        public Color GrayAreaColor
        {
            get { return grayAreaColor; }
            set { grayAreaColor = value; }
        }

        /// <summary>Gets or sets the colour of the range group area.</summary>
        [Category("Appearance"), NotifyParentProperty(true)]
        public Color RangeGroupBackgroundColor
        {
            get { return rangeGroupBackgroundColor; }
            set { rangeGroupBackgroundColor = value; }
        }

        /// <summary>Gets or sets the colour of the range group buttons and level boxes.</summary>
        [Category("Appearance"), NotifyParentProperty(true)]
        public Color RangeGroupButtonBackColor
        {
            get { return rangeGroupButtonBackColor; }
            set { rangeGroupButtonBackColor = value; }
        }

        /// <summary>Gets or sets the colour of the signs, numbers and borders of the range group buttons.</summary>
        [Category("Appearance"), NotifyParentProperty(true)]
        public Color RangeGroupButtonForeColor
        {
            get { return rangeGroupButtonForeColor; }
            set { rangeGroupButtonForeColor = value; }
        }

        /// <summary>Gets or sets the colour of the range group lines.</summary>
        [Category("Appearance"), NotifyParentProperty(true)]
        public Color RangeGroupLineColor
        {
            get { return rangeGroupLineColor; }
            set { rangeGroupLineColor = value; }
        }

        /// <summary>Gets or sets the colour of the split bar.</summary>
        [Category("Appearance"), NotifyParentProperty(true)]
        public Color SplitBarBackgroundColor
        {
            get { return splitBarBackgroundColor; }
            set { splitBarBackgroundColor = value; }
        }

        /// <summary>Gets or sets the colour of the split box.</summary>
        [Category("Appearance"), NotifyParentProperty(true)]
        public Color SplitBoxBackgroundColor
        {
            get { return splitBoxBackgroundColor; }
            set { splitBoxBackgroundColor = value; }
        }

        /// <summary>Gets or sets the colour of the border of the split box.</summary>
        [Category("Appearance"), NotifyParentProperty(true)]
        public Color SplitBoxBorderColor
        {
            get { return splitBoxBorderColor; }
            set { splitBoxBorderColor = value; }
        }

        /// <summary>Gets or sets the font style of the caption of the active sheet tab.</summary>
        [Category("Appearance"), DefaultValue(FontStyle.Bold), NotifyParentProperty(true)]
        public FontStyle ActiveFontStyle
        {
            get { return activeFontStyle; }
            set { activeFontStyle = value; }
        }

        #endregion

        #region IInterfaceRenderer

        /// <summary>Paints the scroll box (the square where the two scroll bars meet).</summary>
        public virtual void PaintScrollBox(Graphics g, int x, int y, int width, int height)
        {
            if (width <= 0 || height <= 0)
                return;
            Fill(g, backColor, x, y, width, height);
        }

        /// <summary>Paints the background of the tab strip, with its border on the side of the sheet.</summary>
        public virtual void PaintTabStripBackground(Graphics g, int x, int y, int width, int height, TabStripPlacement placement)
        {
            if (width <= 0 || height <= 0)
                return;
            Fill(g, backColor, x, y, width, height);
            using (Pen pen = new Pen(borderColor))
            {
                int lineY = placement == TabStripPlacement.Top ? y + height - 1 : y;
                g.DrawLine(pen, x, lineY, x + width - 1, lineY);
            }
        }

        /// <summary>Paints a sheet tab: the active one raised in the active colour and underlined, the others flat.</summary>
        public virtual void PaintSheetTab(Graphics g, int sheet, string text, int x, int y, int width, int height, bool mouseOver, bool focused, TabStripPlacement placement, bool isLeftToRight, bool enabled, Font font, Font activeFont)
        {
            if (width <= 0 || height <= 0)
                return;
            bool top = placement == TabStripPlacement.Top;
            Color face = focused ? activeTabBackColor : (mouseOver && enabled ? buttonTaptripActiveColor : backColor);
            Fill(g, face, x, y, width, height);
            using (Pen pen = new Pen(borderColor))
            {
                // The separators on both sides; the active tab has no border towards the sheet.
                g.DrawLine(pen, x, y, x, y + height - 1);
                g.DrawLine(pen, x + width - 1, y, x + width - 1, y + height - 1);
                if (!focused)
                {
                    int lineY = top ? y + height - 1 : y;
                    g.DrawLine(pen, x, lineY, x + width - 1, lineY);
                }
            }
            if (focused)
            {
                // The underline of the active tab, on the side away from the sheet.
                int thickness = Math.Max(2, (int)Math.Round(2 * g.DpiY / DesignDpi));
                Fill(g, activeTabForeColor, x + 1, top ? y : y + height - thickness, Math.Max(0, width - 2), thickness);
            }
            if (string.IsNullOrEmpty(text))
                return;
            Font baseFont = font ?? SystemFonts.DefaultFont;
            Font textFont = null;
            bool disposeFont = false;
            if (focused && enabled)
            {
                if (activeFont != null)
                    textFont = activeFont;
                else
                {
                    textFont = new Font(baseFont, activeFontStyle);
                    disposeFont = true;
                }
            }
            else
                textFont = baseFont;
            try
            {
                Color textColor = !enabled ? arrowColorDisabled : (focused ? activeTabForeColor : foreColor);
                Rectangle textBounds = Rectangle.Round(((ITabStripLayout)this).MeasureTabText(g, sheet, text, x, y, width, height, mouseOver, focused, placement, isLeftToRight, enabled, textFont, textFont));
                TextFormatFlags flags = TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix;
                if (!isLeftToRight)
                    flags |= TextFormatFlags.RightToLeft;
                TextRenderer.DrawText(g, text, textFont, textBounds, textColor, flags);
            }
            finally
            {
                if (disposeFont)
                    textFont.Dispose();
            }
        }

        /// <summary>Paints a sheet tab cut by the edge of the tab strip.</summary>
        public virtual void PaintSheetTabPartial(Graphics g, int sheet, string text, int x, int y, int width, int height, bool mouseOver, bool focused, TabStripPlacement placement, bool isLeftToRight, bool enabled, Font font, Font activeFont)
        {
            PaintSheetTab(g, sheet, text, x, y, width, height, mouseOver, focused, placement, isLeftToRight, enabled, font, activeFont);
        }

        /// <summary>Paints the new-sheet tab: a plus sign in a circle.</summary>
        public virtual void PaintSpecialSheetTab(Graphics g, int x, int y, int width, int height, bool mouseOver, TabStripPlacement placement, bool isLeftToRight, bool enabled, Font font, Font activeFont)
        {
            PaintSpecialSheetTab(g, x, y, width, height, mouseOver, placement, isLeftToRight, enabled, font, activeFont, null);
        }

        /// <summary>Paints the new-sheet tab with <paramref name="newSheetImage"/>, or a plus sign in a circle when it is null.</summary>
        public virtual void PaintSpecialSheetTab(Graphics g, int x, int y, int width, int height, bool mouseOver, TabStripPlacement placement, bool isLeftToRight, bool enabled, Font font, Font activeFont, Image newSheetImage)
        {
            if (width <= 0 || height <= 0)
                return;
            Fill(g, backColor, x, y, width, height);
            if (newSheetImage != null)
            {
                float scale = g.DpiX / DesignDpi;
                int w = Math.Min(width, (int)(newSheetImage.Width * scale));
                int h = Math.Min(height, (int)(newSheetImage.Height * scale));
                g.DrawImage(newSheetImage, new Rectangle(x + (width - w) / 2, y + (height - h) / 2, w, h));
                return;
            }
            int size = Math.Min(Math.Min(width, height) - 4, (int)(14 * g.DpiX / DesignDpi));
            if (size < 4)
                return;
            Rectangle circle = new Rectangle(x + (width - size) / 2, y + (height - size) / 2, size, size);
            Color color = !enabled ? arrowColorDisabled : (mouseOver ? activeTabForeColor : buttonNormalColor);
            SmoothingMode mode = g.SmoothingMode;
            g.SmoothingMode = SmoothingMode.AntiAlias;
            using (Pen pen = new Pen(color, Math.Max(1f, g.DpiX / DesignDpi)))
            {
                g.DrawEllipse(pen, circle);
                int arm = size / 4;
                int cx = circle.X + size / 2;
                int cy = circle.Y + size / 2;
                g.DrawLine(pen, cx - arm, cy, cx + arm, cy);
                g.DrawLine(pen, cx, cy - arm, cx, cy + arm);
            }
            g.SmoothingMode = mode;
        }

        /// <summary>Paints a tab strip button: an arrow (with a bar for the first and last sheet), or an ellipsis for the buttons of the hidden tabs.</summary>
        public virtual void PaintButton(Graphics g, int x, int y, int width, int height, TabStripButton button, bool mouseOver, bool pressed, bool isLeftToRight, bool enabled)
        {
            if (width <= 0 || height <= 0)
                return;
            Color face = enabled && (mouseOver || pressed) ? (pressed ? ControlPaint.Dark(buttonTaptripActiveColor, 0.05f) : buttonTaptripActiveColor) : backColor;
            Fill(g, face, x, y, width, height);
            Color color = enabled ? arrowColorEnabled : arrowColorDisabled;
            // The arrows point the other way in right-to-left layout.
            bool pointLeft;
            bool bar;
            switch (button)
            {
                case TabStripButton.Home:
                    pointLeft = true; bar = true; break;
                case TabStripButton.Previous:
                    pointLeft = true; bar = false; break;
                case TabStripButton.Next:
                    pointLeft = false; bar = false; break;
                case TabStripButton.End:
                    pointLeft = false; bar = true; break;
                case TabStripButton.PrevHiddenSheet:
                case TabStripButton.NextHiddenSheet:
                    PaintEllipsis(g, x, y, width, height, enabled ? buttonNormalColor : arrowColorDisabled);
                    return;
                default:
                    return;
            }
            if (!isLeftToRight)
                pointLeft = !pointLeft;
            float scale = g.DpiY / DesignDpi;
            int arrow = Math.Max(2, Math.Min(Math.Min(width, height) / 3, (int)(4 * scale)));
            int cx = x + width / 2;
            int cy = y + height / 2;
            using (SolidBrush brush = new SolidBrush(color))
            {
                Point[] triangle = pointLeft
                    ? new Point[] { new Point(cx - arrow / 2, cy), new Point(cx + arrow / 2, cy - arrow), new Point(cx + arrow / 2, cy + arrow) }
                    : new Point[] { new Point(cx + arrow / 2, cy), new Point(cx - arrow / 2, cy - arrow), new Point(cx - arrow / 2, cy + arrow) };
                g.FillPolygon(brush, triangle);
                if (bar)
                {
                    int barX = pointLeft ? cx - arrow / 2 - 2 : cx + arrow / 2 + 1;
                    g.FillRectangle(brush, barX, cy - arrow, 1, 2 * arrow + 1);
                }
            }
        }

        /// <summary>Paints the area past the last row and column of the sheet.</summary>
        public virtual void PaintGrayArea(Graphics g, int x, int y, int width, int height)
        {
            if (width <= 0 || height <= 0)
                return;
            Fill(g, grayAreaColor, x, y, width, height);
        }

        /// <summary>Paints a split box, with a one-pixel border.</summary>
        public virtual void PaintSplitBox(Graphics g, int x, int y, int width, int height)
        {
            if (width <= 0 || height <= 0)
                return;
            Fill(g, splitBoxBackgroundColor, x, y, width, height);
            if (width > 1 && height > 1)
            {
                using (Pen pen = new Pen(splitBoxBorderColor))
                    g.DrawRectangle(pen, x, y, width - 1, height - 1);
            }
        }

        /// <summary>Paints a split bar.</summary>
        public virtual void PaintSplitBar(Graphics g, int x, int y, int width, int height)
        {
            if (width <= 0 || height <= 0)
                return;
            Fill(g, splitBarBackgroundColor, x, y, width, height);
        }

        /// <summary>Paints the square where a row split bar crosses a column split bar.</summary>
        public virtual void PaintSplitBarCrossover(Graphics g, int x, int y, int width, int height)
        {
            PaintSplitBar(g, x, y, width, height);
        }

        /// <summary>Paints the range group area.</summary>
        public virtual void PaintRangeGroupArea(Graphics g, int x, int y, int width, int height)
        {
            if (width <= 0 || height <= 0)
                return;
            Fill(g, rangeGroupBackgroundColor, x, y, width, height);
        }

        /// <summary>Paints a level box of the range group area: the level number in a bordered box.</summary>
        public virtual void PaintRangeGroupLevelBox(Graphics g, int x, int y, int width, int height, int groupLevel, bool rowGroup, bool isLeftToRight)
        {
            if (width <= 0 || height <= 0)
                return;
            Fill(g, rangeGroupButtonBackColor, x, y, width, height);
            using (Pen pen = new Pen(rangeGroupButtonForeColor))
                g.DrawRectangle(pen, x, y, width, height);
            TextFormatFlags flags = TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine | TextFormatFlags.NoPrefix;
            if (!isLeftToRight)
                flags |= TextFormatFlags.RightToLeft;
            TextRenderer.DrawText(g, groupLevel.ToString(CultureInfo.CurrentCulture), SystemFonts.DefaultFont, new Rectangle(x, y, width, height), rangeGroupButtonForeColor, flags);
        }

        /// <summary>Paints a range group button: a minus sign, or a plus sign when the group is collapsed.</summary>
        public virtual void PaintRangeGroupButton(Graphics g, int x, int y, int width, int height, GroupState groupState, bool rowGroup, bool isLeftToRight)
        {
            if (width <= 0 || height <= 0)
                return;
            Fill(g, rangeGroupButtonBackColor, x, y, width, height);
            using (Pen border = new Pen(rangeGroupButtonForeColor))
                g.DrawRectangle(border, x, y, width, height);
            using (Pen pen = new Pen(rangeGroupButtonForeColor, 1))
            {
                int cx = x + width / 2;
                int cy = y + height / 2;
                int arm = Math.Max(1, width / 4);
                g.DrawLine(pen, cx - arm, cy, cx + arm, cy);
                if (groupState == GroupState.Collapsed || groupState == GroupState.PartCollapsed)
                {
                    arm = Math.Max(1, height / 4);
                    g.DrawLine(pen, cx, cy - arm, cx, cy + arm);
                }
            }
        }

        /// <summary>Paints a range group line.</summary>
        public virtual void PaintRangeGroupLine(Graphics g, Point startPoint, Point endPoint)
        {
            using (Pen pen = new Pen(rangeGroupLineColor, 1))
                g.DrawLine(pen, startPoint, endPoint);
        }

        /// <summary>Paints the dot at the end of a group without a parent (a square of 2 pixels at 96 DPI).</summary>
        public virtual void PaintRangeGroupPoint(Graphics g, Point point)
        {
            int size = (int)Math.Ceiling(2 * g.DpiX / DesignDpi);
            using (SolidBrush brush = new SolidBrush(rangeGroupLineColor))
                g.FillRectangle(brush, new Rectangle(point, new Size(size, size)));
        }

        #endregion

        #region ITabStripLayout

        /// <summary>
        /// Gets the bounds of the caption of a tab: the text measured in the font it is painted with,
        /// centred in the tab less its margins and <see cref="ITabStripLayout.TabPadding"/>.
        /// </summary>
        RectangleF ITabStripLayout.MeasureTabText(Graphics g, int tabIndex, string text, int x, int y, int width, int height, bool mouseOver, bool focused, TabStripPlacement placement, bool isLeftToRight, bool enabled, Font font, Font activeFont)
        {
            Font textFont = (focused && enabled ? activeFont : font) ?? SystemFonts.DefaultFont;
            int margin = (int)(TabTextMargin * g.DpiX / DesignDpi);
            Rectangle room = new Rectangle(x + margin + tabPadding.Left, y + tabPadding.Top, Math.Max(0, width - 2 * margin - tabPadding.Horizontal), Math.Max(0, height - tabPadding.Vertical));
            Size size = string.IsNullOrEmpty(text) ? Size.Empty : TextRenderer.MeasureText(g, text, textFont, room.Size, TextFormatFlags.SingleLine | TextFormatFlags.NoPrefix);
            int w = Math.Min(size.Width, room.Width);
            int h = Math.Min(size.Height, room.Height);
            return new RectangleF(room.X + (room.Width - w) / 2, room.Y + (room.Height - h) / 2, w, h);
        }

        /// <summary>Gets or sets the room kept around the caption of a tab.</summary>
        Padding ITabStripLayout.TabPadding
        {
            get { return tabPadding; }
            set { tabPadding = value; }
        }

        #endregion

        #region ISerializeSupport

        /// <summary>Writes the colours and the active font style.</summary>
        bool ISerializeSupport.Serialize(XmlTextWriter w)
        {
            Serializer.SerializeColor(backColor, "BackColor", w);
            Serializer.SerializeColor(foreColor, "ForeColor", w);
            Serializer.SerializeColor(borderColor, "BorderColor", w);
            Serializer.SerializeColor(activeTabBackColor, "ActiveTabBackColor", w);
            Serializer.SerializeColor(activeTabForeColor, "ActiveTabForeColor", w);
            Serializer.SerializeColor(arrowColorEnabled, "ArrowColorEnabled", w);
            Serializer.SerializeColor(arrowColorDisabled, "ArrowColorDisabled", w);
            Serializer.SerializeColor(buttonNormalColor, "ButtonNormalColor", w);
            Serializer.SerializeColor(buttonTaptripActiveColor, "ButtonTaptripActiveColor", w);
            Serializer.SerializeColor(grayAreaColor, "GrayAreaColor", w);
            Serializer.SerializeColor(rangeGroupBackgroundColor, "RangeGroupBackgroundColor", w);
            Serializer.SerializeColor(rangeGroupButtonBackColor, "RangeGroupButtonBackColor", w);
            Serializer.SerializeColor(rangeGroupButtonForeColor, "RangeGroupButtonForeColor", w);
            Serializer.SerializeColor(rangeGroupLineColor, "RangeGroupLineColor", w);
            Serializer.SerializeColor(splitBarBackgroundColor, "SplitBarBackgroundColor", w);
            Serializer.SerializeColor(splitBoxBackgroundColor, "SplitBoxBackgroundColor", w);
            Serializer.SerializeColor(splitBoxBorderColor, "SplitBoxBorderColor", w);
            Serializer.SerializeEnum(activeFontStyle, "ActiveFontStyle", w);
            return true;
        }

        /// <summary>Reads what <see cref="ISerializeSupport.Serialize"/> wrote; unknown elements are skipped.</summary>
        bool ISerializeSupport.Deserialize(XmlNodeReader r)
        {
            if (r.IsEmptyElement)
                return true;
            int depth = r.Depth;
            string element = null;
            while (r.Read())
            {
                if (r.NodeType == XmlNodeType.Element)
                    element = r.Name;
                else if (r.NodeType == XmlNodeType.Text && element != null)
                    ReadValue(element, r.Value);
                else if (r.NodeType == XmlNodeType.EndElement)
                {
                    if (r.Depth <= depth)
                        break;
                    element = null;
                }
            }
            return true;
        }

        private void ReadValue(string name, string value)
        {
            switch (name)
            {
                case "BackColor": backColor = Serializer.DeserializeColorValue(value); break;
                case "ForeColor": foreColor = Serializer.DeserializeColorValue(value); break;
                case "BorderColor": borderColor = Serializer.DeserializeColorValue(value); break;
                case "ActiveTabBackColor": activeTabBackColor = Serializer.DeserializeColorValue(value); break;
                case "ActiveTabForeColor": activeTabForeColor = Serializer.DeserializeColorValue(value); break;
                case "ArrowColorEnabled": arrowColorEnabled = Serializer.DeserializeColorValue(value); break;
                case "ArrowColorDisabled": arrowColorDisabled = Serializer.DeserializeColorValue(value); break;
                case "ButtonNormalColor": buttonNormalColor = Serializer.DeserializeColorValue(value); break;
                case "ButtonTaptripActiveColor": buttonTaptripActiveColor = Serializer.DeserializeColorValue(value); break;
                case "GrayAreaColor": grayAreaColor = Serializer.DeserializeColorValue(value); break;
                case "RangeGroupBackgroundColor": rangeGroupBackgroundColor = Serializer.DeserializeColorValue(value); break;
                case "RangeGroupButtonBackColor": rangeGroupButtonBackColor = Serializer.DeserializeColorValue(value); break;
                case "RangeGroupButtonForeColor": rangeGroupButtonForeColor = Serializer.DeserializeColorValue(value); break;
                case "RangeGroupLineColor": rangeGroupLineColor = Serializer.DeserializeColorValue(value); break;
                case "SplitBarBackgroundColor": splitBarBackgroundColor = Serializer.DeserializeColorValue(value); break;
                case "SplitBoxBackgroundColor": splitBoxBackgroundColor = Serializer.DeserializeColorValue(value); break;
                case "SplitBoxBorderColor": splitBoxBorderColor = Serializer.DeserializeColorValue(value); break;
                case "ActiveFontStyle": activeFontStyle = (FontStyle)Serializer.DeserializeEnumValue(value, typeof(FontStyle)); break;
            }
        }

        #endregion

        /// <summary>Creates a copy of the renderer with the same colours.</summary>
        public virtual object Clone()
        {
            return MemberwiseClone();
        }

        /// <summary>Returns the name of the renderer.</summary>
        public override string ToString()
        {
            return "FlatInterfaceRenderer";
        }

        /// <summary>Fills a rectangle with a colour (nothing for an empty colour).</summary>
        protected static void Fill(Graphics g, Color color, int x, int y, int width, int height)
        {
            if (color.IsEmpty || width <= 0 || height <= 0)
                return;
            using (SolidBrush brush = new SolidBrush(color))
                g.FillRectangle(brush, x, y, width, height);
        }

        private static void PaintEllipsis(Graphics g, int x, int y, int width, int height, Color color)
        {
            int dot = Math.Max(1, (int)Math.Round(2 * g.DpiX / DesignDpi));
            int gap = dot;
            int total = 3 * dot + 2 * gap;
            int left = x + (width - total) / 2;
            int top = y + (height - dot) / 2;
            using (SolidBrush brush = new SolidBrush(color))
            {
                for (int i = 0; i < 3; i++)
                    g.FillRectangle(brush, left + i * (dot + gap), top, dot, dot);
            }
        }
    }
}

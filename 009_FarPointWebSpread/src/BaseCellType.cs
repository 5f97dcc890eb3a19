/*
 * Holds the shared base for spreadsheet cell types, which render a cell as an HTML control, export
 * it to PDF, format and parse values, and clone itself. Web rendering goes through the abstract
 * PaintCell and GetEditorControl overloads, which derived types implement and which can use
 * ApplyStyleTo to copy alignment, colors, font and padding onto a table cell. PDF export goes
 * through the virtual PaintCell overload: FormatForPdf turns the value into text, RemoveNoHtmlText
 * flattens line breaks for single-line types, DrawBackgroundImage fills the background, and the
 * text is drawn with a StringFormat from MakeStringFormat. GetPreferredSize measures that same
 * text through GetStringSize, so measured size and drawn text agree.
 */
namespace FarPoint.Web.Spread
{
    using FarPoint.Web.Spread.Editor;
    using FarPoint.Web.Spread.Renderer;
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Drawing;
    using System.IO;
    using System.Reflection;
    using System.Runtime.Serialization;
    using System.Runtime.Serialization.Formatters.Binary;
    using System.Web.UI;
    using System.Web.UI.WebControls;

    [Serializable]
    public abstract class BaseCellType : ICellType, IEditor, IRenderer, Renderer.IFormatter, ICloneable, IPdfSupport
    {
        // Methods
        protected BaseCellType()
        {
        }

        public abstract Control GetEditorControl(string id, TableCell parent, Appearance style, Inset margin, object value, bool upperLevel);
        public abstract Control PaintCell(string id, TableCell parent, Appearance style, Inset margin, object value, bool upperLevel);
        /// <summary>
        /// Copies only the Appearance properties that IsDefined reports as set, so unset ones keep
        /// whatever the cell already inherits. With upperLevel true, the fore color uses the
        /// ForeColor property and the back color also gets a bgColor attribute; otherwise the fore
        /// color goes in as an inline CSS color. Padding is written only for margin sides greater
        /// than zero. The background image step runs even when style is null, but both steps need a
        /// non-null cell.
        /// </summary>
        protected void ApplyStyleTo(TableCell tc, Appearance style, Inset margin, bool upperLevel)
        {
            string backgroundImageUrlInner = this.BackgroundImageUrlInner;
            if ((backgroundImageUrlInner != null) && (backgroundImageUrlInner.Length > 0))
            {
                if (tc != null)
                {
                    tc.Attributes.CssStyle.Add("background-image", "url(" + backgroundImageUrlInner + ")");
                    tc.Attributes.Add("bgImg", "url(" + backgroundImageUrlInner + ")");
                }
            }
            if ((style != null) && (tc != null))
            {
                if (style.IsDefined(AppearanceProperty.HorizontalAlign))
                {
                    tc.HorizontalAlign = style.HorizontalAlign;
                }
                if (style.IsDefined(AppearanceProperty.VerticalAlign))
                {
                    tc.VerticalAlign = style.VerticalAlign;
                }
                if (style.IsDefined(AppearanceProperty.ForeColor))
                {
                    if (upperLevel)
                    {
                        tc.ForeColor = style.ForeColor;
                    }
                    else
                    {
                        tc.Style.Add("color", RalraNo.GetColorValue(style.ForeColor));
                    }
                }
                if (style.IsDefined(AppearanceProperty.BackColor))
                {
                    if (upperLevel)
                    {
                        tc.Attributes.Add("bgColor", RalraNo.GetColorValue(style.BackColor));
                    }
                    tc.Style.Add("background-color", RalraNo.GetColorValue(style.BackColor));
                }
                if (style.IsDefined(AppearanceProperty.Font))
                {
                    tc.Font.CopyFrom(style.Font);
                }
                if (margin != null)
                {
                    if (margin.Top > 0)
                    {
                        tc.Attributes.CssStyle.Add("padding-top", margin.Top.ToString() + "px");
                    }
                    if (margin.Right > 0)
                    {
                        tc.Attributes.CssStyle.Add("padding-right", margin.Right.ToString() + "px");
                    }
                    if (margin.Bottom > 0)
                    {
                        tc.Attributes.CssStyle.Add("padding-bottom", margin.Bottom.ToString() + "px");
                    }
                    if (margin.Left > 0)
                    {
                        tc.Attributes.CssStyle.Add("padding-left", margin.Left.ToString() + "px");
                    }
                }
            }
        }

        /// <summary>
        /// Returns the same instance when IsPropertyGridCopyingMe finds the caller is CopyValue on
        /// MergePropertyDescriptor. Otherwise it makes a deep copy by binary serializing into
        /// memory and reading it back, which needs the type and all its fields to be serializable.
        /// If the result is not an ICellType, it falls back to a shallow MemberwiseClone.
        /// </summary>
        public virtual object Clone()
        {
            if (IsPropertyGridCopyingMe())
            {
                return this;
            }
            BinaryFormatter formatter = new BinaryFormatter();
            MemoryStream serializationStream = new MemoryStream();
            formatter.Serialize(serializationStream, this);
            // Rewinds the stream so Deserialize reads from the first byte written.
            serializationStream.Position = 0L;
            object obj2 = formatter.Deserialize(serializationStream) as ICellType;
            if (obj2 == null)
            {
                obj2 = this.MemberwiseClone();
            }
            return obj2;
        }

        /// <summary>
        /// Null formats as an empty string; any other value uses its own ToString.
        /// </summary>
        public virtual string Format(object o)
        {
            if (o != null)
            {
                return o.ToString();
            }
            return "";
        }

        /// <summary>
        /// Returns the text unchanged, so the base type stores edited values as strings.
        /// </summary>
        public virtual object Parse(string s)
        {
            return s;
        }

        public override string ToString()
        {
            return this.GetType().Name;
        }

        /// <summary>
        /// Returns null for every value.
        /// </summary>
        public virtual string ValidateEditorValue(object value)
        {
            return null;
        }

        /// <summary>
        /// Reads the posted form field whose name is the editor id; this is null when the request
        /// did not post that field.
        /// </summary>
        public virtual object GetEditorValue(Control owner, string id)
        {
            return owner.Page.Request.Form[id] as string;
        }

        /// <summary>
        /// Measures the same text the PDF PaintCell draws, after the same line-break flattening, so
        /// the size matches what is painted.
        /// </summary>
        public virtual Size GetPreferredSize(Graphics g, Size size, Appearance appearance, object value, float zoomFactor, bool fitColumn, bool fitRow)
        {
            string s = this.FormatForPdf(value);
            s = this.RemoveNoHtmlText(s);
            return this.GetStringSize(s, size, zoomFactor, appearance);
        }

        /// <summary>
        /// Flattens text only for GeneralCellType or TextCellType instances whose Multiline is
        /// false; every other type keeps its line breaks. Each CR and each LF becomes one space, so
        /// "a\r\nb" becomes "a  b" with two spaces. Null or empty input is returned as is.
        /// </summary>
        private string RemoveNoHtmlText(string s)
        {
            bool singleLine = false;
            GeneralCellType generalCellType = this as GeneralCellType;
            if (generalCellType != null)
            {
                singleLine = !generalCellType.Multiline;
            }
            TextCellType textCellType = this as TextCellType;
            if (textCellType != null)
            {
                singleLine = !textCellType.Multiline;
            }
            if (singleLine)
            {
                if ((s == null) || (s.Length <= 0))
                {
                    return s;
                }
                return s.Replace("\r", " ").Replace("\n", " ");
            }
            return s;
        }

        /// <summary>
        /// Writes a right alignment back into appearance when none was set and the type is numeric,
        /// so the caller's Appearance is changed. The fore color defaults to black, and a locked
        /// cell uses LockForeColor when one is set. The background is drawn first so the text lands
        /// on top. Text is drawn only when it is non-empty and the rectangle has height.
        /// </summary>
        public virtual void PaintCell(PDF.PdfGraphics g, System.Drawing.RectangleF r, Appearance appearance, object value, bool isSelected, bool isLocked, float zoomFactor)
        {
            if (appearance.HorizontalAlign == System.Web.UI.WebControls.HorizontalAlign.NotSet)
            {
                appearance.HorizontalAlign = this.GetHorizontalAlignment(value);
            }
            System.Drawing.RectangleF textRect = r;
            System.Drawing.Color foreColor = appearance.ForeColor;
            if (foreColor == System.Drawing.Color.Empty)
            {
                foreColor = System.Drawing.Color.Black;
            }
            if (isLocked && !appearance.LockForeColor.IsEmpty)
            {
                foreColor = appearance.LockForeColor;
            }
            string text = this.FormatForPdf(value);
            text = this.RemoveNoHtmlText(text);
            this.DrawBackgroundImage(g, r, appearance, isLocked);
            if ((text != null) && (text.Length > 0) && (textRect.Height > 0f))
            {
                System.Drawing.Font font = PdfExport.GetFontFromFontInfo(appearance.Font, null);
                // Scales the font by the zoom, for example a 10pt font at zoom 1.5 becomes 15pt.
                if (zoomFactor != 1f)
                {
                    float emSize = font.Size * zoomFactor;
                    font = new System.Drawing.Font(font.FontFamily, emSize, font.Style);
                }
                StringFormat format = this.MakeStringFormat(appearance.HorizontalAlign, appearance.VerticalAlign);
                // MakeStringFormat always sets NoWrap, so wrapping types have to clear that flag
                // here.
                if (this.IsAllowWrap())
                {
                    format.FormatFlags &= ~StringFormatFlags.NoWrap;
                }
                // Margins shrink only the text area; the background above has already filled the
                // whole rectangle.
                textRect = this.ProcessMargin(textRect, appearance.Margin);
                PDF.PaintHelper.DrawText(g, text, font, format, foreColor, textRect, System.Drawing.Text.HotkeyPrefix.None);
                if (format != null)
                {
                    format.Dispose();
                }
                font.Dispose();
            }
        }

        internal string GetAssemblyVersion()
        {
            string version = string.Empty;
            string fullName = typeof(RalraNo).Assembly.FullName;
            int index = fullName.IndexOf("Version=");
            if (index > 0)
            {
                int num2 = fullName.IndexOf(",", index + 8);
                if (num2 > 0)
                {
                    version = fullName.Substring(index + 8, (num2 - index) - 8);
                    version = version.Trim();
                    version = version.Replace(".", "_");
                }
            }
            return version;
        }

        /// <summary>
        /// Right-aligns CurrencyCellType, DoubleCellType, IntegerCellType and PercentCellType; for
        /// every other type it returns NotSet, and MakeStringFormat then places the text at the
        /// near edge.
        /// </summary>
        internal System.Web.UI.WebControls.HorizontalAlign GetHorizontalAlignment(object value)
        {
            if (!(this is CurrencyCellType) && !(this is DoubleCellType) && !(this is IntegerCellType) && !(this is PercentCellType))
            {
                return System.Web.UI.WebControls.HorizontalAlign.NotSet;
            }
            return System.Web.UI.WebControls.HorizontalAlign.Right;
        }

        /// <summary>
        /// A type that does not wrap is measured against an int.MaxValue width, so its text comes
        /// back on one line at full length. A wrapping type is capped at the available width, and
        /// an empty result in a column narrower than the font size still gets the font size as
        /// width.
        /// </summary>
        protected System.Drawing.Size GetStringSize(string s, System.Drawing.Size size, float zoomFactor, Appearance appearance)
        {
            System.Drawing.Font fontFromFontInfo = PdfExport.GetFontFromFontInfo(appearance.Font, null);
            if (zoomFactor != 1f)
            {
                float emSize = fontFromFontInfo.Size * zoomFactor;
                fontFromFontInfo = new System.Drawing.Font(fontFromFontInfo.FontFamily, emSize, fontFromFontInfo.Style);
            }
            StringFormat format = new StringFormat();
            if (this.IsAllowWrap())
            {
                format.FormatFlags &= ~StringFormatFlags.NoWrap;
            }
            else
            {
                size.Width = 0x7fffffff;
            }
            System.Drawing.Size size2 = System.Drawing.Size.Truncate(PDF.PaintHelper.InternalGDIPlusGraphics.MeasureString(s, fontFromFontInfo, size, format));
            if (this.IsAllowWrap())
            {
                if (size2.Width > size.Width)
                {
                    size2.Width = size.Width;
                }
                if ((size2.Width == 0) && (size.Width < fontFromFontInfo.Size))
                {
                    size2.Width = (int)System.Math.Round((double)fontFromFontInfo.Size);
                }
            }
            // Disposes only the scaled font made above; the font from GetFontFromFontInfo is left
            // alone.
            if (zoomFactor != 1f)
            {
                fontFromFontInfo.Dispose();
            }
            return size2;
        }

        public virtual string GetEditorClientScriptUrl(RalraNo spread)
        {
            return null;
        }

        public virtual BaseValidator GetValidator()
        {
            return null;
        }

        /// <summary>
        /// Tries three sources in order: Appearance.Background through PdfExport.PaintBackground,
        /// then BackgroundImageUrlInner loaded from disk, then an image supplied by a
        /// PrintExternalImage handler. When one succeeds, BackColor is set to Transparent, and for
        /// the first source Background is also cleared, so this changes the caller's Appearance.
        /// The back color defaults to white, and LockBackColor replaces it for locked cells.
        /// </summary>
        protected void DrawBackgroundImage(PDF.PdfGraphics g, System.Drawing.RectangleF r, Appearance appearance, bool isLocked)
        {
            System.Drawing.Color backColor = appearance.BackColor;
            if (backColor == System.Drawing.Color.Empty)
            {
                backColor = System.Drawing.Color.White;
            }
            if (isLocked && appearance.LockBackColor != System.Drawing.Color.Empty)
            {
                backColor = appearance.LockBackColor;
            }
            bool isSuccess = false;
            if ((appearance.Background != null) && !appearance.Background.IsEmpty)
            {
                isSuccess = PdfExport.PaintBackground(g, r, appearance.Background, appearance.Page, appearance.Spread);
            }
            if (isSuccess)
            {
                appearance.Background = null;
                appearance.BackColor = System.Drawing.Color.Transparent;
            }
            if (!isSuccess)
            {
                // In this class the BackgroundImageUrl getter returns null, so this step only does
                // something when a derived type overrides that property.
                string backgroundImageUrlInner = this.BackgroundImageUrlInner;
                if ((appearance.Page != null) && ((backgroundImageUrlInner != null) && (backgroundImageUrlInner.Length > 0)))
                {
                    System.Drawing.Image image = null;
                    try
                    {
                        image = this.GetImage(backgroundImageUrlInner, appearance.Spread);
                        // The target is moved one pixel right and down from the cell rectangle.
                        Rectangle destRect = Rectangle.Truncate(r);
                        destRect.X++;
                        destRect.Y++;
                        if (image != null)
                        {
                            // Tiles the image with a texture brush over a white bitmap of the
                            // cell's size, then draws that bitmap into the PDF in one call.
                            using (System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(destRect.Width, destRect.Height))
                            {
                                using (System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(bitmap))
                                {
                                    using (System.Drawing.TextureBrush brush = new System.Drawing.TextureBrush(image))
                                    {
                                        graphics.Clear(System.Drawing.Color.White);
                                        graphics.FillRectangle(brush, 0, 0, destRect.Width, destRect.Height);
                                        g.DrawImage(bitmap, destRect);
                                    }
                                }
                            }
                            isSuccess = true;
                        }
                        else if (appearance.Spread != null)
                        {
                            // When no file could be loaded, the spread's PrintExternalImage event
                            // gets a chance to supply the image for this URL.
                            PrintExternalImageEventArgs e = new PrintExternalImageEventArgs(appearance.Spread, new Rectangle(0, 0, destRect.Width, destRect.Height), backgroundImageUrlInner);
                            appearance.Spread.OnPrintExternalImage(e);
                            if (e.Image != null)
                            {
                                g.DrawImage(e.Image, destRect);
                                isSuccess = true;
                            }
                            else
                            {
                                isSuccess = false;
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
                    finally
                    {
                        if (image != null)
                        {
                            image.Dispose();
                        }
                    }
                }
                if (isSuccess)
                {
                    appearance.BackColor = System.Drawing.Color.Transparent;
                }
                if (!isSuccess)
                {
                    // Blends the color with white by hand: each channel becomes channel*alpha/255
                    // plus (255-alpha). For alpha 128, black gives 127 per channel and 255 stays
                    // 255.
                    if (appearance.ColorAlpha < 0xff)
                    {
                        backColor = System.Drawing.Color.FromArgb(appearance.ColorAlpha, (int)Convert.ToUInt32(((byte)((backColor.R * appearance.ColorAlpha) / 0xff)) + ((0xff - appearance.ColorAlpha))), (int)Convert.ToUInt32(((byte)((backColor.G * appearance.ColorAlpha) / 0xff)) + ((0xff - appearance.ColorAlpha))), (int)Convert.ToUInt32(((byte)((backColor.B * appearance.ColorAlpha) / 0xff)) + ((0xff - appearance.ColorAlpha))));
                    }
                    // Skips the fill when alpha is zero, the color is transparent, or R+G+B is
                    // 0x2fd, which happens only when all three channels are 255. A white
                    // background is therefore left unpainted.
                    if (((backColor != System.Drawing.Color.Empty) && (appearance.ColorAlpha > 0)) && ((backColor.ToArgb() != System.Drawing.Color.Transparent.ToArgb()) && ((backColor.R + backColor.G) + backColor.B) != 0x2fd))
                    {
                        PDF.PaintHelper.FillRectangle(g, r, backColor);
                    }
                }
            }
        }

        /// <summary>
        /// Moves the left and top edges in and trims the width and height, returning a new
        /// rectangle and leaving the input unchanged. For example, (0,0,100,20) with margins left
        /// 5, top 2, right 5, bottom 2 becomes (5,2,90,16). Left and top changes are clamped so the
        /// size does not go below zero there. An empty rectangle is returned as is.
        /// </summary>
        protected System.Drawing.RectangleF ProcessMargin(System.Drawing.RectangleF rect, Inset margin)
        {
            if (rect.IsEmpty)
            {
                return rect;
            }
            System.Drawing.RectangleF ef = new System.Drawing.RectangleF(rect.Location, rect.Size);
            if ((margin != null) && !margin.IsEmpty)
            {
                if (margin.Left > 0)
                {
                    ef.X += margin.Left;
                    ef.Width -= margin.Left;
                    if (ef.Width < 0f)
                    {
                        ef.Width = 0f;
                    }
                }
                if (margin.Top > 0)
                {
                    ef.Y += margin.Top;
                    ef.Height -= margin.Top;
                    if (ef.Height < 0f)
                    {
                        ef.Height = 0f;
                    }
                }
                if (margin.Right > 0)
                {
                    ef.Width -= margin.Right;
                }
                if (margin.Bottom > 0)
                {
                    ef.Height -= margin.Bottom;
                }
            }
            return ef;
        }

        /// <summary>
        /// Rounds half away from zero at a given number of decimal places by scaling with
        /// 10^|decimalPlaces|. For example, 2.345 at 2 places becomes 234.5, then floor(235.0) is
        /// 235, and the result is 2.35. Negative places round to the left of the point, so 1234 at
        /// -2 gives 12.34, then 12, then 1200. If the power overflows, the value is returned
        /// unchanged.
        /// </summary>
        internal double Round(double value, int decimalPlaces)
        {
            double num = value;
            double d = Math.Pow(10.0, Math.Abs(decimalPlaces));
            if (!double.IsNaN(d) && !double.IsPositiveInfinity(d) && !double.IsNegativeInfinity(d))
            {
                if (decimalPlaces < 0)
                {
                    num /= d;
                }
                else
                {
                    num *= d;
                }
                // Negative values use ceiling(x-0.5) and positive ones use floor(x+0.5), which
                // keeps rounding symmetric around zero.
                if (num < 0.0)
                {
                    double a = num - 0.5;
                    double num4 = Math.Ceiling(a);
                    if ((a == (num4 - 1.0)) || (Math.Abs((double)((a - num4) - 1.0)) < (Math.Abs(a) / 2.81474976710656E+14)))
                    {
                        num = num4 - 1.0;
                    }
                    num = num4;
                }
                else
                {
                    double num5 = num + 0.5;
                    double num6 = Math.Floor(num5);
                    if ((num5 == (num6 + 1.0)) || (Math.Abs((double)((num5 - num6) + 1.0)) < (Math.Abs(num5) / 2.81474976710656E+14)))
                    {
                        num = num6 + 1.0;
                    }
                    num = num6;
                }
                if (decimalPlaces < 0)
                {
                    num *= d;
                    return num;
                }
                num /= d;
            }
            return num;
        }

        public virtual string RendererClientScriptUrl2(RalraNo spread)
        {
            return null;
        }

        /// <summary>
        /// Falls back to the value's own ToString if Format throws, and returns null if that also
        /// throws, for example when the value is null.
        /// </summary>
        protected virtual string FormatForPdf(object value)
        {
            try
            {
                try
                {
                    return Format(value);
                }
                catch
                {
                    return value.ToString();
                }
            }
            catch
            {
                return null;
            }
        }

        protected System.Drawing.Image GetImage(string path, RalraNo spread)
        {
            System.Drawing.Image image = null;
            if ((spread != null) && ((spread.Page != null) && ((path != null) && (path.Length > 0))))
            {
                try
                {
                    string imagePath = PdfExport.MapPath(spread, path);
                    image = System.Drawing.Image.FromFile(imagePath);
                    return image;
                }
                catch (Exception)
                {
                    try
                    {
                        string str2 = path;
                        if (str2.StartsWith("file:", StringComparison.CurrentCultureIgnoreCase))
                        {
                            for (str2 = str2.Substring(5); (str2.Length > 0) && (str2[0] == '/'); str2 = str2.Substring(1))
                            {
                            }
                        }
                        image = System.Drawing.Image.FromFile(str2);
                        return image;
                    }
                    catch (Exception)
                    {
                    }
                    return image;
                }
            }
            return image;
        }

        /// <summary>
        /// Decides by concrete type: ButtonCellType never wraps; CheckBoxCellType and ImageCellType
        /// always wrap; LabelCellType, TextCellType and GeneralCellType follow their AllowWrap
        /// property. Every other type does not wrap. Both GetStringSize and the PDF PaintCell read
        /// this, so measuring and drawing stay in step.
        /// </summary>
        internal bool IsAllowWrap()
        {
            if (this is ButtonCellType)
            {
                return false;
            }
            if (this is CheckBoxCellType)
            {
                return true;
            }
            if (this is LabelCellType)
            {
                return ((LabelCellType)this).AllowWrap;
            }
            if (this is TextCellType)
            {
                return ((TextCellType)this).AllowWrap;
            }
            if (this is ImageCellType)
            {
                return true;
            }
            if (this is GeneralCellType)
            {
                return ((GeneralCellType)this).AllowWrap;
            }
            return false;
        }

        /// <summary>
        /// Starts two frames above this method, skips past every consecutive method named Clone,
        /// then checks the first other frame. It returns true only when that frame is a method
        /// named CopyValue declared on a type named MergePropertyDescriptor. The check relies on
        /// the real call stack, so inlining or extra wrapper calls change what it finds.
        /// </summary>
        internal static bool IsPropertyGridCopyingMe()
        {
            StackFrame frame = new StackFrame(2);
            MethodInfo method = frame.GetMethod() as MethodInfo;
            int num = 3;
            while ((method != null) && method.Name.Equals("Clone"))
            {
                frame = new StackFrame(num);
                method = frame.GetMethod() as MethodInfo;
                num++;
            }
            if (((method != null) && method.Name.Equals("CopyValue")) && method.DeclaringType.Name.Equals("MergePropertyDescriptor"))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Builds a non-wrapping format. NotSet aligns like Left horizontally and like Middle
        /// vertically; any other horizontal value keeps the default near alignment. The caller must
        /// dispose the returned format.
        /// </summary>
        internal StringFormat MakeStringFormat(System.Web.UI.WebControls.HorizontalAlign hAlign, System.Web.UI.WebControls.VerticalAlign vAlign)
        {
            StringFormat format = new StringFormat();
            format.FormatFlags = StringFormatFlags.NoWrap;
            switch (hAlign)
            {
                case System.Web.UI.WebControls.HorizontalAlign.NotSet:
                case System.Web.UI.WebControls.HorizontalAlign.Left:
                    {
                        format.Alignment = StringAlignment.Near;
                        break;
                    }
                case System.Web.UI.WebControls.HorizontalAlign.Center:
                    {
                        format.Alignment = StringAlignment.Center;
                        break;
                    }
                case System.Web.UI.WebControls.HorizontalAlign.Right:
                    {
                        format.Alignment = StringAlignment.Far;
                        break;
                    }
            }
            switch (vAlign)
            {
                case System.Web.UI.WebControls.VerticalAlign.Top:
                    {
                        format.LineAlignment = StringAlignment.Near;
                        return format;
                    }
                case System.Web.UI.WebControls.VerticalAlign.NotSet:
                case System.Web.UI.WebControls.VerticalAlign.Middle:
                    {
                        format.LineAlignment = StringAlignment.Center;
                        return format;
                    }
                case System.Web.UI.WebControls.VerticalAlign.Bottom:
                    {
                        format.LineAlignment = StringAlignment.Far;
                        return format;
                    }
            }
            return format;
        }

        // Properties
        [Browsable(false)]
        public virtual string EditorClientScriptUrl
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// In this class the getter always returns null and the setter does nothing;
        /// BackgroundImageUrlInner reads and writes through this member.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never), Obsolete("Use Background.BackgroundImageUrl instead"), Browsable(false)]
        public virtual string BackgroundImageUrl
        {
            get
            {
                return null;
            }
            set
            {
            }
        }

        [Browsable(false)]
        public virtual string RendererClientScriptUrl
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Gives internal code a route to BackgroundImageUrl that goes through overrides in derived
        /// types.
        /// </summary>
        internal string BackgroundImageUrlInner
        {
            get
            {
                return this.BackgroundImageUrl;
            }
            set
            {
                this.BackgroundImageUrl = value;
            }
        }
    }
}

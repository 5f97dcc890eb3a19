/*
 * Cell type that shows an image taken from the cell value. The value can be an Image, a byte
 * array, a Base64 string, or a file path, which is recognised by containing ':'. LoadImage
 * converts any of these, and painting, preferred sizing, validation and GetImage all go through it
 * while also learning whether they own the result. One Picture instance holds the style and
 * transparency settings; PaintCell loads the image and alignment into it before every draw, so
 * this state is shared by every cell using this instance. The three settings are persisted through
 * both ISerializable and the XML Serialize/Deserialize pair; there is no editor control.
 */
namespace FarPoint.Win.Spread.CellType
{
    using FarPoint.PDF;
    using System;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Drawing.Imaging;
    using System.Globalization;
    using System.IO;
    using System.Runtime.Serialization;
    using System.Windows.Forms;
    using System.Xml;
    using Appearance = FarPoint.Win.Spread.Appearance;

    [Serializable, FpDescription("ImageCellType")]
    public class ImageCellType : BaseCellType, ISerializable, ISerializeSupport, IPropertyAllowedSupport, GrapeCity.Spreadsheet.ICellType, GrapeCity.CalcEngine.ICloneable<GrapeCity.Spreadsheet.ICellType>, GrapeCity.Spreadsheet.ICellRenderer
    {
        /// <summary>
        /// Written under "saveVersion" by GetObjectData.
        /// </summary>
        private const int SaveVersion = 1;
        /// <summary>
        /// Holds the style and transparency settings; each GDI paint also overwrites its Image and
        /// alignment, so it acts as per-call scratch state.
        /// </summary>
        private Picture picture1;

        public ImageCellType() : this(RenderStyle.Normal, Color.Empty, 0)
        {
        }

        public ImageCellType(RenderStyle style) : this(style, Color.Empty, 0)
        {
        }

        public ImageCellType(RenderStyle style, Color transparencyColor) : this(style, transparencyColor, 0)
        {
        }

        /// <summary>
        /// Every other public constructor chains here, with defaults of Normal, Color.Empty and 0.
        /// </summary>
        public ImageCellType(RenderStyle style, Color transparencyColor, int transparencyTolerance)
        {
            this.picture1 = new Picture();
            this.picture1.Style = style;
            this.picture1.TransparencyColor = transparencyColor;
            this.picture1.TransparencyTolerance = transparencyTolerance;
        }
        /// <summary>
        /// Rebuilds the Picture from the keys written by GetObjectData; the key names in both
        /// methods must match.
        /// </summary>
        protected ImageCellType(SerializationInfo info, StreamingContext context)
        {
            int num1 = info.GetInt32("saveVersion");
            this.picture1 = new Picture();
            this.picture1.Style = (RenderStyle) info.GetValue("style", typeof(RenderStyle));
            this.picture1.TransparencyColor = (Color) info.GetValue("transparencyColor", typeof(Color));
            this.picture1.TransparencyTolerance = info.GetInt32("transparencyTolerance");
        }
        bool GrapeCity.Spreadsheet.ICellRenderer.Draw(GrapeCity.Spreadsheet.Printing.PrintingContext context, ref GrapeCity.Spreadsheet.CfExecutedResult cfResult, object value, GrapeCity.Drawing.Rectangle rc)
        {
            // Always reports the cell as drawn.
            this.PaintCellToBitmap(context, ref cfResult, value, rc, null);
            return true;
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("saveVersion", SaveVersion);
            info.AddValue("style", this.picture1.Style);
            info.AddValue("transparencyColor", this.picture1.TransparencyColor);
            info.AddValue("transparencyTolerance", this.picture1.TransparencyTolerance);
        }

        [FpDescription("ImageCellType.Style")]
        public RenderStyle Style
        {
            get
            {
                return this.picture1.Style;
            }
            set
            {
                this.picture1.Style = value;
            }
        }
        [FpDescription("ImageCellType.TransparencyColor")]
        public Color TransparencyColor
        {
            get
            {
                return this.picture1.TransparencyColor;
            }
            set
            {
                this.picture1.TransparencyColor = value;
            }
        }
        [FpDescription("ImageCellType.TransparencyTolerance")]
        public int TransparencyTolerance
        {
            get
            {
                return this.picture1.TransparencyTolerance;
            }
            set
            {
                this.picture1.TransparencyTolerance = value;
            }
        }
        /// <summary>
        /// Only "Text" is reported as unsupported; any other name, known or not, returns true.
        /// </summary>
        public override bool IsPropertySupported(string propertyName)
        {
            if (propertyName == "Text")
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Drops LoadImage's ownership flag. The caller gets the very same instance when the value
        /// is already an Image, and a newly created image otherwise.
        /// </summary>
        public static Image GetImage(object o)
        {
            bool flag;
            return LoadImage(o, out flag);
        }
        /// <summary>
        /// Tries the value in this order: an Image is returned as is with needsDispose false; a
        /// byte array is decoded; a non-empty string without ':' is read as Base64; a string with
        /// ':', such as a drive path, is loaded only if the file exists. Anything else yields null.
        /// needsDispose is true exactly when a new image was created here.
        /// </summary>
        internal static Image LoadImage(object value, out bool needsDispose)
        {
            bool flag = false;
            try
            {
                byte[] buffer = null;
                if ((value is Image))
                {
                    needsDispose = false;
                    return (Image) value;
                }
                if ((value is byte[]))
                {
                    buffer = (byte[]) value;
                }
                else
                {
                    string relativePath = value as string;
                    if ((relativePath != null) && (relativePath.Length > 0))
                    {
                        if (!relativePath.Contains(":"))
                        {
                            buffer = Convert.FromBase64String(relativePath);
                        }
                        else
                        {
                            // Marks the string as already tried as a path, so the catch block does
                            // not load it a second time.
                            flag = true;
                            if (File.Exists(relativePath))
                            {
                                needsDispose = true;
                                return Image.FromFile(relativePath);
                            }
                        }
                    }
                }
                if (buffer != null)
                {
                    needsDispose = true;
                    // The stream stays open because an Image created by FromStream needs its
                    // stream for as long as the image lives.
                    MemoryStream stream = new MemoryStream(buffer);
                    return Image.FromStream(stream);
                }
            }
            catch
            {
                // A colon-free string that failed Base64 decoding, such as a relative path like
                // "images/a.png", gets a second try as a file path; if that also fails, the method
                // returns null.
                if (!flag && (value is string) && File.Exists((string) value))
                    try
                    {
                        needsDispose = true;
                        return Image.FromFile((string) value);
                    }
                    catch
                    {
                    }
            }
            needsDispose = false;
            return null;
        }

        /// <summary>
        /// Always encodes as PNG, whatever the source format; a null image gives null.
        /// </summary>
        public static byte[] GetBytes(Image image)
        {
            byte[] buffer = null;
            if (image != null)
            {
                MemoryStream stream = new MemoryStream();
                image.Save(stream, ImageFormat.Png);
                buffer = stream.ToArray();
                stream.Close();
            }
            return buffer;
        }

        /// <summary>
        /// Produces the Base64 form that Parse and LoadImage decode back into an Image.
        /// </summary>
        public static string GetBase64String(Image image)
        {
            if (image != null)
            {
                return Convert.ToBase64String(GetBytes(image));
            }
            return null;
        }

        /// <summary>
        /// No editor: no control, a null editor value, and SetEditorValue ignores its argument.
        /// </summary>
        public override Control GetEditorControl(Appearance appearance, float zoomFactor)
        {
            return null;
        }

        public override object GetEditorValue()
        {
            return null;
        }

        public override void SetEditorValue(object value)
        {
        }

        public override bool IsValid(object value)
        {
            // Null, an Image, or any string passes without being checked. A byte array is valid
            // only if it decodes to an image, and that temporary image is disposed. Every other
            // type is invalid.
            if (((value != null) && !(value is Image)) && !(value is string))
            {
                byte[] buffer = value as byte[];
                if (buffer != null)
                {
                    using (Image image = GetImage(buffer))
                    {
                        return image != null;
                    }
                }
                return false;
            }
            return true;
        }

        public override void PaintCell(PdfGraphics g, RectangleF r, Appearance appearance, object value, bool isSelected, bool isLocked, float zoomFactor)
        {
            // The extra pass runs only for high quality, stretching styles, no background image,
            // and an Image value.
            if ((appearance.RenderQuality == QualityMode.High) && ((this.Style == RenderStyle.Stretch) || (this.Style == RenderStyle.StretchAndScale)) && ((appearance.BackgroundImage == null) && (value is Image)))
            {
                // Takes the larger of the width and height ratios between image and cell: a
                // 400x200 image in a 100x100 cell gives max(4, 2) = 4.
                float num2 = Math.Max((float) (((Image) value).Size.Width / r.Width), (float) (((Image) value).Size.Height / r.Height));
                if (num2 > 1f)
                {
                    // With a ratio of 4, the cell from the example becomes a 400x400 rectangle at
                    // the origin; a ratio of 1 or less skips this pass.
                    RectangleF ef = new RectangleF(0f, 0f, r.Width * num2, r.Height * num2);
                    base.PaintCell(null, ef, appearance, value, isSelected, isLocked, zoomFactor);
                }
            }
            base.PaintCell(g, r, appearance, value, isSelected, isLocked, zoomFactor);
        }

        public override void PaintCell(Graphics g, Rectangle r, Appearance appearance, object value, bool isSelected, bool isLocked, float zoomFactor)
        {
            Color backColor;
            bool flag;
            // flag reports whether LoadImage created the image, which decides the disposal at the
            // end.
            Image image1 = LoadImage(value, out flag);
            backColor = appearance.BackColor;
            Color color2 = appearance.ForeColor;
            if (isLocked)
            {
                if (!appearance.LockBackColor.IsEmpty)
                {
                    backColor = appearance.LockBackColor;
                }
                if (!appearance.LockForeColor.IsEmpty)
                {
                    color2 = appearance.LockForeColor;
                }
            }
            // Selection colors are applied after lock colors, so a locked and selected cell takes
            // the selection colors where they are set.
            if (isSelected)
            {
                if (!appearance.SelectionBackColor.IsEmpty)
                {
                    backColor = appearance.SelectionBackColor;
                }
                if (!appearance.SelectionForeColor.IsEmpty)
                {
                    color2 = appearance.SelectionForeColor;
                }
            }
            SolidBrush brush = new SolidBrush(backColor);
            // The saved state is restored at the end, so the clip that confines the fill and the
            // image to the cell does not leak to the caller.
            GraphicsState state = g.Save();
            g.IntersectClip(r);
            g.FillRectangle(brush, r);
            brush.Dispose();
            // This is the cell area minus padding scaled by zoom; when it is empty, no image and
            // no conditional format is drawn.
            Rectangle rectangle = GetInnerRectangle(appearance.CellPadding, r, zoomFactor);
            if (!rectangle.IsEmpty)
            {
                if (image1 != null)
                {
                    this.picture1.Image = image1;
                    // General maps to Left here and to Top in the vertical switch. A value not
                    // matched here keeps whatever alignment an earlier paint left in the Picture.
                    switch (appearance.HorizontalAlignment)
                    {
                        case CellHorizontalAlignment.General:
                        case CellHorizontalAlignment.Left:
                            this.picture1.AlignHorz = FarPoint.Win.HorizontalAlignment.Left;
                            break;
                        case CellHorizontalAlignment.Center:
                            this.picture1.AlignHorz = FarPoint.Win.HorizontalAlignment.Center;
                            break;
                        case CellHorizontalAlignment.Right:
                            this.picture1.AlignHorz = FarPoint.Win.HorizontalAlignment.Right;
                            break;
                    }
                    switch (appearance.VerticalAlignment)
                    {
                        case CellVerticalAlignment.General:
                        case CellVerticalAlignment.Top:
                            this.picture1.AlignVert = FarPoint.Win.VerticalAlignment.Top;
                            break;
                        case CellVerticalAlignment.Center:
                            this.picture1.AlignVert = FarPoint.Win.VerticalAlignment.Center;
                            break;
                        case CellVerticalAlignment.Bottom:
                            this.picture1.AlignVert = FarPoint.Win.VerticalAlignment.Bottom;
                            break;
                    }
                    this.picture1.Paint(g, rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height, appearance.IsGrayscale);
                }
                RectangleF rect = rectangle;
                // Conditional formats are drawn even when the value gave no image.
                PaintEnhancedConditionalFormat(g, r, appearance, value, isSelected, isLocked, zoomFactor, ref rect);
            }
            g.Restore(state);
            // Only images created by LoadImage are disposed; an Image passed in as the value stays
            // with its owner.
            if (flag)
            {
                image1.Dispose();
            }
        }

        /// <summary>
        /// The image's natural size is scaled by zoom and truncated: 33x20 at 1.5 gives 49x30. No
        /// image gives an empty size, and padding is added whenever an appearance is given.
        /// </summary>
        public override Size GetPreferredSize(Graphics g, Size size, Appearance appearance, object value, float zoomFactor)
        {
            size = Size.Empty;
            bool needsDispose;
            Image image1 = LoadImage(value, out needsDispose);
            if (image1 != null)
            {
                size = new Size((int) (image1.Width * zoomFactor), (int) (image1.Height * zoomFactor));
                if (needsDispose)
                {
                    image1.Dispose();
                }
            }
            if (appearance != null)
            {
                size = GetSizeWithPadding(size, appearance.CellPadding, zoomFactor);
            }
            return size;
        }

        /// <summary>
        /// Only strings format as themselves; an Image, a byte array, or null gives "".
        /// </summary>
        public override string Format(object obj)
        {
            string str = obj as string;
            if (str == null)
            {
                return "";
            }
            return str;
        }

        /// <summary>
        /// A non-empty string without ':' is tried as Base64 and becomes an Image. A decoding
        /// failure, a null, "", or a path with ':' returns the input unchanged, so a path is
        /// resolved later by LoadImage.
        /// </summary>
        public override object Parse(string s)
        {
            if (!string.IsNullOrEmpty(s) && !s.Contains(":"))
            {
                try
                {
                    MemoryStream stream = new MemoryStream(Convert.FromBase64String(s));
                    return Image.FromStream(stream);
                }
                catch
                {
                }
            }
            return s;
        }

        /// <summary>
        /// Both overflow directions are refused, so text from neighboring cells cannot spill into
        /// an image cell and this cell spills into none.
        /// </summary>
        public override bool CanOverflow()
        {
            return false;
        }

        public override bool CanBeOverflown()
        {
            return false;
        }

        public virtual bool Serialize(XmlTextWriter w)
        {
            Serializer.SerializeEnum(this.Style, "Style", w);
            Serializer.SerializeColor(this.TransparencyColor, "TransparencyColor", w);
            // Invariant culture keeps the number readable by XmlConvert.ToInt32 in Deserialize.
            w.WriteElementString("TransparencyTolerance", this.TransparencyTolerance.ToString(CultureInfo.InvariantCulture));
            return true;
        }

        /// <summary>
        /// A start tag with a known name raises its flag, the next text node is applied to
        /// whichever flag is raised, and the matching end tag clears it. Unknown elements are
        /// ignored, and an empty element leaves every setting unchanged.
        /// </summary>
        public virtual bool Deserialize(XmlNodeReader r)
        {
            bool flag = false;
            bool flag2 = false;
            bool flag3 = false;
            if (r.IsEmptyElement)
            {
                return true;
            }
            while (r.Read())
            {
                switch (r.NodeType)
                {
                    case XmlNodeType.Element:
                        if (r.Name.Equals("TransparencyColor"))
                        {
                            flag3 = true;
                        }
                        else if (r.Name.Equals("TransparencyTolerance"))
                        {
                            flag2 = true;
                        }
                        else if (r.Name.Equals("Style"))
                        {
                            flag = true;
                        }
                        break;

                    case XmlNodeType.Text:
                        // The flags are checked in a fixed order, so if several were raised at
                        // once, TransparencyColor would take the text first.
                        if (flag3)
                        {
                            TransparencyColor = Serializer.DeserializeColorValue(r.Value);
                        }
                        else if (flag2)
                        {
                            TransparencyTolerance = XmlConvert.ToInt32(r.Value);
                        }
                        else if (flag)
                        {
                            Style = (RenderStyle) Serializer.DeserializeEnumValue(r.Value, typeof(RenderStyle));
                        }
                        break;

                    case XmlNodeType.EndElement:
                        if (flag3 && r.Name.Equals("TransparencyColor"))
                        {
                            flag3 = false;
                        }
                        else if (flag2 && r.Name.Equals("TransparencyTolerance"))
                        {
                            flag2 = false;
                        }
                        else if (flag && r.Name.Equals("Style"))
                        {
                            flag = false;
                        }
                        break;
                }
            }
            return true;
        }
    }
}

using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Runtime.Serialization;
using System.Globalization;
using System.Xml;
using System.Windows.Forms;
using System.Security;
using FarPoint.Win;
using FarPoint.PDF;
using XmlElement=System.Xml.XmlElement;
using System.IO;

namespace FarPoint.Win.Spread.CellType
{
    /// <summary>
    /// Defines cell type that contains Image value.
    /// </summary>
    [
    System.Serializable(),
    FpDescriptionAttribute("ImageCellType"),
    ]
    public class ImageCellType : BaseCellType, ISerializable, ISerializeSupport, IPropertyAllowedSupport,
        GrapeCity.Spreadsheet.ICellType, GrapeCity.CalcEngine.ICloneable<GrapeCity.Spreadsheet.ICellType>, GrapeCity.Spreadsheet.ICellRenderer
    {
        private const int cSaveVersion = 1;


        /// <summary>
        /// Initializes a new instance of the <see cref="ImageCellType"/> class. 
        /// </summary>
        public ImageCellType()
            : this(RenderStyle.Normal, Color.Empty, 0)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ImageCellType"/> class with RenderStye. 
        /// </summary>
        /// <param name="style">The picture style.</param>
        public ImageCellType(RenderStyle style)
            : this(style, Color.Empty, 0)
        {
        }

        /// <summary>
        ///  Initializes a new instance of the <see cref="ImageCellType"/> class with style and transparency flag. 
        /// </summary>
        /// <param name="style"> The picture style.</param>
        /// <param name="transparencyColor">The transparency color.</param>
        public ImageCellType(RenderStyle style, Color transparencyColor)
            : this(style, transparencyColor, 0)
        {
        }


        private Picture m_picture = new Picture();

        /// <summary>
        /// Initializes a new instance of ImageCellType class with style, transparency color and tolerance.
        /// </summary>
        /// <param name="style"></param>
        /// <param name="transparencyColor"></param>
        /// <param name="transparencyTolerance"></param>
        public ImageCellType(RenderStyle style, Color transparencyColor, int transparencyTolerance)
        {
            m_picture.Style = style;
            m_picture.TransparencyColor = transparencyColor;
            m_picture.TransparencyTolerance = transparencyTolerance;
        }

        #region Internal
        bool GrapeCity.Spreadsheet.ICellRenderer.Draw(GrapeCity.Spreadsheet.Printing.PrintingContext g, ref GrapeCity.Spreadsheet.CfExecutedResult cf, object v, GrapeCity.Drawing.Rectangle d)
        {
            RenderCellToBitmap(g, ref cf, v, d, null);
            return true;
        }
        #endregion

        #region ISerializable
        /// <summary>
        /// The constructor that is called during deserialization to restore the serialized properties and events.
        /// </summary>
        /// <param name="info">The object which contains the serialized properties and events.</param>
        /// <param name="context"></param>
        protected ImageCellType(SerializationInfo info, StreamingContext context)
        {
            int version = info.GetInt32("saveVersion");

            m_picture = new Picture();
            m_picture.Style = (RenderStyle)info.GetValue("style", typeof(RenderStyle));
            m_picture.TransparencyColor = (Color)info.GetValue("transparencyColor", typeof(Color));
            m_picture.TransparencyTolerance = info.GetInt32("transparencyTolerance");
        }

        /// <summary>
        /// This method is called during serialization to save the properties and events contained in this cell type.
        /// </summary>
        /// <param name="info">The object that contains the serialized properties and events.</param>
        /// <param name="context"></param>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("saveVersion", cSaveVersion);
            info.AddValue("style", m_picture.Style);
            info.AddValue("transparencyColor", m_picture.TransparencyColor);
            info.AddValue("transparencyTolerance", m_picture.TransparencyTolerance);
        }
        #endregion


        /// <summary>
        /// Gets or sets the style property of picture object.
        /// </summary>
        /// <remarks>
        ///  Set the Picture.RenderStyle property to specify the way in which bitmaps and icons can be stretched or sized.
        ///  If Style equals Normal means the picture can not be stretched or sized, 
        ///  if Strech , then can be stretched or compressed to fit into the client rectangle, 
        ///  if Zoom, it can be enlarged or reduced while retaining its original aspect ratio.
        ///  if Clip, it can not be enlarged or reduced. If Stretch and Clip are mixed, 
        ///  then it can be enlarged but not reduced while retaining its original aspect ratio.
        ///   </remarks>
        [FpDescriptionAttribute("ImageCellType.Style")]
        public  RenderStyle Style
        {
            get
            {
                return m_picture.Style;
            }
            set
            {
                m_picture.Style = value;
            }
        }

        /// <summary>
        /// Gets or sets the transparency color of picture object.
        /// </summary>
        [FpDescriptionAttribute("ImageCellType.TransparencyColor")]
        public  Color TransparencyColor
        {
            get
            {
                return m_picture.TransparencyColor;
            }
            set
            {
                m_picture.TransparencyColor = value;
            }
        }

        /// <summary>
        /// Gets or sets the tolerance ofthe transparency color of picture object.
        /// </summary>
        [FpDescriptionAttribute("ImageCellType.TransparencyTolerance")]
        public  int TransparencyTolerance
        {
            get
            {
                return m_picture.TransparencyTolerance;
            }
            set
            {
                m_picture.TransparencyTolerance = value;
            }
        }

		/// <summary>Indicates whether a property is allowed on the current host.</summary>
		/// <param name="propertyName">The name of the property.</param>
		/// <returns>true if the property is allowed; otherwise, false.</returns>
		public override bool IsPropertySupported(string propertyName)
		{
			if(propertyName == "Text")
				return false;
			return true;
		}

        #region Methods

        /// <summary>
        /// Convert a object contains image data to Image instance.
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public static Image GetImage(object o)
        {
            bool isDispose;
            return ToImage(o, out isDispose);
        }

        /// <summary>
        /// Resolves a cell value to an Image. An Image value is returned as is with isDispose
        /// false, so the caller must not dispose it. Images built here from bytes or a file path
        /// come back with isDispose true and belong to the caller. Any other type, an empty string,
        /// a missing file or a failed decode yields null with isDispose false.
        /// </summary>
        internal static Image ToImage(object o, out bool isDispose)
        {
            bool isFilePath = false;
            try
            {
                Image image = o as Image;
                if (image != null)
                {
                    isDispose = false;
                    return image;
                }
				byte[] b = o as byte[];
				string str = o as string;
				if(b == null && str != null)
				{
					if(str.Length > 0)
					{
						// A string with no colon is taken as Base64 and one with a colon as a file
						// path. A rooted Windows path such as "C:\a.png" always holds a colon,
						// while the Base64 alphabet never does, which is what makes this split
						// work.
						if (!str.Contains(":"))
						{
							b = Convert.FromBase64String(str);
						}
						else
						{
							// Set before the file check so that, if the path branch throws, the
							// catch block does not try the same string as a file a second time.
							isFilePath = true;
							// A path to a file that does not exist falls through with b still null
							// and ends in the null return below.
							if (File.Exists(str))
							{
								isDispose = true;
								return Image.FromFile(str);
							}
						}
					}
				}
				if(b != null)
				{
					isDispose = true;
					// The stream is not disposed here, because an Image made by Image.FromStream
					// needs its stream to stay open for the life of the image.
					System.IO.MemoryStream memory = new MemoryStream(b);
					return System.Drawing.Image.FromStream(memory);
				}
			}
            catch
            {
                // Reached when Base64 decoding or image decoding fails. A colon-free string that
                // is not valid Base64 is then tried as a relative file name, for example
                // "logo.png".
                if (!isFilePath)
                {
                    string filename = o as string;
                    if (filename != null && File.Exists(filename))
                    {
                        try
                        {
                            // isDispose is set before the load, so it is true if the load
                            // succeeds. If the load throws, the inner catch swallows it and the
                            // out value is overwritten with false further down.
                            isDispose = true;
                            return Image.FromFile(filename);
                        }
                        catch
                        {
                        }
                    }
                }
            }
            isDispose = false;
            return null;
        }



        /// <summary>
        /// Convert a Image instance to a byte array.
        /// </summary>
        /// <param name="image"></param>
        /// <returns></returns>
        public static byte[] GetBytes(Image image)
        {
            // A null image gives a null array. Otherwise the image is always re-encoded as PNG,
            // whatever its source format was.
            byte[] result = null;
            if (image != null)
            {
                System.IO.MemoryStream memory = new MemoryStream();
                image.Save(memory, ImageFormat.Png);
                result = memory.ToArray();
                memory.Close();
            }
            return result;
        }

        /// <summary>
        /// Convert a Image instance to a string.
        /// </summary>
        /// <param name="image"></param>
        /// <returns></returns>
        public static string GetBase64String(Image image)
        {
            // Returns null, not an empty string, for a null image, so Base64 round trips through
            // Parse keep null and "" apart.
            if (image != null)
            {
                byte[] bytes = GetBytes(image);
                return Convert.ToBase64String(bytes);
            }
            return null;
        }
		#endregion

		#region Cell Rendering

		/// <summary>
		/// Returns the control used to edit the cell.
		/// </summary>
		/// <param name="appearance"> The cell's appearance.</param>
		/// <param name="zoomFactor">The cell's zoomFactor.</param>
		/// <returns>The cell's editor control.</returns>
		public override Control GetEditorControl(Appearance appearance,float zoomFactor)
		{
			return null;
		}

		/// <summary>
		/// Extracts the edited value from the specified cell type editor.
		/// </summary>
		/// <returns> The edited value. </returns>
		public override object GetEditorValue()
		{
			return null;
		}

		/// <summary>
		/// Sets the edited value to the specified cell type editor.
		/// </summary>
		/// <param name="value"> The value to edit.</param>
		public override void SetEditorValue(object value)
		{
		}

		/// <summary>
		/// Indicates whether a value is valid for this cell type.
		/// </summary>
		/// <param name="value">The value to validate.</param>
		/// <returns>Returns <b>true</b> if value is valid; otherwise, <b>false</b>.</returns>
		public override bool IsValid(object value)
		{
            // Any string counts as valid without decoding, because it may name a file that ToImage
            // resolves only at paint time. Byte arrays, by contrast, are decoded here, so a
            // corrupt array is rejected.
            if (value == null || value is Image || value is string)
            {
                return true;
            }
			byte[] b = value as byte[];
			if(b != null)
			{
                // The image decoded here is only tested for null. It is not disposed.
                return GetImage(b) != null;
			}
			return  false;
		}

        /// <summary>
        /// Paints the cell to PdfGraphics.
        /// </summary>
        /// <param name="g">The PdfGraphics to paint the cell in.</param>
        /// <param name="r">The display rectangle.</param>
        /// <param name="appearance">The cell's appearance.</param>
        /// <param name="value">The value of the cell.</param>
        /// <param name="isSelected">Whether the cell is selected or not.</param>
        /// <param name="isLocked">Whether the cell is locked or not.</param>
        /// <param name="zoomFactor">The zoom factor for the sheet.</param>
        public override void PaintCell(FarPoint.PDF.PdfGraphics g, RectangleF r, Appearance appearance, object value, bool isSelected, bool isLocked, float zoomFactor)
        {
			if(appearance.renderQuality == QualityMode.High)
			{
				// Only at high render quality, for Stretch or Compress, and only when no CellImage
				// is set. If the image is larger than the cell, the base class is first run with a
				// null PdfGraphics over an enlarged rectangle, and then run again normally below.
				if(Style == RenderStyle.Stretch || Style == RenderStyle.Compress)
				{
					if(appearance.CellImage == null) 
					{
						Image img = value as System.Drawing.Image;
						if(img != null)
						{
							// The ratio is the larger of the two image-to-cell size ratios. For
							// example, a 400x100 image in a 100x50 cell gives max(4, 2) = 4, so
							// the rectangle becomes 400x200, which holds the whole image at its
							// own resolution.
							float ratio = Math.Max(img.Size.Width / r.Width, img.Size.Height / r.Height);
							if(ratio > 1.0f)
							{
								RectangleF rf = new RectangleF(0,0,ratio * r.Width,ratio * r.Height);
								base.PaintCell((FarPoint.PDF.PdfGraphics)null,rf,appearance,value,isSelected,isLocked,zoomFactor);
							}
						}
					}
				}
			}
			base.PaintCell(g,r,appearance,value,isSelected,isLocked,zoomFactor);
		}

        /// <summary>
        /// Paints the cell to Graphics.
        /// </summary>
        /// <param name="g">The graphics to paint the cell in.</param>
        /// <param name="r">The display rectangle.</param>
        /// <param name="appearance">The cell's appearance.</param>
        /// <param name="value">The value of the cell.</param>
        /// <param name="isSelected">Whether the cell is selected or not.</param>
        /// <param name="isLocked">Whether the cell is locked or not.</param>
        /// <param name="zoomFactor">The zoom factor for the sheet.</param>
        public override void PaintCell(System.Drawing.Graphics g, Rectangle r, Appearance appearance, object value, bool isSelected, bool isLocked, float zoomFactor)
        {
            bool isDisposeImage;
            // Whether bmp may be disposed when painting ends is taken from ToImage. An Image value
            // stored in the cell must survive, because it is reused on the next paint.
            Image bmp = ToImage(value, out isDisposeImage);
            Color cellBackColor = appearance.BackColor;
            Color cellForeColor = appearance.ForeColor;
            // Lock colours are applied first and selection colours second, so a cell that is both
            // locked and selected shows the selection colours. Empty colours leave the earlier
            // choice in place.
            if (isLocked)
            {
                if (!appearance.LockBackColor.IsEmpty) cellBackColor = appearance.LockBackColor;
                if (!appearance.LockForeColor.IsEmpty) cellForeColor = appearance.LockForeColor;
            }

            if (isSelected)
            {
                if (!appearance.SelectionBackColor.IsEmpty) cellBackColor = appearance.SelectionBackColor;
                if (!appearance.SelectionForeColor.IsEmpty) cellForeColor = appearance.SelectionForeColor;

            }
            SolidBrush backgroundBrush = new SolidBrush(cellBackColor);
            // The graphics state is saved before IntersectClip, so the Restore below removes the
            // clip. Any exit between these two points would leave the caller's graphics clipped to
            // this cell.
            GraphicsState state = g.Save();
            g.IntersectClip(r);
            g.FillRectangle(backgroundBrush, r);
            backgroundBrush.Dispose();
            // Padding is scaled by zoom. If it uses up the whole cell, the image and the
            // conditional format are both skipped, but the background is still filled.
            Rectangle rInner = BaseCellType.ApplyCellPadding(appearance.CellPadding, r, zoomFactor);
            if (!rInner.IsEmpty)
            {
                if (bmp != null)
                {
                    // The shared m_picture is given this cell's image and alignment on every
                    // paint, so the alignment always comes from the current appearance. m_picture
                    // keeps a reference to bmp after bmp may have been disposed below.
                    m_picture.Image = bmp;
                    switch (appearance.HorizontalAlignment)
                    {
                        // General maps to Left and Top. Alignment values not listed here keep
                        // whatever the previous paint set.
                        case CellHorizontalAlignment.General:
                        case CellHorizontalAlignment.Left:
                            m_picture.AlignHorz = HorizontalAlignment.Left;
                            break;
                        case CellHorizontalAlignment.Center:
                            m_picture.AlignHorz = HorizontalAlignment.Center;
                            break;
                        case CellHorizontalAlignment.Right:
                            m_picture.AlignHorz = HorizontalAlignment.Right;
                            break;
                    }
                    switch (appearance.VerticalAlignment)
                    {
                        case CellVerticalAlignment.General:
                        case CellVerticalAlignment.Top:
                            m_picture.AlignVert = VerticalAlignment.Top;
                            break;
                        case CellVerticalAlignment.Center:
                            m_picture.AlignVert = VerticalAlignment.Center;
                            break;
                        case CellVerticalAlignment.Bottom:
                            m_picture.AlignVert = VerticalAlignment.Bottom;
                            break;
                    }
                    m_picture.Paint(g, rInner.X, rInner.Y, rInner.Width, rInner.Height, appearance.IsGrayscale);
                }
                RectangleF rec = rInner;
                // The conditional format uses the outer rectangle r together with the padded rec,
                // and it is drawn even when the value gives no image.
                PaintEnhancedConditionalFormat(g, r, appearance, value, isSelected, isLocked, zoomFactor, ref rec);
            }
            g.Restore(state);
            if (isDisposeImage)
            {
                bmp.Dispose();
            }
        }

        /// <summary>
        /// Returns the best size for the element when painted with specified value and appearance.
        /// </summary>
        /// <param name="g">An instance of  Graphics used for calculating the size.</param>
        /// <param name="size">The specified size may be used in the calculation for some cell types. For example, in text painting.</param>
        /// <param name="appearance">An instance of Appearance used for the painting.</param>
        /// <param name="value">The value to be painted.</param>
        /// <param name="zoomFactor">The zoom factor for the sheet.</param>
        /// <returns>The best size for the element.</returns>
        /// <remarks>
        /// The size may be used, for example, when user resize or autofit column.
        /// </remarks>
        public override System.Drawing.Size GetPreferredSize(Graphics g, Size size, Appearance appearance, object value, float zoomFactor)
        {
            // The incoming size is ignored. With no image the result is only the padding. For
            // example, a 40x20 image at zoom 1.5 gives 60x30 plus the scaled padding.
            size = Size.Empty;
            // Goes through ToImage, so an image built here from bytes or a path is disposed
            // after it is measured.
            bool isDisposeImage;
            Image image = ToImage(value, out isDisposeImage);
            if (image != null)
            {
                size = new Size((int)(image.Width * zoomFactor), (int)(image.Height * zoomFactor));
                if (isDisposeImage)
                {
                    image.Dispose();
                }
            }
            if (appearance != null)
                size = BaseCellType.AddCellPaddingToSize(size, appearance.CellPadding, zoomFactor);
            return size;
        }

        /// <summary>
        /// Returns the string representation of a value.
        /// </summary>
        /// <param name="obj">The value represented by an object.</param>
        /// <returns>A string represents the object.</returns>
        public override String Format(object obj)
        {
            string s = obj as string;
            // Non-string values, including Image and byte[], are formatted as an empty string.
            if (s == null) return "";
            return s;
        }

        /// <summary>
        /// Returns a value translated from its string representation.
        /// </summary>
        /// <param name="s">The string representation of a value.</param>
        /// <returns>A object represents the string.</returns>
        public override Object Parse(String s)
        {
            // Uses the same colon rule as ToImage. Strings that contain a colon, and strings that
            // fail to decode, are returned unchanged and treated as paths or plain text.
            if (!string.IsNullOrEmpty(s) && !s.Contains(":"))
            {
                try
                {
                    byte[] bytes = Convert.FromBase64String(s);
                    // Left open because the returned Image depends on the stream.
                    System.IO.MemoryStream memory = new MemoryStream(bytes);
                    return System.Drawing.Image.FromStream(memory);
                }
                catch
                {
                }
            }
            return s;
        }
        #endregion

        /// <summary>
        /// Indicates whether overflow is supported by the current layout.
        /// </summary>
        /// <returns>Always returns false.</returns>
        public override bool CanOverflow()
        {
            return false;
        }

        /// <summary>
        /// Indicates if current cell can be overflown by a neighbor(send by a cell type that returns <b>true</b> in <see cref="CanOverflow"/>).
        /// </summary>
        /// <returns>Always returns false.</returns>
        public override bool CanBeOverflown()
        {
            return false;
        }

        #region Serialization
        /// <summary>
        /// You should never call this method directly. Rather you should use higher-level Serialize methods where available.
        /// Serializes contained data using specified XmlTextWriter instance.
        /// </summary>
        /// <param name="w">XmlTextWriter used for serialization.</param>
        /// <returns></returns>
        public virtual bool Serialize(XmlTextWriter w)
        {
            Serializer.SerializeEnum(Style, "Style", w);

            Serializer.SerializeColor(TransparencyColor, "TransparencyColor", w);

            w.WriteElementString("TransparencyTolerance", TransparencyTolerance.ToString(System.Globalization.CultureInfo.InvariantCulture));
            return true;
        }

        /// <summary>
        /// You should never call this method directly. Rather you should use higher-level Deserialize methods where available.
        /// Deserializes contained data using specified XmlNodeReader instance.
        /// </summary>
        /// <param name="r"></param>
        /// <returns></returns>
        public virtual bool Deserialize(XmlNodeReader r)
        {
            // Each flag marks which element is open, so the following Text node goes to the right
            // property. Unknown elements leave every flag false, and their text is ignored.
            bool flagStyle = false;
            bool flagTransparencyTolerance = false;
            bool flagTransparencyColor = false;

            // The reader reads to the end of the input without stopping at this cell type's own
            // closing element. Callers must hand over a reader scoped to this element.
            if (!r.IsEmptyElement)
            {
                while (r.Read())
                {
                    switch (r.NodeType)
                    {
                        case XmlNodeType.Element:
                            if (r.Name.Equals("TransparencyColor"))
                                flagTransparencyColor = true;
                            else if (r.Name.Equals("TransparencyTolerance"))
                                flagTransparencyTolerance = true;
                            else if (r.Name.Equals("Style"))
                                flagStyle = true;
                            break;

                        case XmlNodeType.Text:
                            if (flagTransparencyColor)
                                TransparencyColor = Serializer.DeserializeColorValue(r.Value);
                            else if (flagTransparencyTolerance)
                                TransparencyTolerance = XmlConvert.ToInt32(r.Value);
                            else if (flagStyle)
                                Style = (RenderStyle)(object)Serializer.DeserializeEnumValue(r.Value, typeof(RenderStyle));
                            break;

                        case XmlNodeType.EndElement:
                            if (flagTransparencyColor && r.Name.Equals("TransparencyColor"))
                                flagTransparencyColor = false;
                            else if (flagTransparencyTolerance && r.Name.Equals("TransparencyTolerance"))
                                flagTransparencyTolerance = false;
                            else if (flagStyle && r.Name.Equals("Style"))
                                flagStyle = false;
                            break;
                    }
                }
            }
            return true;
        }
        #endregion
    }

    /// <summary>
    /// Listbox drawer.<br/>
    /// This class is intendent to be used by drop down cell types only.
    /// </summary>
    /// <remarks>
    /// This class is not intendent to be used externally.
    /// </remarks>
    [Serializable()]
    [ToolboxItem(false)]
    public class FpList : ListBox
    {
        private ArrayList						itemData;
        private ImageList						imageList;
        private EventHandler					hotSpot;


        /// <summary>
        /// Occurs after the control receives focus.
        /// </summary>
        public event System.EventHandler AfterFocus
        {
            add{hotSpot += value;}
            remove{hotSpot -= value;}
        }

        /// <summary>
        /// Initializes a new instance of the FpList class.
        /// </summary>
        public FpList()
        {
            // OwnerDrawFixed sends every item through Item_DrawItem, which is where icons and the
            // selection colours are painted.
            this.DrawMode = DrawMode.OwnerDrawFixed;
            this.DrawItem += new DrawItemEventHandler(this.Item_DrawItem);
            itemData = null;
            imageList = null;
        }

        /// <summary>
        /// Occurs whenever OnGotFocus event is fired. We are handling this so that we can fire our own AfterFocus event. 
        /// </summary>
        /// <param name="e">Details of the event.</param>
        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            OnAfterFocus(EventArgs.Empty);
        }
    
        /// <summary>
        /// Overridden protected virtual function for AfterFocus event.
        /// </summary>
        /// <param name="e">Event Arguments.</param>
        protected virtual void OnAfterFocus(EventArgs e)
        {
            if (hotSpot != null)
            {
                hotSpot(this, e);
            }
        }
        private void Item_DrawItem(object sender, DrawItemEventArgs e)
        {
            // DrawItem can fire with index -1, for example when the list is empty and has focus.
            // Nothing is drawn then.
            if(e.Index >= 0)
            {
                string strText = ((ListBox)sender).Items[e.Index].ToString();

                DrawListBoxItem(
                    strText,
                    this.imageList,
                    e,
                    (this.RightToLeft == RightToLeft.Yes),
                    SelectionMode,
                    this.BackColor,  this.ForeColor);
            }
        }

        /// <summary>
        /// The data array used by the droplist.
        /// </summary>
        public ArrayList ItemData
        {
            get 
            {
                // The getter creates the list on first use and the setter turns null into an empty
                // list, so ItemData never returns null.
                if(itemData == null)
                    itemData = new ArrayList();
                return itemData;
            }
            set 
            {
                if(value == null)
                    itemData = new ArrayList();
                else
                    itemData = value;
            }
        }

        /// <summary>
        /// Gets or sets the image list. [Get, Set]
        /// </summary>
        /// <value>
        /// The image list that contains the image to appear adjacent to each entry in the list.
        /// </value>
        public ImageList ImageList
        {
            get { return this.imageList; }
            set { this.imageList = value; }
        }

        #region Internal
        /// <summary>
        /// Draw List box Item
        /// </summary>
        /// <param name="strText"></param>
        /// <param name="images"></param>
        /// <param name="e"></param>
        /// <param name="rightToLeft"></param>
        public static void DrawListBoxItem(
            string strText,
            ImageList images,
            DrawItemEventArgs e,
            bool rightToLeft)
        {
            // Uses SelectionMode.One, so a selected item is always painted with the highlight
            // colours.
            DrawListBoxItem(strText, images, e, rightToLeft, SelectionMode.One, e.BackColor, e.ForeColor);
        }
        /// <summary>
        /// Draw List box Item with SelectionMode
        /// </summary>
        /// <param name="strText"></param>
        /// <param name="images"></param>
        /// <param name="e"></param>
        /// <param name="rightToLeft"></param>
        /// <param name="selMode"></param>
        public static void DrawListBoxItem(
            string strText,
            ImageList images,
            DrawItemEventArgs e,
            bool rightToLeft, SelectionMode selMode, Color itemBackColor, Color itemForeColor)
        {
            PaintItem(strText, images, e, rightToLeft, selMode, itemBackColor, itemForeColor, false);
        }

        internal static void PaintItem(
            string strText,
            ImageList images,
            DrawItemEventArgs e,
            bool rightToLeft, SelectionMode selMode, Color itemBackColor, Color itemForeColor, bool isGrayscale)
        {
            Color hotColor, itemColor;
            hotColor = itemBackColor;
            itemColor = itemForeColor;
            // Highlight colours are used only for a selected item when selection is enabled. Under
            // SelectionMode.None, selected items keep the given colours and no focus rectangle is
            // drawn.
            if((e.State & DrawItemState.Selected) == DrawItemState.Selected && selMode != SelectionMode.None)
            {
                hotColor = System.Drawing.SystemColors.Highlight;
                itemColor = System.Drawing.SystemColors.HighlightText;
            }
            // The grayscale conversion runs after the highlight choice, so highlight colours are
            // turned gray as well.
            if(isGrayscale)
            {
                hotColor = ElementWindowless.ToGrayscale(hotColor);
                itemColor = ElementWindowless.ToGrayscale(itemColor);
            }
            Brush hotBrush = new SolidBrush(hotColor);
            Brush itemBrush = new SolidBrush(itemColor);
            Font f = e.Font;
            e.Graphics.FillRectangle(hotBrush, e.Bounds);

            StringFormat sf = new StringFormat();
            sf.Alignment = StringAlignment.Near;
            sf.LineAlignment = StringAlignment.Center;

            sf.FormatFlags |= StringFormatFlags.NoWrap;

            // The HDC must be released before any other drawing on e.Graphics, because GDI+ calls
            // fail while the HDC is held.
            IntPtr hdc = e.Graphics.GetHdc();
            bool isVistaStyle = VisualStyle.GetDeviceCaps(hdc, 2) == 1;
            e.Graphics.ReleaseHdc(hdc);

            if(rightToLeft)
            {
                sf.FormatFlags |= StringFormatFlags.DirectionRightToLeft;

                // Images are matched to items by index, so item i uses image i. Items beyond the
                // image count are drawn as plain text across the full width.
                if(images != null && e.Index < images.Images.Count)
                {
                    // In right-to-left mode the text rectangle is narrowed by the icon width plus
                    // a 5 pixel gap, and the icon is placed flush right. For example, a 100 wide
                    // item with a 16 wide icon leaves 79 for the text.
                    e.Graphics.DrawString(strText, f, itemBrush,
                        new RectangleF(
                        e.Bounds.X,
                        e.Bounds.Y,
                        e.Bounds.Width - 5 - images.Images[e.Index].Width,
                        e.Bounds.Height), sf);
                    if(isVistaStyle)
                    {
                        e.Graphics.DrawImage(images.Images[e.Index], e.Bounds.Right - images.Images[e.Index].Width, e.Bounds.Y);
                    }
                    else
                    {
                        e.Graphics.DrawImage(images.Images[e.Index], e.Bounds.Right - images.Images[e.Index].Width, e.Bounds.Y);
                    }
                }
                else
                {
                    e.Graphics.DrawString(strText, f, itemBrush,
                        new RectangleF(
                        e.Bounds.X,
                        e.Bounds.Y,
                        e.Bounds.Width,
                        e.Bounds.Height), sf);
                }
            }
            else
            {
                if(images != null && e.Index < images.Images.Count)
                {
                    // In left-to-right mode the text starts 5 pixels past the icon but keeps the
                    // full width, so its rectangle runs past the right edge of the item by the
                    // icon width plus 5.
                    e.Graphics.DrawString(strText, f, itemBrush,
                        new RectangleF(
                        e.Bounds.X + 5 + images.Images[e.Index].Width,
                        e.Bounds.Y,
                        e.Bounds.Width,
                        e.Bounds.Height), sf);
                    if(isVistaStyle)
                    {
                        // The icon is drawn at its own size from the top-left corner and is not
                        // centred or scaled to the item height.
                        e.Graphics.DrawImage(images.Images[e.Index], e.Bounds.X, e.Bounds.Y);
                    }
                    else
                    {
                        e.Graphics.DrawImage(images.Images[e.Index], e.Bounds.X, e.Bounds.Y);
                    }
                }
                else
                {
                    e.Graphics.DrawString(strText, f, itemBrush,
                        new RectangleF(
                        e.Bounds.X,
                        e.Bounds.Y,
                        e.Bounds.Width,
                        e.Bounds.Height), sf);
                }
            }
            if(selMode != SelectionMode.None)
            { 
                e.DrawFocusRectangle();
            }
            sf.Dispose();
            hotBrush.Dispose();
            itemBrush.Dispose();
        }
        #endregion
    }
}

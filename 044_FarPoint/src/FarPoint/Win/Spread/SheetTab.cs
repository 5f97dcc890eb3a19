/*
 * Holds a sheet tab's look (colors, font, size, image and its alignment) plus nested SheetTab
 * instances used as hover and protected styles. Setters tell the owner about changes: color
 * changes invalidate the owner control, while the other settings call GetRootWorkbook().m_ahe()
 * when the owner is a RalraNo. The ShouldSerialize methods decide which values differ from their
 * defaults. Serialize writes only those values as XML elements, writing nested styles recursively,
 * and Deserialize reads the same elements back.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Drawing;
using FarPoint.Win;
using System.Resources;
using System.Windows.Forms ;
using System.Xml ;
using System.Globalization ;

namespace FarPoint.Win.Spread
{
	[ToolboxItem(false), FpDescription("Class.SheetTab"), Serializable]
	public class SheetTab : ISerializeSupport
	{
		/// <summary>
		/// A size of -1 marks an unset size, and ShouldSerializeSize and the Size setter both
		/// depend on that value.
		/// </summary>
		public SheetTab()
		{
			_size = -1;
		}

		/// <param name="owner">The owner Spread component.</param>
		public SheetTab(Control owner)
		{
			_owner = owner;
			_size = -1;
		}

        /// <param name="owner">The owner Spread component.</param>
        /// <param name="backColor">Background color of the tab</param>
        /// <param name="foreColor">Foreground text color of the tab</param>
        /// <param name="font">Font of the tab text</param>
        public SheetTab(Control owner, Color backColor, Color foreColor, Font font) : this(owner)
		{
			// Fields are assigned directly rather than through the setters, so construction
			// neither invalidates the owner nor calls the workbook.
			_backColor = backColor;
			_foreColor = foreColor;
			_font = font;
		}

		/// <param name="owner">The owner Spread component.</param>
		/// <param name="backColor">Background color of the tab</param>
		/// <param name="foreColor">Foreground text color of the tab</param>
		/// <param name="font">Font of the tab text</param>
		/// <param name="size">Height or Width of the sheet tab</param>
		public SheetTab(Control owner, Color backColor, Color foreColor, Font font, int size)
			: this(owner, backColor, foreColor,	font)
		{
			_size = size;
		}

		/// <summary>
		/// Assigning a new owner stores it without refreshing anything. The field is
		/// [NonSerialized], so after binary deserialization the owner is null until it is set
		/// again.
		/// </summary>
		internal Control Owner
		{
			get {return _owner;}
			set {_owner = value;}
		}

		/// <summary>
		/// Most values go through the public setters, so each one can notify the owner and Size is
		/// range-checked again. The hover and protected styles are copied as references, so both
		/// tabs then share the same nested instances.
		/// </summary>
		internal void CopyFrom(SheetTab tab)
		{
			BackColor = tab.BackColor;
			ForeColor = tab.ForeColor;
			Size = tab.Size;
			Font = tab.Font;
			_protectedStyle = tab._protectedStyle;
			_hoverStyle = tab._hoverStyle;
			Image = tab.Image;
            ImageAlign = tab.ImageAlign;
		}

        /// <summary>
        /// Gets or sets the image alignment in the sheet tab.
        /// </summary>
        [DefaultValue(ContentAlignment.MiddleLeft), FpDescription("SheetTab.ImageAlign")]
        public ContentAlignment ImageAlign
        {
            get { return _imageAlignment; }
            set
            {
                _imageAlignment = value;
				// Only an RalraNo owner is refreshed; any other Control owner just stores the
				// value.
				RalraNo s = _owner as RalraNo;
				if (s != null)
				{
					s.GetRootWorkbook().m_ahe();
				}
            }
        }

        /// <summary>
        /// Gets or sets the image to display in the sheet tab.
        /// </summary>
        [Editor("System.Drawing.Design.ImageEditor, System.Drawing.Design, version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", "System.Drawing.Design.UITypeEditor, System.Drawing, version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        [DefaultValue(null), FpDescription("SheetTab.Image"), TypeConverter(typeof(FarPoint.Win.FpImageConverter))]
        public Image Image
        {
            get { return _image; }
            set
            {
                _image = value;
				RalraNo s = _owner as RalraNo;
				if (s != null)
				{
					s.GetRootWorkbook().m_ahe();
				}

            }
        }


		/// <summary>
		/// Gets or sets the background color.
		/// </summary>
		[DefaultValue(typeof(Color), ""), FpDescription("SheetTab.BackColor")]
		public Color BackColor
		{
			get {return _backColor;}
			set
			{
				_backColor = value;
				if (_owner != null)
					_owner.Invalidate();
			}
		}

		/// <summary>
		/// Gets or sets the foreground (text) color.
		/// </summary>
		[DefaultValue(typeof(Color), ""), FpDescription("SheetTab.ForeColor")]
		public Color ForeColor
		{
			get {return _foreColor;}
			set 
			{
				_foreColor = value;
				if (_owner != null)
					_owner.Invalidate();
			}
		}

		/// <summary>
		/// Gets or sets the font.
		/// </summary>
		[DefaultValue(null), FpDescription("SheetTab.Font")]
		public System.Drawing.Font Font
		{
			get {return _font;}
			set 
			{
				_font = value;
				RalraNo s = _owner as RalraNo;
				if (s != null)
				{
					s.GetRootWorkbook().m_ahe();
				}
			}
		}


        /// <summary>
        /// Gets or sets the style for the SheetTab when the mouse hovers over it.
        /// </summary>
        [TypeConverter(typeof(NamedStyleConverter3))]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [FpDescription("SheetTab.HoverStyle")]
        public SheetTab HoverStyle
        {
            get
            {
                // The style is created lazily only when this tab has an owner. A tab without an
                // owner, including any nested style created here, returns null. The new instance
                // has no owner itself, so changes to it do not notify anything.
                if (_owner != null && _hoverStyle == null)
                {
                    _hoverStyle = new SheetTab();
                }
                return _hoverStyle;
            }
            set
            {
                _hoverStyle = value;
				RalraNo s = _owner as RalraNo;
				if (s != null)
				{
					s.GetRootWorkbook().m_ahe();
				}
            }
        }


        /// <summary>
        /// Gets or sets the style to use when the current sheet is protected.
        /// </summary>
        [TypeConverter(typeof(NamedStyleConverter3))]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [FpDescription("SheetTab.ProtectedStyle")]
        public SheetTab ProtectedStyle
        {
            get
            {
                // Uses the same lazy rule as HoverStyle: it is created only when an owner exists,
                // and the created style has no owner.
                if (_owner != null && _protectedStyle == null)
                {
                    _protectedStyle = new SheetTab();
                }
                return _protectedStyle;
            }
            set
            {
                _protectedStyle = value;
				RalraNo s = _owner as RalraNo;
				if (s != null)
				{
					s.GetRootWorkbook().m_ahe();
				}
            }
        }


        /// <summary>
        /// Gets the HoverStyle property without instantiating it.
        /// </summary>
        internal SheetTab RawHoverStyle
        {
            // Lets callers check for a hover style without the getter's side effect of creating an
            // empty one.
            get { return _hoverStyle; }
        }


        /// <summary>
        /// Gets the ProtectedStyle property without instantiating it.
        /// </summary>
        internal SheetTab RawProtectedStyle
        {
            get { return _protectedStyle; }
        }

        #region Persistence
        private bool ShouldSerializeHoverStyle()
        {
            // An empty style created by the lazy getter has no non-default values, so it is not
            // persisted.
            return _hoverStyle != null && _hoverStyle.ShouldSerializeSheetTab();
        }

        private bool ShouldSerializeProtectedStyle()
        {
            return _protectedStyle != null && _protectedStyle.ShouldSerializeSheetTab();
        }

		private bool ShouldSerializeFont()
		{
			return _font != null;
		}
		private bool ShouldSerializeBackColor()
		{
			return _backColor != Color.Empty;
		}
		private bool ShouldSerializeForeColor()
		{
			return _foreColor != Color.Empty;
		}
		private bool ShouldSerializeSize()
		{
			return (_size != -1);
		}
		/// <summary>
		/// Returns true if any setting differs from its default. For example, a tab whose only
		/// change is Size = 20 returns true, and a freshly constructed tab returns false.
		/// </summary>
		internal bool ShouldSerializeSheetTab()
		{
			return (ShouldSerializeFont() || ShouldSerializeBackColor() || 
				ShouldSerializeForeColor() || ShouldSerializeSize() || 
				Image != null || ImageAlign != ContentAlignment.MiddleLeft ||
                ShouldSerializeHoverStyle() || ShouldSerializeProtectedStyle());
		}
        #endregion

        /// <summary>
        /// Gets or sets the height or width of the SheetTab.
        /// </summary>
        [DefaultValue(-1), FpDescription("SheetTab.Size")]
		public int Size
		{
			get {return _size;}
			set
			{
				// The accepted values are -1 (unset) and positive numbers. For example, 0 and -5
				// throw, 30 is stored, and -1 resets the size to the default.
				if (value < -1 || value == 0)
				{
					throw new ArgumentOutOfRangeException("Size", value, SpreadResources.Strings.GetString("RalraNo.InvalidTabSize"));
				}
				_size = value;
				RalraNo s = _owner as RalraNo;
				if (s != null)
				{
					s.GetRootWorkbook().m_ahe();
				}
			}
		}

		/// <summary>
		/// Elements are written in a fixed order: ForeColor, BackColor, Size, Font, Image,
		/// ImageAlign, then the nested styles. Each nested style is wrapped in its own named
		/// element and fills that element with its own child elements. The method returns true in
		/// every case.
		/// </summary>
		bool ISerializeSupport.Serialize(XmlTextWriter writer)
		{
			if (ShouldSerializeForeColor())
			{
				Serializer.SerializeColor(_foreColor, "ForeColor", writer);
			}
			if (ShouldSerializeBackColor())
			{
				Serializer.SerializeColor(_backColor , "BackColor" , writer);
			}
			if(ShouldSerializeSize())
			{
				// The invariant culture keeps the number format independent of the machine's
				// regional settings, which matches XmlConvert.ToInt32 on read.
				writer.WriteElementString("Size",_size.ToString(System.Globalization.CultureInfo.InvariantCulture));
			}
			if(ShouldSerializeFont())
			{
                Serializer.SerializeFont(_font, "Font", writer);
			}
			if (Image != null)
            {
                Serializer.SerializeImage(Image, "Image", writer);
            }
			if (ImageAlign != ContentAlignment.MiddleLeft)
            {
                Serializer.SerializeEnum(ImageAlign, "ImageAlign", writer);
            }
            if (ShouldSerializeHoverStyle())
            {
                writer.WriteStartElement("HoverStyle");
                ((ISerializeSupport)_hoverStyle).Serialize(writer);
                writer.WriteEndElement();
            }
            if (ShouldSerializeProtectedStyle())
            {
                writer.WriteStartElement("ProtectedStyle");
                ((ISerializeSupport)_protectedStyle).Serialize(writer);
                writer.WriteEndElement();
            }
            return true;
		}
		bool ISerializeSupport.Deserialize(XmlNodeReader reader)
		{
			// Only the colors, font and size are reset before reading. The image, alignment and
			// nested styles keep their current values when the XML has no element for them.
			_foreColor = Color.Empty;
			_backColor = Color.Empty;
			_font = null;
			_size = -1;

			// When read is false, the loop skips Read and inspects the reader's current node
			// again. It is cleared after ExtractNode so that the node positioned there is not
			// skipped.
			bool read = true;
			// These flags record which simple element is open. A start element sets its flag, the
			// following text node is routed to that setting, and the matching end element clears
			// the flag.
			bool foreColor = false;
			bool backColor = false;
            bool image = false;
			bool size = false;
            bool align = false;


			while (read ? reader.Read() : true)
			{
				read = true;
				switch (reader.NodeType)
				{
					case XmlNodeType.Element:
						if (reader.Name.Equals("ForeColor"))
						{
							foreColor = true;

						}
						else if(reader.Name.Equals("BackColor"))
						{
							backColor = true;
						}
						else if(reader.Name.Equals("Font"))
						{
                            // A null result from DeserializeFont leaves the font null, as it was
                            // reset above.
                            System.Drawing.Font font = Serializer.DeserializeFont(Serializer.ExtractNode(reader));
                            if (font != null)
                            {
                                Font = font;
                            }
							read = false;
						}
                        else if (reader.Name.Equals("Image"))
                        {
                            image = true;
                        }
                        else if (reader.Name.Equals("ImageAlign"))
                        {
                            align = true;
                        }
                        else if (reader.Name.Equals("HoverStyle"))
                        {
                            // Nested styles are read into fresh SheetTab instances, which have no
                            // owner, and are then stored in the fields without notifying the
                            // owner.
                            SheetTab tab = new SheetTab();
                            ((ISerializeSupport)tab).Deserialize(Serializer.ExtractNode(reader));
                            _hoverStyle = tab;
                            read = false;
                        }
                        else if (reader.Name.Equals("ProtectedStyle"))
                        {
                            SheetTab tab = new SheetTab();
                            ((ISerializeSupport)tab).Deserialize(Serializer.ExtractNode(reader));
                            _protectedStyle = tab;
							read = false;
                        }
						else if(reader.Name.Equals("Size"))
						{
							size = true;
						}
						break;
					case XmlNodeType.Text:
						// If more than one flag were set, the order of these tests gives priority
						// to BackColor, then ForeColor, Size, Image and ImageAlign.
						if(backColor)
						{
							BackColor = Serializer.DeserializeColorValue(reader.Value);
						}
						else if(foreColor)
						{
							ForeColor = Serializer.DeserializeColorValue(reader.Value);
						}
						else if(size)
						{
							// The value goes directly into the field, so the Size setter's range
							// check and its workbook call do not run here.
							_size = XmlConvert.ToInt32(reader.Value);
						}
                        else if (image)
                        {
                            Image = (System.Drawing.Image)Serializer.DeserializeImage(reader.Value);
                        }
                        else if (align)
                        {
                            ImageAlign = (ContentAlignment)Serializer.DeserializeEnumValue(reader.Value, typeof(ContentAlignment));
                        }
						break;

					case XmlNodeType.EndElement:
						if(foreColor && reader.Name.Equals("ForeColor"))
						{
							foreColor = false;
							break;
						}
						else if(backColor && reader.Name.Equals("BackColor"))
						{
							backColor = false;
							break;
						}
						else if(size && reader.Name.Equals("Size"))
						{
							size = false;
							break;
						}
                        else if (image && reader.Name.Equals("Image"))
                        {
                            image = false;
                            break;
                        }
                        else if (align)
                        {
                            if (reader.Name.Equals("ImageAlign"))
                            {
                                align = false;
                                break;
                            }
                        }
                        break;

				}
			}

			// The loop ends only when Read returns false, and the method returns true in every
			// case.
			return true;
		}

        /// <summary>
        /// Null until assigned, deserialized or created by the owner-dependent getter.
        /// </summary>
        private SheetTab _hoverStyle;
        private SheetTab _protectedStyle;
        private System.Drawing.Image _image;
        private Color _backColor = Color.Empty;
        private Color _foreColor = Color.Empty;
        /// <summary>
        /// -1 means no explicit size was given, and every constructor sets this value.
        /// </summary>
        private int _size;
        private Font _font;
        [NonSerialized]
        private Control _owner;
        /// <summary>
        /// MiddleLeft matches the DefaultValue attribute and the checks that skip persisting the
        /// alignment.
        /// </summary>
        private ContentAlignment _imageAlignment = ContentAlignment.MiddleLeft;
	}
}

/*
 * Defines the grouping styles of a spreadsheet and a list that holds them. GroupInfo keeps two
 * StyleInfo objects, one read by the header properties and one by the Footer properties, plus an
 * indent width and colour. Each setter that changes a value raises Changed with CellsUpdated.
 * GetAppearance and GetFooterAppearance copy the styles into an Appearance, and Serialize and
 * Deserialize save and restore them as XML. GroupInfoCollection is a lazily created ArrayList that
 * hooks every item's Changed and re-raises it through its own Changed, so one subscriber on the
 * list hears edits to any item as well as adds, inserts and removals.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Data;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using FarPoint.Win.Spread.Design;
using FarPoint.Win.Spread.Model;

namespace FarPoint.Win.Spread
{
    [Serializable()]
	[TypeConverter(typeof(GroupInfoConverter))]
	public class GroupInfo : ICanSerializeXml, ISerializeSupport
    {
        /// <summary>
        /// Calls Reset so that a new instance starts with every default applied.
        /// </summary>
        public GroupInfo()
		{
			Reset();
		}

		/// <summary>
		/// Both StyleInfo objects are replaced before the defaults are assigned, so each setter
		/// compares against a fresh StyleInfo, not the old values. Font and FooterFont are not
		/// assigned here, so they keep whatever a new StyleInfo holds. m_indent and m_indentColor
		/// are written directly and raise no Changed notice.
		/// </summary>
		public void Reset()
		{
			m_cstColor = new StyleInfo();
			m_fstColor = new StyleInfo();
			FooterBackColor = DefaultFooterBackColor;
			FooterForeColor = DefaultFooterForeColor;
			FooterHorizontalAlignment = DefaultFooterHorizontalAlignment;
			FooterVerticalAlignment = DefaultFooterVerticalAlignment;
			FooterBorder = DefaultFooterBorder;
			ForeColor = DefaultForeColor;
			BackColor = DefaultBackColor;
			m_indent = DefaultIndent;
			m_indentColor = DefaultIndentColor;
			HorizontalAlignment = DefaultHorizontalAlignment;
			VerticalAlignment = DefaultVerticalAlignment;
			Border = DefaultBorder;
		}


		/// <summary>
		/// NonSerialized keeps subscribers out of binary serialization. The Synchronized add and
		/// remove accessors lock the instance while the handler list changes.
		/// </summary>
		[NonSerialized]
		private SheetStyleModelEventHandler _changed;
		public event SheetStyleModelEventHandler Changed
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				_changed += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				_changed -= value;
			}
		}

		/// <summary>
		/// Virtual hook that every property setter reaches through FireChanged. The null check
		/// covers the case where nobody has subscribed.
		/// </summary>
		protected virtual void OnChanged(SheetStyleModelEventArgs e)
		{
			if( _changed != null )
				_changed(this, e);
		}

		/// <summary>
		/// Every setter in this class passes -1, -1, 1, 1 with CellsUpdated, so receivers learn
		/// only that group styling changed, not which cells.
		/// </summary>
		protected void FireChanged(int row, int column, int rowCount, int columnCount, SheetStyleModelEventType type)
		{
			OnChanged(new SheetStyleModelEventArgs(row, column, rowCount, columnCount, type));
		}
		/// <summary>
		/// m_cstColor backs ForeColor, BackColor, Font, both alignments and Border. m_fstColor
		/// backs the matching Footer properties.
		/// </summary>
		private StyleInfo m_cstColor;
		private StyleInfo m_fstColor;
		/// <summary>
		/// Reset and Serialize both compare against these statics. A value equal to its default is
		/// not written to XML, so changing a default also changes how older saved XML without that
		/// element loads.
		/// </summary>
		private static Color DefaultBackColor = Color.White;
		private static Color DefaultForeColor = Color.SteelBlue;
		private static int DefaultIndent = 15;
		private static Color DefaultIndentColor = Color.AntiqueWhite;
		private static CellHorizontalAlignment DefaultHorizontalAlignment = CellHorizontalAlignment.Left;
		private static CellVerticalAlignment DefaultVerticalAlignment = CellVerticalAlignment.Center;
		/// <summary>
		/// A single border object created once, so every Reset assigns this same instance.
		/// </summary>
		private static IBorder DefaultBorder = new LineBorder(Color.SteelBlue, 2, false, false, false, true);
		private static Color DefaultFooterBackColor = Color.White;
		private static Color DefaultFooterForeColor = Color.SteelBlue;
		private static CellHorizontalAlignment DefaultFooterHorizontalAlignment = CellHorizontalAlignment.Left;
		private static CellVerticalAlignment DefaultFooterVerticalAlignment = CellVerticalAlignment.Center;
		private static IBorder DefaultFooterBorder = new LineBorder(Color.SteelBlue, 2, false, false, false, true);

		/// <summary>
		/// These initializers run before the constructor body, and Reset then assigns the same
		/// values again.
		/// </summary>
		private int m_indent = DefaultIndent;
		private Color m_indentColor = DefaultIndentColor;

		/// <summary>
		/// Fills the caller's Appearance, or a new one when null, and returns it so a caller can
		/// reuse one object across calls. Only the colours, font and alignments are copied and both
		/// buttons are turned off; Border, Indent and IndentColor are not carried over.
		/// </summary>
		public Appearance GetAppearance(Appearance appearance)
		{
			if (appearance == null)
			{
				appearance = new Appearance();
			}
			appearance.BackColor = BackColor;
			appearance.ForeColor = ForeColor;
			appearance.Font = Font;
			appearance.HorizontalAlignment = HorizontalAlignment;
			appearance.VerticalAlignment = VerticalAlignment;
			appearance.DrawPrimaryButton = false;
			appearance.DrawSecondaryButton = false;
			return appearance;
		}

		/// <summary>
		/// Footer counterpart of GetAppearance, reading the m_fstColor values.
		/// </summary>
		public Appearance GetFooterAppearance(Appearance appearance)
		{
			if (appearance == null)
			{
				appearance = new Appearance();
			}
			appearance.BackColor = FooterBackColor;
			appearance.ForeColor = FooterForeColor;
			appearance.Font = FooterFont;
			appearance.HorizontalAlignment = FooterHorizontalAlignment;
			appearance.VerticalAlignment = FooterVerticalAlignment;
			appearance.DrawPrimaryButton = false;
			appearance.DrawSecondaryButton = false;
			return appearance;
		}

		/// <summary>
		/// As in every setter here, assigning the current value does nothing. Assigning SteelBlue
		/// to a default instance raises no event, while Red stores the colour and fires
		/// CellsUpdated.
		/// </summary>
		[FpDescription("GroupInfo.ForeColor")]
		[DefaultValue(typeof(Color), "SteelBlue")]
		public Color ForeColor
		{
			get { return m_cstColor.ForeColor; }
			set
			{
				if (m_cstColor.ForeColor != value)
				{
					m_cstColor.ForeColor = value;
					this.FireChanged(-1, -1, 1, 1, SheetStyleModelEventType.CellsUpdated);
				}
			}
		}

		[FpDescription("GroupInfo.FooterForeColor")]
		[DefaultValue(typeof(Color), "SteelBlue")]
		public Color FooterForeColor
		{
			get { return m_fstColor.ForeColor; }
			set
			{
				if (m_fstColor.ForeColor != value)
				{
					m_fstColor.ForeColor = value;
					this.FireChanged(-1, -1, 1, 1, SheetStyleModelEventType.CellsUpdated);
				}
			}
		}

		[FpDescription("GroupInfo.BackColor")]
		[DefaultValue(typeof(Color), "White")]
		public Color BackColor
		{
			get { return m_cstColor.BackColor; }
			set
			{
				if (m_cstColor.BackColor != value)
				{
					m_cstColor.BackColor = value;
					FireChanged(-1, -1, 1, 1, SheetStyleModelEventType.CellsUpdated);
				}
			}
		}

		[FpDescription("GroupInfo.FooterBackColor")]
		[DefaultValue(typeof(Color), "White")]
		public Color FooterBackColor
		{
			get { return m_fstColor.BackColor; }
			set
			{
				if (m_fstColor.BackColor != value)
				{
					m_fstColor.BackColor = value;
					FireChanged(-1, -1, 1, 1, SheetStyleModelEventType.CellsUpdated);
				}
			}
		}
		
		/// <summary>
		/// DefaultValue null tells the designer that having no font is the default state.
		/// </summary>
		[FpDescription("StyleInfo.Font")]
		[DefaultValue((string)null)]
		public Font Font
		{
			get { return m_cstColor.Font; }
			set
			{
				if (m_cstColor.Font != value)
				{
					m_cstColor.Font = value;
					FireChanged(-1, -1, 1, 1, SheetStyleModelEventType.CellsUpdated);
				}
			}
		}
		
		[FpDescription("StyleInfo.Font")]
		[DefaultValue((string)null)]
		public Font FooterFont
		{
			get { return m_fstColor.Font; }
			set
			{
				if (m_fstColor.Font != value)
				{
					m_fstColor.Font = value;
					FireChanged(-1, -1, 1, 1, SheetStyleModelEventType.CellsUpdated);
				}
			}
		}

	[FpDescription("StyleInfo.HorizontalAlignment")]
		[DefaultValue(CellHorizontalAlignment.Left)]
		public CellHorizontalAlignment HorizontalAlignment
		{
			get { return m_cstColor.HorizontalAlignment; }
			set
			{
				if (m_cstColor.HorizontalAlignment != value)
				{
					m_cstColor.HorizontalAlignment = value;
					FireChanged(-1, -1, 1, 1, SheetStyleModelEventType.CellsUpdated);
				}
			}
		}
	
		[FpDescription("GroupInfo.FooterHorizontalAlignment")]
		[DefaultValue(CellHorizontalAlignment.Left)]
		public CellHorizontalAlignment FooterHorizontalAlignment
		{
			get { return m_fstColor.HorizontalAlignment; }
			set
			{
				if (m_fstColor.HorizontalAlignment != value)
				{
					m_fstColor.HorizontalAlignment = value;
					FireChanged(-1, -1, 1, 1, SheetStyleModelEventType.CellsUpdated);
				}
			}
		}
		
		[FpDescription("StyleInfo.VerticalAlignment")]
		[DefaultValue(CellVerticalAlignment.Center)]
		public CellVerticalAlignment VerticalAlignment
		{
			get { return m_cstColor.VerticalAlignment; }
			set
			{
				if (m_cstColor.VerticalAlignment != value)
				{
					m_cstColor.VerticalAlignment = value;
					FireChanged(-1, -1, 1, 1, SheetStyleModelEventType.CellsUpdated);
				}
			}
		}

		[FpDescription("GroupInfo.FooterVerticalAlignment")]
		[DefaultValue(CellVerticalAlignment.Center)]
		public CellVerticalAlignment FooterVerticalAlignment
		{
			get { return m_fstColor.VerticalAlignment; }
			set
			{
				if (m_fstColor.VerticalAlignment != value)
				{
					m_fstColor.VerticalAlignment = value;
					FireChanged(-1, -1, 1, 1, SheetStyleModelEventType.CellsUpdated);
				}
			}
		}
		
		/// <summary>
		/// RefreshProperties.All makes a property grid re-read all properties after an edit.
		/// NotifyParentProperty marks the owning property as changed when the border's own
		/// sub-properties are edited.
		/// </summary>
		[FpDescription("StyleInfo.Border")]
		[TypeConverter(typeof(BorderConverter))]
		[RefreshProperties(RefreshProperties.All)]
		[NotifyParentProperty(true)]
		public IBorder Border
		{
			get { return m_cstColor.Border; }
			set
			{
				if (m_cstColor.Border != value)
				{
					m_cstColor.Border = value;
					FireChanged(-1, -1, 1, 1, SheetStyleModelEventType.CellsUpdated);
				}
			}
		}

		[FpDescription("StyleInfo.Border")]
		[TypeConverter(typeof(BorderConverter))]
		[RefreshProperties(RefreshProperties.All)]
		[NotifyParentProperty(true)]
		public IBorder FooterBorder
		{
			get { return m_fstColor.Border; }
			set
			{
				if (m_fstColor.Border != value)
				{
					m_fstColor.Border = value;
					FireChanged(-1, -1, 1, 1, SheetStyleModelEventType.CellsUpdated);
				}
			}
		}

		/// <summary>
		/// There is no range check, so any int, including zero or a negative value, is stored and
		/// announced.
		/// </summary>
		[FpDescription("GroupInfo.Indent")]
		[DefaultValue(15)]
		public int Indent
		{
			get { return m_indent; }
			set
			{
				if (m_indent != value)
				{
					m_indent = value;
					FireChanged(-1, -1, 1, 1, SheetStyleModelEventType.CellsUpdated);
				}
			}
		}

		[FpDescription("GroupInfo.IndentColor")]
		[DefaultValue(typeof(Color), "AntiqueWhite")]
		public Color IndentColor
		{
			get { return m_indentColor; }
			set
			{
				if (m_indentColor != value)
				{
					m_indentColor = value;
					FireChanged(-1, -1, 1, 1, SheetStyleModelEventType.CellsUpdated);
				}
			}
		}

		/// <summary>
		/// Always true, so serializers treat this type as able to write itself to XML.
		/// </summary>
		[Browsable(false)]
		public bool CanSerializeXml
		{
			get { return true; }
		}
		
		/// <summary>
		/// Writes child elements into whatever element the caller has open. Colours, alignments and
		/// indent are written only when they differ from the statics; Border, Font, FooterBorder
		/// and FooterFont are handed to Serializer every time. With Indent 20 an Indent element
		/// holding "20" is written; with 15 nothing is written, and a fresh instance loading the
		/// XML keeps 15 from Reset.
		/// </summary>
		public virtual bool Serialize(XmlTextWriter w)
		{
			if (BackColor != DefaultBackColor)
			{
				Serializer.SerializeColor(BackColor, "BackColor", w);
			}
			if (ForeColor != DefaultForeColor)
			{
				Serializer.SerializeColor(ForeColor, "ForeColor", w);
			}
			Serializer.SerializeObject(Border, "Border", w, System.Reflection.Assembly.GetExecutingAssembly());
			if (HorizontalAlignment != DefaultHorizontalAlignment)
			{
				Serializer.SerializeEnum(HorizontalAlignment, "HorizontalAlignment", w);
			}
			if (VerticalAlignment != DefaultVerticalAlignment)
			{
				Serializer.SerializeEnum(VerticalAlignment, "VerticalAlignment", w);
			}
			Serializer.SerializeFont(Font, "Font", w);			
			if (FooterBackColor != DefaultFooterBackColor)
			{
				Serializer.SerializeColor(FooterBackColor, "FooterBackColor", w);
			}
			if (FooterForeColor != DefaultFooterForeColor)
			{
				Serializer.SerializeColor(FooterForeColor, "FooterForeColor", w);
			}
			if (FooterHorizontalAlignment != DefaultFooterHorizontalAlignment)
			{
				Serializer.SerializeEnum(FooterHorizontalAlignment, "FooterHorizontalAlignment", w);
			}
			if (FooterVerticalAlignment != DefaultFooterVerticalAlignment)
			{
				Serializer.SerializeEnum(FooterVerticalAlignment, "FooterVerticalAlignment", w);
			}
			Serializer.SerializeObject(FooterBorder, "FooterBorder", w, System.Reflection.Assembly.GetExecutingAssembly());
			Serializer.SerializeFont(FooterFont, "FooterFont", w);			
			if (IndentColor != DefaultIndentColor)
			{
				Serializer.SerializeColor(IndentColor, "IndentColor", w);
			}
			if (Indent != DefaultIndent)
			{
				Serializer.SerializeString(Indent.ToString(), "Indent", w);
			}
			return true;
		}
		
		/// <summary>
		/// Applies saved values onto the current state without calling Reset, so any element absent
		/// from the XML leaves its property unchanged. Simple values use a flag-per-element scheme:
		/// the start tag sets a flag, the following Text node applies the value, and the end tag
		/// clears the flag. The loop stops only when Read returns false.
		/// </summary>
		public virtual bool Deserialize(XmlNodeReader r)
		{
			bool readnext = true; // sequential read cursor
			bool bBackColor = false;
			bool bForeColor = false;
			bool bHorizontalAlignment = false;
			bool bVerticalAlignment = false;
			bool bFooterBackColor = false;
			bool bFooterForeColor = false;
			bool bFooterHorizontalAlignment = false;
			bool bFooterVerticalAlignment = false;
			bool bIndent = false;
			bool bIndentColor = false;
			
			// An empty element has no children, so every property keeps its current value.
			if( r.IsEmptyElement )
				return true;
			
			// Once a nested deserializer has consumed an element, the reader already sits on the
			// next node, so readnext is false and that node is handled without another Read.
			while ( (readnext ? r.Read() : true) )
			{
				readnext = true;
				switch ( r.NodeType )
				{
					// Names not listed here fall to break and are ignored. Because no flag is set
					// for them, their text is ignored too.
					case XmlNodeType.Element:
						if ( r.Name.Equals("BackColor") )
						{
							bBackColor = true; continue;
						}
						if ( r.Name.Equals("Border") )
						{
							// A null result leaves the current Border in place rather than
							// clearing it.
							object _obj = Serializer.CreateObjectInstanceAndDeserialize(r, typeof( IBorder ));
							if (_obj != null)
							{
								Border = (IBorder)_obj;
							}
							readnext = false;
							continue;
						}
						if ( r.Name.Equals("Font") )
						{
							// ExtractNode hands the font element to DeserializeFont, and the
							// reader has moved on by the time it returns, hence readnext is false.
							Font = Serializer.DeserializeFont(Serializer.ExtractNode(r));
							
							readnext = false;
							continue;
						}
						if ( r.Name.Equals("ForeColor") )
						{
							bForeColor = true; continue;
						}
						if ( r.Name.Equals("HorizontalAlignment") )
						{
							bHorizontalAlignment = true; continue;
						}
						if ( r.Name.Equals("VerticalAlignment") )
						{
							bVerticalAlignment = true; continue;
						}
						if ( r.Name.Equals("Indent") )
						{
							bIndent = true; continue;
						}
						if ( r.Name.Equals("IndentColor") )
						{
							bIndentColor = true; continue;
						}
						if ( r.Name.Equals("FooterBorder") )
						{
							object _obj = Serializer.CreateObjectInstanceAndDeserialize(r, typeof( IBorder ));
							if (_obj != null)
							{
								FooterBorder = (IBorder)_obj;
							}
							readnext = false;
							continue;
						}
						if ( r.Name.Equals("FooterFont") )
						{
							FooterFont = Serializer.DeserializeFont(Serializer.ExtractNode(r));
							
							readnext = false;
							continue;
						}
						if ( r.Name.Equals("FooterBackColor") )
						{
							bFooterBackColor = true; continue;
						}
						if ( r.Name.Equals("FooterForeColor") )
						{
							bFooterForeColor = true; continue;
						}
						if ( r.Name.Equals("FooterHorizontalAlignment") )
						{
							bFooterHorizontalAlignment = true; continue;
						}
						if ( r.Name.Equals("FooterVerticalAlignment") )
						{
							bFooterVerticalAlignment = true; continue;
						}
						break;
						
					// The first set flag decides which property receives the text. Because flags
					// are cleared on their end tags, at most one is normally set.
					case XmlNodeType.Text:
						if (bBackColor)
						{
							BackColor = Serializer.DeserializeColorValue(r.Value); continue;
						}
						if (bForeColor)
						{
							ForeColor = Serializer.DeserializeColorValue(r.Value); continue;
						}
						if (bHorizontalAlignment)
						{
							
							HorizontalAlignment = (CellHorizontalAlignment)Serializer.DeserializeEnumValue(r.Value, typeof(CellHorizontalAlignment)); continue;
						}
						if (bVerticalAlignment)
						{
							
							VerticalAlignment = (CellVerticalAlignment)Serializer.DeserializeEnumValue(r.Value, typeof(CellVerticalAlignment)); continue;
						}
						if (bIndent)
						{
							// Writes the field directly, skipping the setter, so loading an indent
							// raises no Changed notice. XmlConvert.ToInt32 throws FormatException
							// on text such as "1.5" and OverflowException on values beyond the
							// Int32 range.
							m_indent = XmlConvert.ToInt32(r.Value); continue;
						}
						if (bIndentColor)
						{
							IndentColor = Serializer.DeserializeColorValue(r.Value); continue;
						}
						if (bFooterBackColor)
						{
							FooterBackColor = Serializer.DeserializeColorValue(r.Value); continue;
						}
						if (bFooterForeColor)
						{
							FooterForeColor = Serializer.DeserializeColorValue(r.Value); continue;
						}
						if (bFooterHorizontalAlignment)
						{
							
							FooterHorizontalAlignment = (CellHorizontalAlignment)Serializer.DeserializeEnumValue(r.Value, typeof(CellHorizontalAlignment)); continue;
						}
						if (bFooterVerticalAlignment)
						{
							
							FooterVerticalAlignment = (CellVerticalAlignment)Serializer.DeserializeEnumValue(r.Value, typeof(CellVerticalAlignment)); continue;
						}
						break;
						
					// Clearing the flag on the matching end tag keeps later Text nodes from being
					// applied to a property whose element has already closed.
					case XmlNodeType.EndElement:
						if ( bBackColor && r.Name.Equals("BackColor") )
						{
							bBackColor = false;
						}
						else
						if ( bForeColor && r.Name.Equals("ForeColor") )
						{
							bForeColor = false;
						}
						else
						if ( bHorizontalAlignment && r.Name.Equals("HorizontalAlignment") )
						{
							bHorizontalAlignment = false;
						}
						else
						if ( bVerticalAlignment && r.Name.Equals("VerticalAlignment") )
						{
							bVerticalAlignment = false;
						}
						else
						if ( bIndent && r.Name.Equals("Indent") )
						{
							bIndent = false;
						}
						if ( bIndentColor && r.Name.Equals("IndentColor") )
						{
							bIndentColor = false;
						}
						else
						if ( bFooterBackColor && r.Name.Equals("FooterBackColor") )
						{
							bFooterBackColor = false;
						}
						else
						if ( bFooterForeColor && r.Name.Equals("FooterForeColor") )
						{
							bFooterForeColor = false;
						}
						else
						if ( bFooterHorizontalAlignment && r.Name.Equals("FooterHorizontalAlignment") )
						{
							bFooterHorizontalAlignment = false;
						}
						else
						if ( bFooterVerticalAlignment && r.Name.Equals("FooterVerticalAlignment") )
						{
							bFooterVerticalAlignment = false;
						}
						break;
						
					default:
						break;
				}
			}
			
			return true;
		}
		
	}

    /// <summary>
    /// The Editor and DesignerSerializer attributes give the list a collection editor in the
    /// property grid and control how designer code is generated for it.
    /// </summary>
    [Serializable()]
	[Editor(typeof(GroupInfoCollectionEditor), typeof(System.Drawing.Design.UITypeEditor))]
    [DesignerSerializer(typeof (GroupInfoCollectionCodeDomSerializer), typeof (System.ComponentModel.Design.Serialization.CodeDomSerializer))]
    public class GroupInfoCollection : IEnumerable, IList, ICollection, ICanSerializeXml, ISerializeSupport
    {

        /// <summary>
        /// m_items stays null until the first Add or Insert. Every reader of the list treats null
        /// as an empty list.
        /// </summary>
        public GroupInfoCollection()
        {
            m_items = null;
        }

		/// <summary>
		/// Raised directly by Add, Insert, Clear, RemoveAt and the indexer setter, and also for
		/// each item's own Changed through Style_Changed.
		/// </summary>
		[NonSerialized]
		private SheetStyleModelEventHandler _changed;
		public event SheetStyleModelEventHandler Changed
		{
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
				_changed += value;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				_changed -= value;
			}
		}

		protected virtual void OnChanged(SheetStyleModelEventArgs e)
		{
			if( _changed != null )
				_changed(this, e);
		}

        /// <summary>
        /// Writes one GroupInfo element per item in list order; each item then writes its own
        /// children through GroupInfo.Serialize.
        /// </summary>
        public bool Serialize(XmlTextWriter w)
        {
            foreach (GroupInfo groupInfo in this)
            {
                Serializer.SerializeObject(groupInfo, "GroupInfo", w, System.Reflection.Assembly.GetExecutingAssembly());
            }
            return true;
        }

        /// <summary>
        /// Appends to the items already present instead of clearing first, so loading into a
        /// non-empty list adds to it. A null result from the serializer is skipped, and readnext is
        /// false because the nested call has already advanced the reader.
        /// </summary>
        public bool Deserialize(XmlNodeReader r)
        {
            bool readnext = true; // sequential read cursor

            if (r.IsEmptyElement)
                return true;

            while ((readnext ? r.Read() : true))
            {
                readnext = true;
                switch (r.NodeType)
                {
                    case XmlNodeType.Element:
                        if (r.Name.Equals("GroupInfo"))
                        {
                            GroupInfo groupInfo = (GroupInfo)Serializer.CreateObjectInstanceAndDeserialize(r, typeof(GroupInfo));
                            if (groupInfo != null)
                            {
                                Add(groupInfo);
                            }
                            readnext = false;
                            continue;
                        }
                        break;

                    default:
                        break;
                }
            }

            return true;
        }

        
        public bool CanSerializeXml
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Returns 0 while m_items is null.
        /// </summary>
        public virtual int Count
        {
            get
            {
                if (m_items == null)
                {
                    return 0;
                }
                return m_items.Count;
            }
        }

        /// <summary>
        /// Reports no built-in synchronization. Both SyncRoot forms return the list itself, so
        /// callers lock on this instance.
        /// </summary>
        public virtual bool IsSynchronized
        {
            get { return false; }
        }

        object System.Collections.ICollection.SyncRoot
        {
            get { return this; }
        }

		/// <summary>
		/// Typed form of ICollection.SyncRoot, returning the same object.
		/// </summary>
		public virtual GroupInfoCollection SyncRoot
		{
			get { return this; }
		}

        /// <summary>
        /// Passes the typed array to the Array overload, which does all the checks.
        /// </summary>
        public virtual void CopyTo(GroupInfo[] groupInfos, int index)
        {
            CopyTo((Array)groupInfos, index);
        }

        /// <summary>
        /// The checks run in this order: null array, rank other than 1, empty list (which returns
        /// before index is checked), room in the array, then negative index. With 3 items and a
        /// 5-slot array, index 2 fills slots 2 to 4, while index 3 fails because 3 &gt; 5 - 3.
        /// </summary>
        public virtual void CopyTo(Array array, int index)
        {
            if (array == null)
            {
                throw new ArgumentNullException(SpreadResources.Strings.GetString("RalraNo.NullOrEmptyArrayArgument"));
            }
            if (array.Rank != 1)
            {
                throw new ArgumentException(string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidArrayRank"), array.Rank.ToString()));
            }

            if (m_items == null || m_items.Count == 0)
            {
                return;
            }

            if (index >= array.Length || m_items.Count > array.Length - index)
            {
                throw new ArgumentException(string.Format(SpreadResources.Strings.GetString("RalraNo.InsufficientArrayLength"), array.Length.ToString(), (m_items.Count + index).ToString()));
            }
            if (index < 0)
            {
                throw new IndexOutOfRangeException(string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidIndex4"), index.ToString()));
            }

            try
            {
                int j = m_items.Count;
                for (int i = 0; i < j; i++)
                {
                    array.SetValue(m_items[i], index + i);
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        public bool IsFixedSize
        {
            get { return false; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        /// <summary>
        /// Non-generic indexer for IList callers. Reads go through the typed indexer, and writes of
        /// any value that is not a GroupInfo throw ArgumentException.
        /// </summary>
        object System.Collections.IList.this[int index]
        {
            get { return this[index]; }
            set
            {
                if (value is GroupInfo)
                {
                    this[index] = (GroupInfo)value;
                    return;
                }
                throw new ArgumentException(string.Format(SpreadResources.Strings.GetString("RalraNo.GroupInfoExpected"), value.GetType().ToString()));
            }
        }

        /// <summary>
        /// The getter accepts only 0 to Count - 1. The setter rejects null, swaps the item in
        /// place, unhooks the old item, hooks the new one and raises ModelUpdated with every
        /// position set to -1.
        /// </summary>
        public virtual GroupInfo this[int index]
        {
            get
            {
                if ((0 <= index && index < Count))
                {
                    return (GroupInfo)m_items[index];
                }
                throw new IndexOutOfRangeException(SpreadResources.Strings.GetString("RalraNo.InvalidIndex5") + index.ToString());
            }
            set
            {
                if (value == null)
                    throw new ArgumentNullException("value", SpreadResources.Strings.GetString("RalraNo.NamedStyleCollectionCannotBeNull"));

                if ((0 <= index && index < Count))
                {
                    if (m_items == null)
                    {
                        m_items = new ArrayList();
                    }

                    GroupInfo oldStyle = m_items[index] as GroupInfo;
                    m_items[index] = value;

                    oldStyle.Changed -= new SheetStyleModelEventHandler(Style_Changed);

                    // Removing the handler before adding it keeps a single subscription even when
                    // the same instance is written back into its own slot.
                    value.Changed -= new SheetStyleModelEventHandler(Style_Changed);
                    value.Changed += new SheetStyleModelEventHandler(Style_Changed);

                    OnChanged(new SheetStyleModelEventArgs(-1, -1, -1, -1, SheetStyleModelEventType.ModelUpdated));
                    return;
                }
                throw new IndexOutOfRangeException(SpreadResources.Strings.GetString("RalraNo.InvalidIndex5") + index.ToString());
            }
        }

        /// <summary>
        /// Non-generic Add for IList callers; any object that is not a GroupInfo is rejected with
        /// ArgumentException.
        /// </summary>
        int System.Collections.IList.Add(object a)
        {
            if (a is GroupInfo)
            {
                return Add((GroupInfo)a);
            }
            throw new ArgumentException(string.Format(SpreadResources.Strings.GetString("RalraNo.GroupInfoExpected"), a.GetType().ToString()));
        }

        /// <summary>
        /// Entries that are not GroupInfo, null among them, are skipped without error.
        /// </summary>
        public virtual void AddRange(ICollection c)
        {
            foreach (object obj2 in c)
            {
                if (obj2 is GroupInfo)
                {
                    Add((GroupInfo)obj2);
                }
            }
        }

        /// <summary>
        /// Each element goes through Add, so a null element throws ArgumentNullException after the
        /// earlier elements have already been added.
        /// </summary>
        public virtual void AddRange(GroupInfo[] array)
        {
            foreach (GroupInfo groupInfo in array)
            {
                Add(groupInfo);
            }
        }

        /// <summary>
        /// Returns the index the item lands at, which is the Count before adding: 0 for an empty
        /// list, 3 for a list of three. The same instance may be added more than once, yet the
        /// remove-then-add pair keeps one subscription, so its edits are forwarded once. Unlike
        /// Insert, this raises CellsUpdated.
        /// </summary>
        public virtual int Add(GroupInfo value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }
            int pos = Count;
            if (m_items == null)
            {
                m_items = new ArrayList();
            }
            m_items.Add(value);
            value.Changed -= new SheetStyleModelEventHandler(Style_Changed);
            value.Changed += new SheetStyleModelEventHandler(Style_Changed);
            OnChanged(new SheetStyleModelEventArgs(-1, -1, 1, 1, SheetStyleModelEventType.CellsUpdated));
            return pos;
        }
		
		/// <summary>
		/// Forwards the item's event arguments unchanged, but the collection becomes the sender.
		/// </summary>
		private void Style_Changed(object sender, SheetStyleModelEventArgs e)
		{
			OnChanged(e);
		}

        /// <summary>
        /// Unhooks every item so cleared items no longer feed this list's Changed, drops the list
        /// and raises CellsUpdated. When the list was never created it returns without raising
        /// anything.
        /// </summary>
        public virtual void Clear()
        {
            if (m_items == null) return;

            foreach (GroupInfo style in m_items)
            {
                if (style != null)
                {
                    style.Changed -= new SheetStyleModelEventHandler(Style_Changed);
                }
            }
            m_items = null;

            OnChanged(new SheetStyleModelEventArgs(-1, -1, 1, 1, SheetStyleModelEventType.CellsUpdated));
        }

        /// <summary>
        /// Objects that are not a GroupInfo give false instead of throwing.
        /// </summary>
        bool System.Collections.IList.Contains(object a)
        {
            return ((a is GroupInfo) && Contains((GroupInfo)a));
        }

        /// <summary>
        /// ArrayList.IndexOf matches through Equals, which GroupInfo does not override, so lookups
        /// find the same instance only, not a copy with equal settings.
        /// </summary>
        public virtual bool Contains(GroupInfo value)
        {
            return (IndexOf(value) > -1);
        }

        int System.Collections.IList.IndexOf(object a)
        {
            if (a is GroupInfo)
            {
                return IndexOf((GroupInfo)a);
            }
            return -1;
        }

        public virtual int IndexOf(GroupInfo value)
        {
            if (m_items == null)
            {
                return -1;
            }
            return m_items.IndexOf(value);
        }

        void System.Collections.IList.Insert(int a, object b)
        {
            if (b is GroupInfo)
            {
                Insert(a, (GroupInfo)b);
                return;
            }
            throw new ArgumentException(string.Format(SpreadResources.Strings.GetString("RalraNo.GroupInfoExpected"), b.GetType().ToString()));
        }

        /// <summary>
        /// Index may equal Count, which appends: with two items, index 2 adds a third at the end.
        /// Anything outside 0 to Count throws IndexOutOfRangeException.
        /// </summary>
        public virtual void Insert(int index, GroupInfo value)
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }
            int count = Count;
            if ((0 <= index && index <= count))
            {
                if (m_items == null)
                {
                    m_items = new ArrayList();
                }
                m_items.Insert(index, value);
                value.Changed -= new SheetStyleModelEventHandler(Style_Changed);
                value.Changed += new SheetStyleModelEventHandler(Style_Changed);
                OnChanged(new SheetStyleModelEventArgs(-1, -1, -1, -1, SheetStyleModelEventType.ModelUpdated));
                return;
            }
            throw new IndexOutOfRangeException(string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidIndex2"), index.ToString(), Count.ToString()));
        }

        void System.Collections.IList.Remove(object a)
        {
            if (a is GroupInfo)
            {
                Remove((GroupInfo)a);
                return;
            }
            throw new ArgumentException(string.Format(SpreadResources.Strings.GetString("RalraNo.GroupInfoExpected"), a.GetType().ToString()));
        }

        /// <summary>
        /// An item not in the list is ignored and raises no event. An instance stored twice loses
        /// only its first occurrence.
        /// </summary>
        public virtual void Remove(GroupInfo value)
        {
            int pos = IndexOf(value);
            if (pos > -1)
            {
                RemoveAt(pos);
            }
        }

        public virtual void RemoveAt(int index)
        {
            // Valid indexes run from 0 to Count - 1. The removed item is unhooked so its later
            // edits are no longer forwarded.
            if ((0 <= index && index < Count))
            {
                GroupInfo style = m_items[index] as GroupInfo;
                if (style != null)
                {
                    style.Changed -= new SheetStyleModelEventHandler(Style_Changed);
                }

                // The notice is raised after the item leaves the list, as Add and Insert do, so
                // handlers see the new Count and contents.
                m_items.RemoveAt(index);
                OnChanged(new SheetStyleModelEventArgs(-1, -1, -1, -1, SheetStyleModelEventType.ModelUpdated));
                return;
            }
            throw new IndexOutOfRangeException(string.Format(SpreadResources.Strings.GetString("RalraNo.InvalidIndex2"), index.ToString(), Count.ToString()));
        }

        /// <summary>
        /// Creates an empty list when none exists, so enumerating a new collection allocates one;
        /// Count stays 0.
        /// </summary>
        public virtual IEnumerator GetEnumerator()
        {
            if (m_items == null)
            {
                m_items = new ArrayList();
            }
            return m_items.GetEnumerator();
        }

        /// <summary>
        /// Holds GroupInfo items in order. Null stands for an empty list until an Add, Insert or
        /// enumeration creates it.
        /// </summary>
        private ArrayList m_items;
    }
}

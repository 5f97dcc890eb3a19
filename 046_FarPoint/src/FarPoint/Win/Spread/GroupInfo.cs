/*
 * Holds the styling for group rows and group footers. Two StyleInfo objects back the body and
 * footer color, font, alignment and border properties, while the indent width and indent color are
 * plain fields. Each property setter compares the new value with the current one and raises
 * Changed only when they differ, so a listener such as a containing collection gets one
 * CellsUpdated notice per real change. The constructor calls Reset, which builds both StyleInfo
 * objects and applies the static defaults. GetAppearance and GetFooterAppearance copy the settings
 * into an Appearance, and Serialize and Deserialize write and read them as XML, leaving out most
 * values that still equal their defaults.
 */
using System;
using System.Drawing;
using FarPoint.Win.Spread.Model;
using System.ComponentModel;
namespace FarPoint.Win.Spread



{
	[Serializable()]
	[TypeConverter(typeof(GroupInfoConverter))]
	public class GroupInfo : ICanSerializeXml, ISerializeSupport
	{

		#region Main 
		/// <summary>
		/// These shared defaults are used twice: Reset applies them, and Serialize compares against
		/// them to decide whether to write a value. Changing one changes both what a fresh object
		/// looks like and what gets omitted from XML. The DefaultValue attributes on the properties
		/// name the same values.
		/// </summary>
		private static Color _DefaultBackColor = System.Drawing.Color.White;
		private static Color _DefaultForeColor = System.Drawing.Color.SteelBlue;
		private static int _DefaultIndent = 15;
		private static Color _DefaultIndentColor = System.Drawing.Color.AntiqueWhite;
		private static CellHorizontalAlignment _DefaultHorizontalAlignment = CellHorizontalAlignment.Left;
		private static CellVerticalAlignment _DefaultVerticalAlignment = CellVerticalAlignment.Center;
		/// <summary>
		/// This border is created once. Reset passes this same instance to the Border setter of
		/// every GroupInfo; the footer default below works the same way.
		/// </summary>
		private static IBorder _DefaultBorder =
			new FarPoint.Win.LineBorder(System.Drawing.Color.SteelBlue, 2, false, false, false, true);

		private static Color _DefaultFooterBackColor = System.Drawing.Color.White;
		private static Color _DefaultFooterForeColor = System.Drawing.Color.SteelBlue;
		private static CellHorizontalAlignment _DefaultFooterHorizontalAlignment = CellHorizontalAlignment.Left;
		private static CellVerticalAlignment _DefaultFooterVerticalAlignment = CellVerticalAlignment.Center;
		private static IBorder _DefaultFooterBorder =
			new FarPoint.Win.LineBorder(System.Drawing.Color.SteelBlue, 2, false, false, false, true);


		/// <summary>
		/// These hold the group-row and footer styles. Indent and IndentColor are the only settings
		/// kept outside them. Reset replaces both objects as a whole.
		/// </summary>
		private StyleInfo body;
		private StyleInfo footer;

		/// <summary>
		/// Reset must run here, because every style getter and setter dereferences body or footer,
		/// and those are null until Reset assigns them.
		/// </summary>
		public GroupInfo()
		{
			Reset();
		}
		#endregion

		#region Event interface

		#region Public
		/// <summary>
		/// The attribute targets the event's backing field, so subscribers, such as a parent
		/// collection's handler, are left out when this object is binary-serialized.
		/// </summary>
		[field: NonSerialized]
		public event SheetStyleModelEventHandler Changed;

		protected virtual void OnChanged(SheetStyleModelEventArgs e)
		{
			if (Changed != null)
				Changed(this, e);
		}

		/// <summary>
		/// Every setter in this class passes (-1, -1, 1, 1, CellsUpdated). That names no particular
		/// cell, only a one-by-one update notice.
		/// </summary>
		protected void FireChanged(int row, int column, int rowCount, int columnCount, SheetStyleModelEventType type)
		{
			OnChanged(new SheetStyleModelEventArgs(row, column, rowCount, columnCount, type));
		}

		/// <summary>
		/// Both StyleInfo objects are replaced first, so each setter that follows compares the
		/// default against the fresh object's value and fires Changed only where they differ.
		/// Footer values are applied before body values.
		/// </summary>
		public void Reset()
		{
			body = new StyleInfo();
			footer = new StyleInfo();

			FooterBackColor = _DefaultFooterBackColor;
			FooterForeColor = _DefaultFooterForeColor;
			FooterHorizontalAlignment = _DefaultFooterHorizontalAlignment;
			FooterVerticalAlignment = _DefaultFooterVerticalAlignment;
			FooterBorder = _DefaultFooterBorder;

			ForeColor = _DefaultForeColor;
			BackColor = _DefaultBackColor;
			// These are written to the fields directly, not through the properties, so these two
			// values never raise Changed during a reset.
			indent = _DefaultIndent;
			indentColor = _DefaultIndentColor;
			HorizontalAlignment = _DefaultHorizontalAlignment;
			VerticalAlignment = _DefaultVerticalAlignment;
			Border = _DefaultBorder;
		}
		/// <summary>
		/// Builds an appearance object based on this GroupInfo object.
		/// </summary>
		/// <param name="appearance">If this is null, we will create a new one.</param>
		/// <returns>The passed in Appearance with our properties assigned.</returns>
		public Appearance GetAppearance(Appearance appearance)
		{
			// A caller can pass an existing Appearance to reuse it; null gets a new one. Only the
			// colors, font and alignments are copied. Border and indent settings are not carried
			// over.
			if (appearance == null)
				appearance = new Appearance();

			appearance.BackColor = BackColor;
			appearance.ForeColor = ForeColor;
			appearance.Font = Font;
			appearance.HorizontalAlignment = HorizontalAlignment;
			appearance.VerticalAlignment = VerticalAlignment;

			// Both button flags are cleared on every call, so a reused Appearance never keeps a
			// button switched on from earlier use.
			appearance.DrawPrimaryButton = false;
			appearance.DrawSecondaryButton = false;

			return appearance;
		}

		/// <summary>
		/// Builds an appearance object based on this GroupInfo footer settings.
		/// </summary>
		/// <param name="appearance">If this is null, we will create a new one.</param>
		/// <returns>The passed in Appearance with our properties assigned.</returns>
		public Appearance GetFooterAppearance(Appearance appearance)
		{
			// This mirrors GetAppearance but reads from the footer StyleInfo.
			if (appearance == null)
				appearance = new Appearance();

			appearance.BackColor = FooterBackColor;
			appearance.ForeColor = FooterForeColor;
			appearance.Font = FooterFont;
			appearance.HorizontalAlignment = FooterHorizontalAlignment;
			appearance.VerticalAlignment = FooterVerticalAlignment;

			appearance.DrawPrimaryButton = false;
			appearance.DrawSecondaryButton = false;

			return appearance;
		}
		#endregion
		#endregion

		#region Properties
		#region Public

		/// <summary>
		/// This reads and writes body.ForeColor. Assigning the color it already holds raises no
		/// event. The other style properties below follow the same compare-then-notify pattern
		/// against either body or footer.
		/// </summary>
		[DefaultValue(typeof(Color), "SteelBlue")]
		[FpDescription("GroupInfo.ForeColor")]
		public Color ForeColor
		{
			get
			{
				return body.ForeColor;
			}
			set
			{
				if (body.ForeColor != value)
				{
					body.ForeColor = value;
					FireChanged(-1, -1, 1, 1, SheetStyleModelEventType.CellsUpdated);
				}

			}
		}

		[DefaultValue(typeof(Color), "SteelBlue")]
		[FpDescription("GroupInfo.FooterForeColor")]
		public Color FooterForeColor
		{
			get
			{
				return footer.ForeColor;
			}
			set
			{
				if (footer.ForeColor != value)
				{
					footer.ForeColor = value;
					FireChanged(-1, -1, 1, 1, SheetStyleModelEventType.CellsUpdated);
				}

			}
		}

		[DefaultValue(typeof(Color), "White")]
		[FpDescription("GroupInfo.BackColor")]
		public Color BackColor
		{
			get
			{
				return body.BackColor;
			}
			set
			{
				if (body.BackColor != value)
				{
					body.BackColor = value;
					FireChanged(-1, -1, 1, 1, SheetStyleModelEventType.CellsUpdated);
				}
			}
		}

		[DefaultValue(typeof(Color), "White")]
		[FpDescription("GroupInfo.FooterBackColor")]
		public Color FooterBackColor
		{
			get
			{
				return footer.BackColor;
			}
			set
			{
				if (footer.BackColor != value)
				{
					footer.BackColor = value;
					FireChanged(-1, -1, 1, 1, SheetStyleModelEventType.CellsUpdated);
				}
			}
		}

		/// <summary>
		/// The default is null. The != check here and on FooterFont decides whether Changed is
		/// raised.
		/// </summary>
		[DefaultValue(null)]
		[FpDescription("StyleInfo.Font")]
		public Font Font
		{
			get { return body.Font; }
			set
			{
				if (body.Font != value)
				{
					body.Font = value;
					FireChanged(-1, -1, 1, 1, SheetStyleModelEventType.CellsUpdated);
				}
			}
		}

		[DefaultValue(null)]
		[FpDescription("StyleInfo.Font")]
		public Font FooterFont
		{
			get { return footer.Font; }
			set
			{
				if (footer.Font != value)
				{
					footer.Font = value;
					FireChanged(-1, -1, 1, 1, SheetStyleModelEventType.CellsUpdated);
				}
			}
		}


		[DefaultValue(CellHorizontalAlignment.Left)]
		[FpDescription("StyleInfo.HorizontalAlignment")]
		public CellHorizontalAlignment HorizontalAlignment
		{
			get
			{
				return body.HorizontalAlignment;
			}
			set
			{
				if (body.HorizontalAlignment != value)
				{
					body.HorizontalAlignment = value;
					FireChanged(-1, -1, 1, 1, SheetStyleModelEventType.CellsUpdated);
				}
			}
		}

		[DefaultValue(CellHorizontalAlignment.Left)]
		[FpDescription("GroupInfo.FooterHorizontalAlignment")]
		public CellHorizontalAlignment FooterHorizontalAlignment
		{
			get
			{
				return footer.HorizontalAlignment;
			}
			set
			{
				if (footer.HorizontalAlignment != value)
				{
					footer.HorizontalAlignment = value;
					FireChanged(-1, -1, 1, 1, SheetStyleModelEventType.CellsUpdated);
				}
			}
		}


		[DefaultValue(CellVerticalAlignment.Center)]
		[FpDescription("StyleInfo.VerticalAlignment")]
		public CellVerticalAlignment VerticalAlignment
		{
			get
			{
				return body.VerticalAlignment;
			}
			set
			{
				if (body.VerticalAlignment != value)
				{
					body.VerticalAlignment = value;
					FireChanged(-1, -1, 1, 1, SheetStyleModelEventType.CellsUpdated);
				}
			}
		}

		[DefaultValue(CellVerticalAlignment.Center)]
		[FpDescription("GroupInfo.FooterVerticalAlignment")]
		public CellVerticalAlignment FooterVerticalAlignment
		{
			get
			{
				return footer.VerticalAlignment;
			}
			set
			{
				if (footer.VerticalAlignment != value)
				{
					footer.VerticalAlignment = value;
					FireChanged(-1, -1, 1, 1, SheetStyleModelEventType.CellsUpdated);
				}
			}
		}

		/// <summary>
		/// RefreshProperties.All and NotifyParentProperty make a property grid refresh all values
		/// and report the edit to the parent property when the border changes. Because IBorder is
		/// an interface, != compares references, so assigning a new border with identical settings
		/// still raises Changed.
		/// </summary>
		[FpDescription("StyleInfo.Border")]
		[RefreshProperties(RefreshProperties.All)]
		[NotifyParentProperty(true)]
		[TypeConverter(typeof(FarPoint.Win.BorderConverter))]
		public IBorder Border
		{
			get
			{
				return body.Border;
			}
			set
			{
				if (body.Border != value)
				{
					body.Border = value;
					FireChanged(-1, -1, 1, 1, SheetStyleModelEventType.CellsUpdated);
				}
			}
		}

		[FpDescription("StyleInfo.Border")]
		[RefreshProperties(RefreshProperties.All)]
		[NotifyParentProperty(true)]
		[TypeConverter(typeof(FarPoint.Win.BorderConverter))]
		public IBorder FooterBorder
		{
			get
			{
				return footer.Border;
			}
			set
			{
				if (footer.Border != value)
				{
					footer.Border = value;
					FireChanged(-1, -1, 1, 1, SheetStyleModelEventType.CellsUpdated);
				}
			}
		}


		/// <summary>
		/// This is stored outside the StyleInfo objects. Reset and Deserialize write the field
		/// directly, so neither of them raises Changed for it.
		/// </summary>
		int indent;

		/// <summary>
		/// There is no range check, so any int, including a negative one, is stored as given.
		/// </summary>
		[DefaultValue(15)]
		[FpDescription("GroupInfo.Indent")]
		public int Indent
		{
			get
			{
				return indent;
			}
			set
			{
				if (indent != value)
				{
					indent = value;
					FireChanged(-1, -1, 1, 1, SheetStyleModelEventType.CellsUpdated);
				}
			}
		}

		Color indentColor;
		[DefaultValue(typeof(Color), "AntiqueWhite")]
		[FpDescription("GroupInfo.IndentColor")]
		public Color IndentColor
		{
			get
			{
				return indentColor;
			}
			set
			{
				if (indentColor != value)
				{
					indentColor = value;
					FireChanged(-1, -1, 1, 1, SheetStyleModelEventType.CellsUpdated);
				}
			}
		}
		#endregion
		#endregion

		#region ICanSerializeXml Members
		/// <summary>
		/// This is hidden from the property grid, and it always reports that XML serialization is
		/// supported.
		/// </summary>
		[Browsable(false)]
		public bool CanSerializeXml
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// Child elements are written in a fixed order. Colors, alignments, IndentColor and Indent
		/// are skipped when they equal their defaults, while Border, Font, FooterBorder and
		/// FooterFont are passed to the Serializer on every call. The method always returns true.
		/// </summary>
		public virtual bool Serialize(System.Xml.XmlTextWriter w)
		{
			if (BackColor != _DefaultBackColor)
				Serializer.SerializeColor(BackColor, "BackColor", w);

			if (ForeColor != _DefaultForeColor)
				Serializer.SerializeColor(ForeColor, "ForeColor", w);

			// The border is written as an object together with this assembly. Deserialize reads it
			// back through CreateObjectInstanceAndDeserialize.
			Serializer.SerializeObject(Border, "Border", w, System.Reflection.Assembly.GetExecutingAssembly());


			if (HorizontalAlignment != _DefaultHorizontalAlignment)
				Serializer.SerializeEnum(HorizontalAlignment, "HorizontalAlignment", w);

			if (VerticalAlignment != _DefaultVerticalAlignment)
				Serializer.SerializeEnum(VerticalAlignment, "VerticalAlignment", w);


			Serializer.SerializeFont(Font, "Font", w);

			if (FooterBackColor != _DefaultFooterBackColor)
				Serializer.SerializeColor(FooterBackColor, "FooterBackColor", w);

			if (FooterForeColor != _DefaultFooterForeColor)
				Serializer.SerializeColor(FooterForeColor, "FooterForeColor", w);

			if (FooterHorizontalAlignment != _DefaultFooterHorizontalAlignment)
				Serializer.SerializeEnum(FooterHorizontalAlignment, "FooterHorizontalAlignment", w);

			if (FooterVerticalAlignment != _DefaultFooterVerticalAlignment)
				Serializer.SerializeEnum(FooterVerticalAlignment, "FooterVerticalAlignment", w);

			Serializer.SerializeObject(FooterBorder, "FooterBorder", w, System.Reflection.Assembly.GetExecutingAssembly());

			Serializer.SerializeFont(FooterFont, "FooterFont", w);

			if (IndentColor != _DefaultIndentColor)
				Serializer.SerializeColor(IndentColor, "IndentColor", w);


			// Indent is written as text with ToString and read back with XmlConvert.ToInt32. For
			// example, an indent of 20 is written as "20".
			if (Indent != _DefaultIndent)
				Serializer.SerializeString(Indent.ToString(), "Indent", w);

			return true;
		}

		/// <summary>
		/// This works as a small state machine over the reader. An element named after a simple
		/// property raises that property's flag, the next Text node is parsed into the property,
		/// and the matching end tag lowers the flag. Border and Font elements are consumed whole by
		/// Serializer helpers. Unknown elements are passed over. Properties missing from the XML
		/// keep their current values, which on a newly built object are exactly the defaults that
		/// Serialize left out.
		/// </summary>
		public virtual bool Deserialize(System.Xml.XmlNodeReader r)
		{
			bool doRead = true;
			bool BackColorSet = false;
			bool ForeColorSet = false;
			bool HorizontalAlignmentSet = false;
			bool VerticalAlignmentSet = false;
			bool IndentSet = false;
			bool IndentColorSet = false;

			bool FooterBackColorSet = false;
			bool FooterForeColorSet = false;
			bool FooterHorizontalAlignmentSet = false;
			bool FooterVerticalAlignmentSet = false;

			// For an element with no children, such as <GroupInfo/>, there is nothing to read, so
			// every value stays as it is.
			if (r.IsEmptyElement)
				return true;

			// When doRead is false, the condition is true without calling Read, so the loop
			// examines the node a helper left the reader on. The loop stops once Read returns
			// false.
			while (doRead ? r.Read() : true)
			{
				// This is set again on every pass, so the next iteration advances the reader
				// unless a branch below clears it.
				doRead = true;

				switch (r.NodeType)
				{
					case System.Xml.XmlNodeType.Element:
						if (r.Name.Equals("BackColor"))
						{
							BackColorSet = true;
							continue;
						}
						if (r.Name.Equals("Border"))
						{
							// The helper consumes the Border element itself, so doRead is cleared
							// to stop the loop from calling Read and skipping the node after it. A
							// null result leaves the current border in place.
							object tempObj = Serializer.CreateObjectInstanceAndDeserialize(r, typeof(IBorder));
							if (tempObj != null)
								Border = (IBorder)tempObj;
							doRead = false;
							continue;
						}
						if (r.Name.Equals("Font"))
						{
							// The extracted node goes to DeserializeFont. Whatever font it
							// returns, null included, is assigned.
							Font = Serializer.DeserializeFont(Serializer.ExtractNode(r));
							doRead = false;
							continue;
						}
						if (r.Name.Equals("ForeColor"))
						{
							ForeColorSet = true;
							continue;
						}
						if (r.Name.Equals("HorizontalAlignment"))
						{
							HorizontalAlignmentSet = true;
							continue;
						}
						if (r.Name.Equals("VerticalAlignment"))
						{
							VerticalAlignmentSet = true;
							continue;
						}
						if (r.Name.Equals("Indent"))
						{
							IndentSet = true;
							continue;
						}
						if (r.Name.Equals("IndentColor"))
						{
							IndentColorSet = true;
							continue;
						}


						if (r.Name.Equals("FooterBorder"))
						{
							object tempObj = Serializer.CreateObjectInstanceAndDeserialize(r, typeof(IBorder));
							if (tempObj != null)
								FooterBorder = (IBorder)tempObj;
							doRead = false;
							continue;
						}
						if (r.Name.Equals("FooterFont"))
						{
							FooterFont = Serializer.DeserializeFont(Serializer.ExtractNode(r));
							doRead = false;
							continue;
						}
						if (r.Name.Equals("FooterBackColor"))
						{
							FooterBackColorSet = true;
							continue;
						}
						if (r.Name.Equals("FooterForeColor"))
						{
							FooterForeColorSet = true;
							continue;
						}
						if (r.Name.Equals("FooterHorizontalAlignment"))
						{
							FooterHorizontalAlignmentSet = true;
							continue;
						}
						if (r.Name.Equals("FooterVerticalAlignment"))
						{
							FooterVerticalAlignmentSet = true;
							continue;
						}
						break;


					case System.Xml.XmlNodeType.Text:

						// Only the first raised flag is tested. Each flag is lowered at its own
						// end tag, so a Text node is credited to the element it sits inside.
						if (BackColorSet)
						{
							BackColor = Serializer.DeserializeColorValue(r.Value);
							continue;
						}

						if (ForeColorSet)
						{
							ForeColor = Serializer.DeserializeColorValue(r.Value);
							continue;
						}

						if (HorizontalAlignmentSet)
						{
							HorizontalAlignment = (CellHorizontalAlignment)Serializer.DeserializeEnumValue(r.Value, typeof(CellHorizontalAlignment));
							continue;
						}

						if (VerticalAlignmentSet)
						{
							VerticalAlignment = (CellVerticalAlignment)Serializer.DeserializeEnumValue(r.Value, typeof(CellVerticalAlignment));
							continue;
						}

						if (IndentSet)
						{
							// This assigns the field, not the Indent property, so unlike the other
							// values read here it raises no Changed event. XmlConvert.ToInt32
							// throws if the text is not an integer.
							indent = System.Xml.XmlConvert.ToInt32(r.Value);
							continue;
						}

						if (IndentColorSet)
						{
							IndentColor = Serializer.DeserializeColorValue(r.Value);
							continue;
						}


						if (FooterBackColorSet)
						{
							FooterBackColor = Serializer.DeserializeColorValue(r.Value);
							continue;
						}

						if (FooterForeColorSet)
						{
							FooterForeColor = Serializer.DeserializeColorValue(r.Value);
							continue;
						}

						if (FooterHorizontalAlignmentSet)
						{
							FooterHorizontalAlignment = (CellHorizontalAlignment)Serializer.DeserializeEnumValue(r.Value, typeof(CellHorizontalAlignment));
							continue;
						}

						if (FooterVerticalAlignmentSet)
						{
							FooterVerticalAlignment = (CellVerticalAlignment)Serializer.DeserializeEnumValue(r.Value, typeof(CellVerticalAlignment));
							continue;
						}
						break;


					// This clears the flag of the element that just closed, so a later Text node
					// is not taken for that property. An end tag with no raised flag is ignored.
					case System.Xml.XmlNodeType.EndElement:
						if (BackColorSet && r.Name.Equals("BackColor"))
							BackColorSet = false;
						else if (ForeColorSet && r.Name.Equals("ForeColor"))
							ForeColorSet = false;
						else if (HorizontalAlignmentSet && r.Name.Equals("HorizontalAlignment"))
							HorizontalAlignmentSet = false;
						else if (VerticalAlignmentSet && r.Name.Equals("VerticalAlignment"))
							VerticalAlignmentSet = false;
						else if (IndentSet && r.Name.Equals("Indent"))
							IndentSet = false;
						else if (IndentColorSet && r.Name.Equals("IndentColor"))
							IndentColorSet = false;



						else if (FooterBackColorSet && r.Name.Equals("FooterBackColor"))
							FooterBackColorSet = false;
						else if (FooterForeColorSet && r.Name.Equals("FooterForeColor"))
							FooterForeColorSet = false;
						else if (FooterHorizontalAlignmentSet && r.Name.Equals("FooterHorizontalAlignment"))
							FooterHorizontalAlignmentSet = false;
						else if (FooterVerticalAlignmentSet && r.Name.Equals("FooterVerticalAlignment"))
							FooterVerticalAlignmentSet = false;
						break;
				}
			}

			// The method returns true regardless of which elements were found. Parse failures
			// surface as exceptions from the helpers rather than as a false result.
			return true;
		}

		#endregion
	}
}

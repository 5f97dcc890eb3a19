/*
 * Holds the settings of a title band (colours, alignment, font, cell type, border, height,
 * visibility and text), raises a change event after each real change, and saves them as XML or
 * through the binary serialization interface. A type converter turns objects that support XML
 * serialization into an XML string and back. Static helpers pick the filters, the sort target and
 * the group target for a pivot cell or selection. Another helper converts colours between the
 * scheme form and the sheet form so that the two conversions round-trip. An abstract undo action
 * base maps undo results to command results, and its factories build sort, clipboard, comment and
 * outline actions.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Reflection;
using System.Xml;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
namespace FarPoint.Win.Spread
{
	[Serializable, TypeConverter(typeof(ExpandableObjectConverter))]
	public class TitleInfo : ISerializable, ISerializeSupport
	{
		/// <summary>
		/// Raw title content. Text formats it and parses into it through the style's formatter when
		/// one is set, and Value exposes it directly.
		/// </summary>
		object value;
	    bool visible;
		/// <summary>
		/// These four statics are the reference defaults. Serialize writes an alignment only when
		/// it differs from them, and Initialize copies them into a fresh style.
		/// </summary>
		private static readonly Color backcolor=Color.Empty;
		private static readonly Color forecolor=Color.Empty;
		private static readonly CellHorizontalAlignment aligh=CellHorizontalAlignment.General;
		private static readonly CellVerticalAlignment alignv=CellVerticalAlignment.General;
        /// <summary>
        /// The one default height, used by the DefaultValue attribute, by Serialize to skip writing
        /// it, and by Initialize.
        /// </summary>
        private const int heightDefault = 22;
        /// <summary>
        /// Listeners are left out of binary serialization, so a deserialized instance starts with
        /// no subscribers.
        /// </summary>
        [NonSerialized]
        private PropertyChangedHandler changedHandler;
        /// <summary>
        /// Every visual property delegates to this style object. The constructor's Initialize call
        /// replaces this instance, so the initializer matters only to the serialization
        /// constructor, which never calls Initialize.
        /// </summary>
        private StyleInfo styleInfo = new StyleInfo();
        private int heightInternal = TitleInfo.heightDefault;
		
		public TitleInfo ()
		{
			// Passing false applies the defaults without raising Changed, because no listener can
			// be attached yet.
			Initialize(false);
		}

		[EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
		public StyleInfo StyleInfo
		{
			get
			{
				return this.styleInfo;
			}
		}

		/// <summary>
		/// The property name passed here is prefixed with "Title" (for example "TitleHeight"), so a
		/// listener can tell these changes from others it receives.
		/// </summary>
		protected void FireChanged(string propertyName)
		{
			if (this.changedHandler != null)
			{
                this.changedHandler(this, new PropertyChangedEventArgs(propertyName));
			}
		}

		internal event PropertyChangedHandler Changed
		{
			// Synchronized on an instance accessor locks the instance, so concurrent add and
			// remove calls cannot lose a combined delegate.
			[MethodImpl(MethodImplOptions.Synchronized)]
			add
			{
                this.changedHandler = (PropertyChangedHandler)Delegate.Combine(this.changedHandler, value);
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove
			{
				this.changedHandler = (PropertyChangedHandler)Delegate.Remove(this.changedHandler, value);
			}
		}

		/// <summary>
		/// The attribute's default colour matches the value Initialize assigns, so designers treat
		/// a freshly built title as unchanged.
		/// </summary>
		[DefaultValue(typeof(Color), "231, 239, 247"), NotifyParentProperty(true), FpDescription("TitleInfo.BackColor")]
		public Color BackColor
		{
			get
			{ 
				return styleInfo.BackColor;
			}
			set
			{
				// Each setter below compares with the current style value first, so assigning the
				// same value raises no event.
				if (styleInfo.BackColor != value)
				{
					styleInfo.BackColor = value;
					FireChanged("TitleBackColor");
				}
			}
		}

		[NotifyParentProperty(true), DefaultValue(typeof(Color), ""), FpDescription("TitleInfo.ForeColor")]
		public Color ForeColor
		{
			get
			{
                return styleInfo.ForeColor;
			}
			set
			{
                if (styleInfo.ForeColor != value)
				{
					styleInfo.ForeColor = value;
					FireChanged("TitleForeColor");
				}
			}
		}

        [DefaultValue(CellHorizontalAlignment.General), NotifyParentProperty(true), FpDescription("TitleInfo.HorizontalAlign")]
		public CellHorizontalAlignment HorizontalAlign
		{
			get
			{
                return styleInfo.HorizontalAlignment;
			}
			set
			{
                if (styleInfo.HorizontalAlignment != value)
				{
					styleInfo.HorizontalAlignment = value;
					FireChanged("TitleHorizontalAlign");
				}
			}
		}

        [DefaultValue(CellVerticalAlignment.General), NotifyParentProperty(true), FpDescription("TitleInfo.VerticalAlign")]
		public CellVerticalAlignment VerticalAlign
		{
			get
			{
                return styleInfo.VerticalAlignment;
			}
			set
			{
                if (styleInfo.VerticalAlignment != value)
				{
					styleInfo.VerticalAlignment = value;
					FireChanged("TitleVerticalAlign");
				}
			}
		}
        /// <summary>
        /// Returns the font of the title.
        /// </summary>
        [DefaultValue(null), RefreshProperties(RefreshProperties.All), FpDescription("TitleInfo.Font")]
        public Font Font
        {
            get
            {
                return this.styleInfo.Font;
            }
            set
            {
                // Font is compared with reference inequality, so an equal but distinct Font
                // instance still counts as a change.
                if (this.styleInfo.Font != value)
                {
                    this.styleInfo.Font = value;
                    FireChanged("TitleFont");
                }
            }
        }

        [DefaultValue(null), RefreshProperties(RefreshProperties.All), NotifyParentProperty(true), TypeConverter(typeof(FarPoint.Win.Spread.CellType.DesignTimeCellTypeConverter)), FpDescription("TitleInfo.CellType")]
		public CellType.ICellType CellType
		{
			get
			{
                return styleInfo.CellType;
			}
			set
			{
                if (this.styleInfo.CellType != value)
				{
					styleInfo.CellType = value;
					FireChanged("TitleCellType");
				}
			}
		}

		[DefaultValue(false), NotifyParentProperty(true), Bindable(true), FpDescription("TitleInfo.Visible")]
		public bool Visible 
		{ 
			get{return visible;} 
			set{
				if(visible!=value)
				{
					visible=value;
			FireChanged("TitleVisible");
				}
			} 
		}

        /// <summary>
        /// Returns or sets border.
        /// </summary>
        [DefaultValue(null), RefreshProperties(RefreshProperties.All), NotifyParentProperty(true), TypeConverter(typeof(FarPoint.Win.BorderConverter)), FpDescription("TitleInfo.Border")]
        public IBorder Border
        {
            get
            {
                return styleInfo.Border;
            }
            set
            {
                if (styleInfo.Border != value)
                {
                    styleInfo.Border = value;
                    FireChanged("TitleBorder");
                }
            }
        }

        [DefaultValue(heightDefault), NotifyParentProperty(true), FpDescription("TitleInfo.Height")]
        public int Height
        {
            get { return heightInternal; }
            set
            {
                if (heightInternal != value)
                {
                    // The range check runs only when the value actually changes. Zero is accepted,
                    // and only a negative height throws.
                    if (value < 0)
                    {
                        throw new ArgumentException(global::SpreadResources.ResourceStrings2.GetString("RalraNo.InvalidTitleHeight"), "TitleHeight", new Exception());
                    }
                    this.heightInternal = value;
                    FireChanged("TitleHeight");
                }
            }
        }

        /// <summary>
        /// Returns or sets the text of the title.
        /// </summary>
        [DefaultValue(""), NotifyParentProperty(true), FpDescription("TitleInfo.Text")]
        public string Text
        {
            get
            {
                // The stored object's ToString is the fallback, and a formatter's output replaces
                // it when both exist. A null value yields an empty string rather than null.
                string text = null;

                if (this.value != null)
                    text = this.value.ToString();

                if (this.value != null && styleInfo.Formatter != null)
                    text = styleInfo.Formatter.Format(this.value);

                if (text == null)
                    return string.Empty;

                return text;
            }
            set
            {
                // With a stored value and a formatter, the new text is always parsed, and the
                // parsed object is compared with the stored one by object inequality.
                if (this.value != null && styleInfo.Formatter != null)
                {
                    object parsed = styleInfo.Formatter.Parse(value);
                    if (this.value != parsed)
                    {
                        this.value = parsed;
                        FireChanged("TitleText");
                    }
                }
                else if (Text != value)
                {
                    if (styleInfo.Formatter != null)
                        this.value = styleInfo.Formatter.Parse(value);
                    else
                        this.value = value;
                    FireChanged("TitleText");
                }
            }
        }

        [DefaultValue(null), Browsable(false)]
        public object Value
        {
            get
            {
                return this.value;
            }
            set
            {
                // Unlike the other setters, this one stores the value and raises TitleValue even
                // when the value is unchanged.
                this.value = value;
                FireChanged("TitleValue");
            }
        }

		/// <summary>
		/// Writes only values that differ from their defaults, so an untouched title produces few
		/// or no elements. Every element name used here must match the names Deserialize
		/// recognises.
		/// </summary>
		public bool Serialize(XmlTextWriter w)
		{
            if (!this.styleInfo.BackColor.IsEmpty)
			{
                Serializer.SerializeColor(this.styleInfo.BackColor, "BackColor", w);
			}
            if (this.styleInfo.Border != null)
            {
                Serializer.SerializeObject(this.styleInfo.Border, "Border", w);
            }
            if (this.styleInfo.CellType != null)
            {
                Serializer.SerializeObject(this.styleInfo.CellType, "CellType", w);
            }
            if (this.styleInfo.Font != null)
            {
                Serializer.SerializeFont(this.styleInfo.Font, "Font", w);
            }
            if (!this.styleInfo.ForeColor.IsEmpty)
			{
                Serializer.SerializeColor(this.styleInfo.ForeColor, "ForeColor", w);
			}
            if (this.styleInfo.HorizontalAlignment != TitleInfo.aligh)
			{
                Serializer.SerializeEnum(this.styleInfo.HorizontalAlignment, "HorizontalAlignment", w);
			}
            if (this.styleInfo.VerticalAlignment != TitleInfo.alignv)
			{
                Serializer.SerializeEnum(this.styleInfo.VerticalAlignment, "VerticalAlignment", w);
			}
            // A height of 22 is omitted. Deserialize then leaves heightInternal at whatever it
            // already holds, so the two rely on that field starting at 22.
            if (this.heightInternal != TitleInfo.heightDefault)
			{
                Serializer.SerializeObject(this.heightInternal, "Height", w);
			}
			if (Serializer.CanSerializeObject(this.value)) 
			{
				Serializer.SerializeObject(this.value, "Value", w);
			}

			// Visible is written as a plain text element, which Deserialize reads back through its
			// Text-node branch.
			if(!Serializer.IsDefaultValue(this, "Visible", visible))
				w.WriteElementString("Visible", Serializer.DefaultSerializeProp(visible));

			return true;
		}

		public bool Deserialize(XmlNodeReader r)
		{
			// When false, the loop skips the next Read because a nested deserializer has already
			// moved the reader past its element. Without this, the node after Border, CellType,
			// Font, Height or Value would be skipped.
			bool read = true;
		    // These flags remember which simple element is open, so the following Text node is
		    // routed to the right property and the matching EndElement clears the flag.
		    bool visibleFlagFound = false;
			bool backcolorFlagFound=false;
			bool forecolorFlagFound=false;
			bool alignhFlagFound=false;
			bool alignvFlagFound=false;

			// An empty element has no children, and reading further would consume the sibling
			// nodes that follow it.
			if(r.IsEmptyElement)
				return true;

			// The loop ends when the reader has no more nodes. It does not stop at this object's
			// own end element.
			while (read?r.Read():true) 
			{
				read=true;
				switch (r.NodeType) 
				{
					case XmlNodeType.Element:
						if (r.Name.Equals("BackColor")) 
							backcolorFlagFound=true;
						else if (r.Name.Equals("Border")) 
						{
							// A null result leaves the current border unchanged rather than
							// clearing it. The same holds for CellType, Height and Value below.
							object temp = Serializer.CreateObjectInstanceAndDeserialize(r, typeof(IBorder));
							if (temp != null)
							{
								styleInfo.Border = (IBorder) temp;
							}
							read = false;
						}
						else if (r.Name.Equals("CellType")) 
						{
							object temp = Serializer.CreateObjectInstanceAndDeserialize(r, typeof(CellType.ICellType));
							if (temp != null)
							{
								styleInfo.CellType = (CellType.ICellType) temp;
							}
							read = false;
						}
						else if (r.Name.Equals("Font")) 
						{
                            styleInfo.Font = Serializer.DeserializeFont(Serializer.ExtractNode(r));
							read=false;
						}
						else if (r.Name.Equals("ForeColor")) 
							forecolorFlagFound=true;
						else if (r.Name.Equals("HorizontalAlignment")) 
							alignhFlagFound=true;
						else if (r.Name.Equals("VerticalAlignment")) 
							alignvFlagFound=true;
						else if (r.Name.Equals("Height")) 
						{
							object temp = Serializer.CreateObjectInstanceAndDeserialize(r, typeof(int));
							if (temp != null)
							{
                                heightInternal = (int)temp;
							}
							read = false;
						}
						else if (r.Name.Equals("Value")) 
						{
							// Passing null as the expected type lets the serialized data decide
							// the value's type.
							object temp = Serializer.CreateObjectInstanceAndDeserialize(r, null);
							if (temp != null)
							{
								value = temp;
							}
							read = false;
						}
						else if(r.Name.Equals("Visible"))
							visibleFlagFound=true;
						break;
					case XmlNodeType.Text:
						if (backcolorFlagFound) 
						{
                            styleInfo.BackColor = Serializer.DeserializeColorValue(r.Value);
						}
						else if(forecolorFlagFound)
						{
                            styleInfo.ForeColor = Serializer.DeserializeColorValue(r.Value);
						}
						else if (alignhFlagFound)
						{
                            styleInfo.HorizontalAlignment = (CellHorizontalAlignment)Serializer.DeserializeEnumValue(r.Value, typeof(CellHorizontalAlignment));
						}
						else if (alignvFlagFound)
						{
                            styleInfo.VerticalAlignment = (CellVerticalAlignment)Serializer.DeserializeEnumValue(r.Value, typeof(CellVerticalAlignment));
						}
						else if(visibleFlagFound)
							Visible=(bool)Serializer.DefaultDeserializeProp(visible,r.Value);
						break;
				
					case XmlNodeType.EndElement:
						if (backcolorFlagFound && r.Name.Equals("BackColor")) 
						{
							backcolorFlagFound=false;
						}
						else if (forecolorFlagFound && r.Name.Equals("ForeColor")) 
						{
							forecolorFlagFound=false;
						}
						else if (alignhFlagFound && r.Name.Equals("HorizontalAlignment")) 
						{
							alignhFlagFound=false;
						}
						else if (alignvFlagFound && r.Name.Equals("VerticalAlignment")) 
						{
							alignvFlagFound=false;
						}
						else if(visibleFlagFound)
						{
							// The Visible flag is cleared only at its own end element, so an end
							// tag of another element does not end it.
							if(r.Name.Equals("Visible")) visibleFlagFound=false;
						}
						break;
				}
			}
			return true;
		}
		internal void Initialize(bool fireChanged)
		{
            // A new style replaces the old one, so Border, CellType, Font and Formatter go back to
            // whatever a new StyleInfo holds, not only the values assigned below.
            styleInfo = new StyleInfo();
            this.styleInfo.BackColor=backcolor;
            this.styleInfo.ForeColor=forecolor;
            this.styleInfo.HorizontalAlignment=aligh;
            this.styleInfo.VerticalAlignment=alignv;
            this.heightInternal = TitleInfo.heightDefault;
			this.visible = false;
			this.value = null;
   	     
			// This overwrites the empty BackColor assigned above. It is the same colour the
			// BackColor DefaultValue attribute names.
			this.styleInfo.BackColor = Color.FromArgb(231, 239,247);
			
			if(fireChanged)
				FireChanged("ResetTitle");
		}

		public void Reset()
		{
			// Unlike construction, a reset raises one "ResetTitle" event instead of one event per
			// property.
			this.Initialize(true);
		}
        /// <summary>
        /// The key names here, including "TitleHeight" and "TitleVisible", must match the ones the
        /// serialization constructor reads.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("BackColor", this.styleInfo.BackColor);
            info.AddValue("Border", this.styleInfo.Border);
            info.AddValue("CellType", this.styleInfo.CellType);
            info.AddValue("Font", this.styleInfo.Font);
            info.AddValue("ForeColor", this.styleInfo.ForeColor);
            info.AddValue("HorizontalAlignment", this.styleInfo.HorizontalAlignment);
            info.AddValue("VerticalAlignment", this.styleInfo.VerticalAlignment);
            info.AddValue("TitleHeight", this.heightInternal);
            info.AddValue("TitleVisible", this.visible);
            info.AddValue("Value", this.value);
        }
        /// <summary>
        /// Field initializers run before this body, so styleInfo already exists when the saved
        /// values are copied into it.
        /// </summary>
        protected TitleInfo(SerializationInfo si, StreamingContext ctx)
        {
            this.styleInfo.BackColor =(Color)si.GetValue("BackColor", typeof(Color));
            this.styleInfo.Border = (IBorder)si.GetValue("Border", typeof(IBorder));
            this.styleInfo.CellType = (CellType.ICellType)si.GetValue("CellType", typeof(CellType.ICellType));
            this.styleInfo.Font = (Font)si.GetValue("Font", typeof(Font));
            this.styleInfo.ForeColor = (Color)si.GetValue("ForeColor", typeof(Color));
            this.styleInfo.HorizontalAlignment = (CellHorizontalAlignment)si.GetValue("HorizontalAlignment", typeof(CellHorizontalAlignment));
            this.styleInfo.VerticalAlignment =(CellVerticalAlignment)si.GetValue("VerticalAlignment", typeof(CellVerticalAlignment));
            this.heightInternal = (int)si.GetValue("TitleHeight", typeof(int));
            this.visible = (bool)si.GetValue("TitleVisible", typeof(bool));
            this.value = si.GetValue("Value", typeof(object));
        }
	}
}
/// <summary>
/// Lets a designer or property grid store an object that supports XML serialization as one XML
/// string, wrapped in a "root" element.
/// </summary>
internal class XmlSerializeSupportConverter : TypeConverter
{
    public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
    {
        if (sourceType == typeof(string))
        {
            return true;
        }
        return base.CanConvertFrom(context, sourceType);
    }

    public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
    {
        if (!(value is string))
        {
            return base.ConvertFrom(context, culture, value);
        }
        try
        {
            // Loading may create the object by reflection. The catch below therefore unwraps
            // nested TargetInvocationException layers, so the caller sees the innermost error
            // rather than the reflection wrapper.
            return FarPoint.Win.Serializer.LoadObjectXml(typeof(FarPoint.Win.ISerializeSupport), (string)value, "root");
        }
        catch (Exception ex)
        {
            while (ex is TargetInvocationException && ex.InnerException != null)
            {
                ex = ex.InnerException;
            }
            throw ex;
        }
    }

    public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
    {
        // Only the base behaviour is used, which accepts string as a target, so ConvertTo below is
        // reached for strings.
        return base.CanConvertTo(context, destinationType);
    }

    public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
    {
        if (destinationType == typeof(string) && value is FarPoint.Win.ISerializeSupport)
        {
            // Objects that do not support XML serialization, and any target other than string,
            // fall through to the base converter.
            return FarPoint.Win.Serializer.GetObjectXml((FarPoint.Win.ISerializeSupport)value, "root", Assembly.GetExecutingAssembly());
        }
        return base.ConvertTo(context, culture, value, destinationType);
    }
}
internal class PivotSelectionHelper
{
    /// <summary>
    /// Returns up to two filters for a field, in the order SplitFilters decides. When the field
    /// yields no first filter and it is a group child, the first filter comes from the source field
    /// it groups.
    /// </summary>
    public static void GetPivotFilters(GrapeCity.Spreadsheet.PivotTables.IPivotField field, out GrapeCity.Spreadsheet.PivotTables.IPivotFilter firstFilter, out GrapeCity.Spreadsheet.PivotTables.IPivotFilter secondFilter)
    {
        GrapeCity.Spreadsheet.PivotTables.IPivotFilters filters = field.PivotFilters;
        int count = filters.Count;
        firstFilter = null;
        secondFilter = null;
        // With no filters, both outputs stay null. With exactly one filter, the second slot passed
        // to SplitFilters is null.
        if (count != 0)
        {
            SplitFilters(out firstFilter, out secondFilter, filters, count, filters[0]);
        }
        // firstFilter can still be null here even when the field has a filter. That happens when
        // its single filter's type puts it in the second slot.
        if (firstFilter != null)
        {
            return;
        }
        int sourceIndex;
        bool isGroupParent;
        if (GrapeCity.Spreadsheet.UI.UIHelper.IsGroupField(field, out sourceIndex, out isGroupParent) && !isGroupParent)
        {
            filters = field.PivotTable.PivotFields[sourceIndex].PivotFilters;
            count = filters.Count;
            if (count > 0)
            {
                GrapeCity.Spreadsheet.PivotTables.IPivotFilter ignored;
                // Only the first slot is taken from the source field. secondFilter keeps whatever
                // the field's own filters gave it.
                SplitFilters(out firstFilter, out ignored, filters, count, filters[0]);
            }
        }
    }

    private static void SplitFilters(out GrapeCity.Spreadsheet.PivotTables.IPivotFilter firstFilter, out GrapeCity.Spreadsheet.PivotTables.IPivotFilter secondFilter, GrapeCity.Spreadsheet.PivotTables.IPivotFilters filters, int count, GrapeCity.Spreadsheet.PivotTables.IPivotFilter leading)
    {
        GrapeCity.Spreadsheet.PivotTables.PivotFilterType filterType = leading.FilterType;
        GrapeCity.Spreadsheet.PivotTables.IPivotFilter next = count > 1 ? filters[1] : null;
        // The cast to uint makes this one comparison: leading filter types numbered 13 or lower go
        // to the second slot with the next filter moved to the first, and higher types keep their
        // order.
        if ((uint)filterType <= 13u)
        {
            secondFilter = leading;
            firstFilter = next;
        }
        else
        {
            firstFilter = leading;
            secondFilter = next;
        }
    }

    public static int ComputeMinimumSpan(int count)
    {
        // This is one span per twelve items, rounded up and never below 2. For example, 30 gives
        // ceil(2.5) = 3, while 10 gives ceil(0.83) = 1, which is raised to 2, and 0 also gives 2.
        return Math.Max(2, (int)Math.Ceiling(count / 12f));
    }

    /// <summary>
    /// Maps a pivot cell to the field a sort applies to. It returns false only for cell types it
    /// does not handle, and in that case fieldIndex is left at -1. The value -2 is returned in
    /// place of a field index in the cases below.
    /// </summary>
    public static bool TryGetSortTarget(GrapeCity.Spreadsheet.PivotTables.IPivotTable pivotTable, GrapeCity.Spreadsheet.API.PivotTables.IPivotCell cell, GrapeCity.Spreadsheet.SortOrientation orientation, out int fieldIndex, out int dataFieldPosition, out GrapeCity.Spreadsheet.SortType sortType, out bool isGrandTotal)
    {
        sortType = GrapeCity.Spreadsheet.SortType.Label;
        fieldIndex = -1;
        dataFieldPosition = -1;
        GrapeCity.Spreadsheet.PivotTables.IPivotField field = cell.PivotField;
        GrapeCity.Spreadsheet.IWorksheet sheet = cell.Range.Worksheet;
        isGrandTotal = false;
        // Value cells sort by value along the given orientation. Header-like cells sort by label
        // on their own field.
        switch (cell.PivotCellType)
        {
            case GrapeCity.Spreadsheet.API.PivotTables.PivotCellType.Value:
                sortType = GrapeCity.Spreadsheet.SortType.Value;
                // When sorting across columns, the target is the innermost row field of the value
                // cell.
                if (orientation == GrapeCity.Spreadsheet.SortOrientation.Columns)
                {
                    if (pivotTable.RowFields.Count <= 0)
                    {
                        fieldIndex = -2;
                        return true;
                    }
                    // The data field position comes from the cell's data field. If there is none,
                    // it is 0 when the cell's own field is the table's data pivot field, and
                    // otherwise it stays -1.
                    if (cell.DataField != null)
                        dataFieldPosition = cell.DataField.Position;
                    else if (field != null && pivotTable.DataPivotField != null && field.Index == pivotTable.DataPivotField.Index)
                        dataFieldPosition = 0;
                    GrapeCity.Spreadsheet.PivotTables.IPivotItems rowItems = cell.RowItems;
                    if (rowItems.Count > 0)
                    {
                        // The last row item is the innermost one, so its field is the sort target.
                        fieldIndex = rowItems[rowItems.Count - 1].Field.Index;
                        return true;
                    }
                    int rowFieldCount = pivotTable.RowFields.Count;
                    // With no row items, the row header cell in the table's first column of this
                    // row tells whether this is a grand-total row.
                    GrapeCity.Spreadsheet.API.PivotTables.IPivotCell rowHeadCell = sheet.Cells[cell.Range.Row, pivotTable.TableRange1.Column].PivotCell;
                    isGrandTotal = rowHeadCell.PivotCellType == GrapeCity.Spreadsheet.API.PivotTables.PivotCellType.GrandTotal;
                    fieldIndex = -2;
                    if (isGrandTotal)
                    {
                        GrapeCity.Spreadsheet.PivotTables.IPivotField dataPivotField = pivotTable.DataPivotField;
                        // For example, with 3 row fields and the data pivot field at row position
                        // 0, a grand-total row targets 3 - 1 = 2. In every other case the value
                        // stays -2.
                        if (dataPivotField != null && dataPivotField.Orientation == GrapeCity.Spreadsheet.PivotTables.PivotFieldOrientation.Row && dataPivotField.Position < rowFieldCount - 1)
                            fieldIndex = rowFieldCount - 1;
                    }
                    return true;
                }
                // When sorting across rows, the column side is handled the same way. The
                // grand-total test here reads the cell in the table's last column of the same row.
                if (pivotTable.ColumnFields.Count <= 0)
                {
                    fieldIndex = -2;
                    return true;
                }
                if (cell.DataField != null)
                    dataFieldPosition = cell.DataField.Position;
                else if (field != null && pivotTable.DataPivotField != null && field.Index == pivotTable.DataPivotField.Index)
                    dataFieldPosition = 0;
                GrapeCity.Spreadsheet.PivotTables.IPivotItems columnItems = cell.ColumnItems;
                if (columnItems.Count > 0)
                {
                    fieldIndex = columnItems[columnItems.Count - 1].Field.Index;
                    return true;
                }
                int columnFieldCount = pivotTable.ColumnFields.Count;
                GrapeCity.Spreadsheet.PivotTables.IPivotField columnDataPivotField = pivotTable.DataPivotField;
                GrapeCity.Spreadsheet.API.PivotTables.IPivotCell rowTailCell = sheet.Cells[cell.Range.Row, pivotTable.TableRange1.Column2].PivotCell;
                isGrandTotal = rowTailCell.PivotCellType == GrapeCity.Spreadsheet.API.PivotTables.PivotCellType.GrandTotal;
                if (isGrandTotal && columnDataPivotField != null && columnDataPivotField.Orientation == GrapeCity.Spreadsheet.PivotTables.PivotFieldOrientation.Column && columnDataPivotField.Position < columnFieldCount - 1)
                    fieldIndex = columnFieldCount - 1;
                else
                    fieldIndex = -2;
                return true;
            case GrapeCity.Spreadsheet.API.PivotTables.PivotCellType.PivotItem:
            case GrapeCity.Spreadsheet.API.PivotTables.PivotCellType.Subtotal:
            case GrapeCity.Spreadsheet.API.PivotTables.PivotCellType.PivotField:
            case GrapeCity.Spreadsheet.API.PivotTables.PivotCellType.CustomSubtotal:
                // field is used without a null check, so these header cell types must carry a
                // pivot field.
                fieldIndex = field.Index;
                return true;
            case GrapeCity.Spreadsheet.API.PivotTables.PivotCellType.DataField:
                // A data-field header sorts its own field only when that field lies on rows or
                // columns. Otherwise it falls back to -2 with a label sort.
                if (field != null && (field.Orientation == GrapeCity.Spreadsheet.PivotTables.PivotFieldOrientation.Row || field.Orientation == GrapeCity.Spreadsheet.PivotTables.PivotFieldOrientation.Column))
                {
                    fieldIndex = field.Index;
                    return true;
                }
                fieldIndex = -2;
                sortType = GrapeCity.Spreadsheet.SortType.Label;
                return true;
            case GrapeCity.Spreadsheet.API.PivotTables.PivotCellType.DataPivotField:
                fieldIndex = -2;
                sortType = GrapeCity.Spreadsheet.SortType.Label;
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// Returns true only for the five header-like cell types, and only when their field is oriented
    /// on rows or columns. A null cell returns false.
    /// </summary>
    public static bool IsRowOrColumnCell(GrapeCity.Spreadsheet.API.PivotTables.IPivotCell cell)
    {
        if (cell == null)
        {
            return false;
        }
        switch (cell.PivotCellType)
        {
            case GrapeCity.Spreadsheet.API.PivotTables.PivotCellType.PivotItem:
            case GrapeCity.Spreadsheet.API.PivotTables.PivotCellType.Subtotal:
            case GrapeCity.Spreadsheet.API.PivotTables.PivotCellType.DataField:
            case GrapeCity.Spreadsheet.API.PivotTables.PivotCellType.PivotField:
            case GrapeCity.Spreadsheet.API.PivotTables.PivotCellType.CustomSubtotal:
                GrapeCity.Spreadsheet.PivotTables.IPivotField field = cell.PivotField;
                return field != null && (field.Orientation == GrapeCity.Spreadsheet.PivotTables.PivotFieldOrientation.Column || field.Orientation == GrapeCity.Spreadsheet.PivotTables.PivotFieldOrientation.Row);
            default:
                return false;
        }
    }

    /// <summary>
    /// Checks whether the selection can be grouped. The result is either an error message, or the
    /// selected field index to group on, or neither (both left at their null and -1 starting
    /// values) when grouping is allowed without a target field.
    /// </summary>
    public static void ValidateGroupSelection(GrapeCity.Spreadsheet.PivotTables.IPivotTable pivotTable, GrapeCity.Spreadsheet.IRange range, out string errorMessage, out int fieldIndex)
    {
        errorMessage = null;
        fieldIndex = -1;
        int selectedField;
        int selectedCount;
        // The helper reports the field under the selection and how many items of it are selected,
        // and it uses -1 when no single field can be grouped.
        GrapeCity.Spreadsheet.PivotTables.PivotTableHelper.GetSelectionGroupData(range, out selectedField, out selectedCount);
        if (selectedField == -1)
        {
            errorMessage = GrapeCity.Spreadsheet.Localization.Localizer.Exceptions.GetLocalizedText("PivotTable.CannotGroupSelection", (string)null);
            return;
        }
        GrapeCity.Spreadsheet.PivotTables.IPivotField field = pivotTable.PivotFields[selectedField];
        int sourceIndex;
        bool isGroupParent;
        if (GrapeCity.Spreadsheet.UI.UIHelper.IsGroupField(field, out sourceIndex, out isGroupParent))
        {
            // A group child field is grouped directly. A group parent needs at least two selected
            // items, and with two or more it returns neither an error nor an index.
            if (!isGroupParent)
            {
                fieldIndex = selectedField;
            }
            else if (selectedCount <= 1)
            {
                errorMessage = GrapeCity.Spreadsheet.Localization.Localizer.Exceptions.GetLocalizedText("PivotTable.CannotGroupSelection", (string)null);
            }
            return;
        }
        GrapeCity.Spreadsheet.PivotTables.PivotFieldDataType dataType = GrapeCity.Spreadsheet.PivotTables.PivotTableHelper.GetDataType(field);
        // With a single item selected, a text field cannot be grouped, but a numeric or date field
        // is returned as the target.
        if (selectedCount <= 1)
        {
            if (dataType == GrapeCity.Spreadsheet.PivotTables.PivotFieldDataType.Text)
                errorMessage = GrapeCity.Spreadsheet.Localization.Localizer.Exceptions.GetLocalizedText("PivotTable.CannotGroupSelection", (string)null);
            else
                fieldIndex = selectedField;
            return;
        }
        // Multiple items of a non-date field return with no error and no target.
        if (dataType != GrapeCity.Spreadsheet.PivotTables.PivotFieldDataType.Date)
        {
            return;
        }
        GrapeCity.Spreadsheet.PivotTables.IPivotFields fields = pivotTable.PivotFields;
        // With several date items selected, the method looks for a group field built from the
        // selected field. A matching child makes the selected field the target, a matching parent
        // stops with no target, and no match leaves both outputs at their defaults.
        for (int i = 0, count = fields.Count; i < count; i++)
        {
            int groupSource;
            if (GrapeCity.Spreadsheet.UI.UIHelper.IsGroupField(fields[i], out groupSource, out isGroupParent) && groupSource == selectedField)
            {
                if (!isGroupParent)
                {
                    fieldIndex = selectedField;
                }
                return;
            }
        }
    }
}
internal class ColorConversionHelper
{
    /// <summary>
    /// Reverses ToSchemeColor. A theme colour carrying exactly the three transforms that
    /// ToSchemeColor writes (alpha 0.5, then LumMod, then LumOff) becomes a theme colour with a
    /// tint again, and an RGB colour with alpha 128 is rebuilt from its R, G and B values alone.
    /// </summary>
    public static GrapeCity.Spreadsheet.Color ConvertSchemeColor(GrapeCity.Spreadsheet.IWorkbook workbook, GrapeCity.Core.SchemeColor schemeColor)
    {
        GrapeCity.Spreadsheet.Color color = workbook.WorkbookSet.ColorManager.ToColor(workbook, schemeColor);
        if (color.Type == GrapeCity.Spreadsheet.ColorType.Theme)
        {
            if (schemeColor.GetColorTransformCount() == 3)
            {
                GrapeCity.Core.ColorTransform transform = schemeColor.GetColorTransform(0);
                if (transform.Type == GrapeCity.Core.ColorTransformType.Alpha && transform.Value == 0.5)
                {
                    transform = schemeColor.GetColorTransform(1);
                    if (transform.Type == GrapeCity.Core.ColorTransformType.LumMod)
                    {
                        double lumMod = transform.Value;
                        transform = schemeColor.GetColorTransform(2);
                        if (transform.Type == GrapeCity.Core.ColorTransformType.LumOff)
                        {
                            double lumOff = transform.Value;
                            // A zero LumOff marks a darkening tint and a non-zero one a lightening
                            // tint. For example, LumMod 0.75 with LumOff 0 gives -0.25, and LumMod
                            // 0.6 with LumOff 0.4 gives 0.4.
                            double tint = lumOff == 0d ? lumMod - 1d : lumOff;
                            // For a theme colour, the B component holds the theme index used to
                            // rebuild it.
                            return GrapeCity.Spreadsheet.Color.FromThemeColor((GrapeCity.Core.ThemeColors)(int)color.B, tint);
                        }
                    }
                }
            }
        }
        else if (color.Type == GrapeCity.Spreadsheet.ColorType.RGB && color.A == 128)
        {
            return GrapeCity.Spreadsheet.Color.FromArgb(color.R, color.G, color.B);
        }
        return color;
    }

    /// <summary>
    /// Writes the form ConvertSchemeColor recognises: theme colours get an alpha 0.5 transform
    /// followed by LumMod and LumOff, and RGB colours get alpha 128. Any other colour type is left
    /// to the workbook's colour manager.
    /// </summary>
    public static GrapeCity.Core.SchemeColor ToSchemeColor(GrapeCity.Spreadsheet.IWorkbook workbook, GrapeCity.Spreadsheet.Color color)
    {
        if (color.Type == GrapeCity.Spreadsheet.ColorType.Theme)
        {
            GrapeCity.Core.SchemeColor schemeColor = GrapeCity.Core.SchemeColor.CreateThemeColor(color.ToThemeColors());
            schemeColor.Apply(GrapeCity.Core.ColorTransform.Create(GrapeCity.Core.ColorTransformType.Alpha, 0.5));
            double tint = color.Tint;
            // A positive tint lightens the colour. For example, a tint of 0.4 writes LumMod 0.6
            // and LumOff 0.4.
            if (tint > 0d)
            {
                schemeColor.Apply(GrapeCity.Core.ColorTransform.Create(GrapeCity.Core.ColorTransformType.LumMod, 1d - tint));
                schemeColor.Apply(GrapeCity.Core.ColorTransform.Create(GrapeCity.Core.ColorTransformType.LumOff, tint));
            }
            else
            {
                // A zero or negative tint darkens the colour. For example, -0.25 writes LumMod
                // 0.75 and LumOff 0, and a tint of 0 writes LumMod 1 and LumOff 0, which reads
                // back as 0.
                schemeColor.Apply(GrapeCity.Core.ColorTransform.Create(GrapeCity.Core.ColorTransformType.LumMod, 1d + tint));
                schemeColor.Apply(GrapeCity.Core.ColorTransform.Create(GrapeCity.Core.ColorTransformType.LumOff, 0d));
            }
            return schemeColor;
        }
        if (color.Type == GrapeCity.Spreadsheet.ColorType.RGB)
        {
            return GrapeCity.Core.SchemeColor.CreateArgbColor(color.R, color.G, color.B, 128);
        }
        return workbook.WorkbookSet.ColorManager.ToSchemeColor(workbook, color);
    }
}
namespace FarPoint.Win.Spread.UndoRedo
{
	/// <summary>
	/// Summary description for UndoAction.
	/// </summary>
	public abstract class UndoAction : Action, ICloneable
	{
		/// <summary>
		/// Subclasses capture the state they need to restore. Undo restores it, and
		/// PerformUndoAction carries out the action itself.
		/// </summary>
		protected abstract bool SaveUndoState();
		public abstract bool Undo(object sender);
		public abstract bool PerformUndoAction(object sender);

		/// <summary>
		/// Public construction always passes true to the base constructor. Only internal code can
		/// choose false.
		/// </summary>
		public UndoAction()
			: this(true)
		{
		}

		internal UndoAction(bool acceptsDirtyFlag)
			: base(acceptsDirtyFlag)
		{
		}

		/// <summary>
		/// The base reports every action as undoable. TryExecuteUndo forwards this value as its
		/// event-raising flag.
		/// </summary>
		internal virtual bool IsUndoable
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// Set by the view on an action that is one step of a larger gesture (the ungroup before
		/// a column is moved back from the group bar, the column or row move that follows it).
		/// </summary>
		internal bool IsIntermediateStep { get; set; }

		/// <summary>
		/// The undoable sort of a sort description (a GrapeCity.Spreadsheet.Sort, or the order or
		/// colour key of a context menu item) on the active sheet of the control: over the sort's
		/// range, or over the active selection when the sort has none, with the action of the table,
		/// the auto filter or the plain range the sort belongs to; null when there is nothing to sort.
		/// </summary>
		internal static Action CreateSortAction(RalraNo spread, object sort)
		{
			SheetView sheet = spread != null ? spread.ActiveSheet : null;
			// The as operator binds before ??, so a Sort is used as given and any other object is
			// handed to CreateKeySort. Without an active sheet the result is null.
			GrapeCity.Spreadsheet.Sort sortDescription = sheet != null ? sort as GrapeCity.Spreadsheet.Sort ?? CreateKeySort(sheet, sort) : null;
			if (sortDescription == null)
				return null;
			FarPoint.Win.Spread.Model.CellRange range;
			GrapeCity.Spreadsheet.Reference sortRange = sortDescription.Range;
			// A sort without its own range falls back to the first selected range, and with no
			// selection there is nothing to sort.
			if (!sortRange.IsEmpty())
				range = new FarPoint.Win.Spread.Model.CellRange(sortRange.Row, sortRange.Column, sortRange.RowCount, sortRange.ColumnCount);
			else
				range = sheet.SelectionCount > 0 ? sheet.GetSelection(0) : null;
			if (range == null)
				return null;
			GrapeCity.Spreadsheet.Table table = sortDescription.GetSortOwner() as GrapeCity.Spreadsheet.Table;
			// The table is looked up again on the sheet by name, so the undo action holds the
			// sheet's own table object.
			if (table != null)
				return new SortUndoAction(sheet, sheet.GetTable(table.Name), sortDescription);
			if (sortDescription.GetSortOwner() is GrapeCity.Spreadsheet.AutoFilter)
				return new SortUndoAction2(sheet, range, sortDescription);
			// For a plain range, the resolved range is written back into the Sort that was passed
			// in before the action is built.
			sortDescription.Range = range.ToReference();
			return new RangeSortUndoAction(sheet, sortDescription);
		}

		/// <summary>
		/// The one-key sort of a context menu item (a sort order, or the active cell's fill, font
		/// colour or icon on top) on the active column of the table, the auto filter or the
		/// selection the active cell is in; null for any other key.
		/// </summary>
		private static GrapeCity.Spreadsheet.Sort CreateKeySort(SheetView sheet, object key)
		{
			// Only a sort order or a sort-on key is handled, and only with a selection present.
			// Anything else returns null, so CreateSortAction returns null too.
			if (!(key is GrapeCity.Spreadsheet.SortOrder || key is GrapeCity.Spreadsheet.SortOn) || sheet.SelectionCount == 0)
				return null;
			GrapeCity.Spreadsheet.Worksheet worksheet = sheet.Worksheet;
			int row = sheet.ActiveRowIndex, column = sheet.ActiveColumnIndex;
			GrapeCity.Spreadsheet.Table table = worksheet.Tables.Find(row, column);
			GrapeCity.Spreadsheet.AutoFilter filter = worksheet.AutoFilter;
			FarPoint.Win.Spread.Model.CellRange selection = sheet.GetSelection(0);
			GrapeCity.Spreadsheet.Sort sort;
			if (table != null)
				sort = new GrapeCity.Spreadsheet.Sort(worksheet, table) { Range = table.Sort.Range };
			else if (filter != null && filter.Range.Contains(row, column))
				sort = new GrapeCity.Spreadsheet.Sort(worksheet, filter) { Range = filter.Range.Row == -1 ? new GrapeCity.Spreadsheet.Reference(-1, filter.Sort.Range.Column, -1, filter.Sort.Range.Column2) : filter.Sort.Range, Header = filter.Sort.Header };
			else
				sort = new GrapeCity.Spreadsheet.Sort(worksheet, worksheet) { Range = new GrapeCity.Spreadsheet.Reference(Math.Max(0, selection.Row), Math.Max(0, selection.Column),
					selection.Row < 0 ? worksheet.RowCount - 1 : selection.Row2, selection.Column < 0 ? worksheet.ColumnCount - 1 : selection.Column2) };
			GrapeCity.Spreadsheet.SortOn sortOn = key is GrapeCity.Spreadsheet.SortOn ? (GrapeCity.Spreadsheet.SortOn)key : GrapeCity.Spreadsheet.SortOn.Value;
			// The key is an offset from the range's first column. For example, active column 5 in
			// a range starting at column 3 gives key 2. An order key sorts by value, and a sort-on
			// key sorts ascending.
			GrapeCity.Spreadsheet.SortField field = sort.SortFields.Add(column - Math.Max(0, sort.Range.Column), sortOn,
				key is GrapeCity.Spreadsheet.SortOrder ? (GrapeCity.Spreadsheet.SortOrder)key : GrapeCity.Spreadsheet.SortOrder.Ascending, GrapeCity.Spreadsheet.SortDataOption.Normal);
			GrapeCity.Spreadsheet.CfExecutedResult result;
			// Colour and icon keys copy the active cell's fill, font colour or rendered icon as
			// the value to sort on. An icon is taken only when the render style lookup succeeds.
			if (sortOn == GrapeCity.Spreadsheet.SortOn.Background)
				field.SortOnValue = worksheet.GetStyleFormat(row, column, true).Fill;
			else if (sortOn == GrapeCity.Spreadsheet.SortOn.Foreground)
				field.SortOnValue = worksheet.GetStyleFormat(row, column, true).Font.Color;
			else if (sortOn == GrapeCity.Spreadsheet.SortOn.Icon && worksheet.Workbook.Styles.GetRenderStyle(worksheet, row, column, GrapeCity.Spreadsheet.CellRenderOptions.None, out result))
				field.SortOnValue = result.Icon;
			return sort;
		}

		/// <summary>
		/// Performing an undo action runs its forward step, and the returned success flag is
		/// ignored.
		/// </summary>
		public override void PerformAction(object sender)
		{
			PerformUndoAction(sender);
		}

		internal virtual GrapeCity.Spreadsheet.Commands.CommandResult ExecuteUndo(object senderProperty, bool raiseUserActionPerformedEvent, bool needNextGrapeCityExecute)
		{
			// The base maps the boolean result of PerformUndoAction to a command result. The two
			// flags are not read in this base implementation.
			if (!PerformUndoAction(senderProperty))
				return GrapeCity.Spreadsheet.Commands.CommandResult.Failed;
			return GrapeCity.Spreadsheet.Commands.CommandResult.Succeed;
		}

		internal virtual bool TryExecuteUndo(object senderProperty)
		{
			// IsUndoable is passed as the raise-event flag, and the final argument is always true.
			return this.ExecuteUndo(senderProperty, this.IsUndoable, true).Success;
		}

		internal virtual bool CanPerformInView(SpreadView sheetView)
		{
			return true;
		}
		#region ICloneable 成员
		/// <summary>
		/// Both clone methods use MemberwiseClone, so reference fields are shared between an action
		/// and its copy.
		/// </summary>
		object System.ICloneable.Clone()
		{
			return MemberwiseClone();
		}
		public virtual UndoAction Clone()
		{
			return (UndoAction)MemberwiseClone();
		}
		internal virtual bool IsApplicableInView(SpreadView sheetView)
		{
			return true;
		}
		#endregion

		/// <summary>
		/// Each factory returns a new action object, so callers do not share undo state between
		/// calls.
		/// </summary>
		public static UndoAction CreateClipboardInsertAction()
		{
			return new global::ClipboardInsertAction();
		}
		public static UndoAction DeleteThreadedComment()
		{
			return new global::ThreadedCommentAction(GrapeCity.Spreadsheet.Commands.ThreadedCommandAction.Delete);
		}
		public static UndoAction CreateOutlineAction(GrapeCity.Spreadsheet.Commands.RowColumnActionsCommand.GroupActions action)
		{
			return new global::RowColumnGroupAction(action);
		}
		/// <summary>
		/// This is an empty hook, so actions that do not override it ignore element changes.
		/// </summary>
		internal virtual void OnElementsChanged(ElementWindowless element, ElementWindowless old)
		{
		}
	}
}

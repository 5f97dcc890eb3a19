using System;
using System.Xml;
using System.Drawing;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Globalization;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Win;
using FarPoint.Win.Spread.Model;
using Color = System.Drawing.Color;

namespace FarPoint.Win.Spread
{
	/// <summary>
	/// Summary description for ColorFilterItem.
	/// </summary>
    [Serializable]
    public class ColorFilterItem : BaseFilterItem, IFilterListItem, IFilterItem, ICloneable, IIntegerFilterB, IIntegerFilterA
	{
        /// <summary>
        /// Not serialized, so after binary loading it stays false until the Color setter runs.
        /// </summary>
        [NonSerialized]
        private bool isColorEmpty = false;
		/// <summary>
        /// Save version definition.
		/// </summary>
		private const int saveVersion = 1;

		private bool displayAtTop = true;
		private Color color = Color.Empty;
		/// <summary>
		/// Filled only by the Color setter in the non-shared path; the deserialization constructor
		/// writes the color field directly and leaves this at zero.
		/// </summary>
		private int argb;
        [NonSerialized]
        private StyleInfo filterStyle = new StyleInfo();
		private bool filterTextColor;
        /// <summary>
        /// Reads the Color and FilterTextColor properties, so when shared spreadsheet data is in
        /// use the copy gets the shared values. Like the text items, it gets no sheet.
        /// </summary>
        internal ColorFilterItem(ColorFilterItem source)
        {
            this.color = source.Color;
            this.displayAtTop = source.displayAtTop;
            this.filterTextColor = source.FilterTextColor;
        }

        /// <summary>
        ///  Constructor.
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        protected ColorFilterItem(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            int version = -1;

            try
            {
                // A missing version key throws SerializationException, and the catch below reads
                // the older short or class-qualified keys.
                version = info.GetInt32("ColorFilterItem_saveVersion");
                if (version >= ColorFilterItem.saveVersion)
                {
                    displayAtTop = info.GetBoolean("displayAtTop");
                    // Assigns the field, not the property, so argb and isColorEmpty are not
                    // updated from the stored colour.
                    this.color = (Color)info.GetValue("color", typeof(Color));
                    filterTextColor = info.GetBoolean("filterTextColor");
                }
            }
            catch (SerializationException)
            {
                // NOTE: Reads properties encoded by previous versions.
                if (info.ObjectType == typeof(ColorFilterItem))
                {
                    // its base class is serialized as list instead of property so,
                    // e.g. displayName is kept for ColorFilterItem.
                    displayAtTop = info.GetBoolean("b");
                    this.color = (Color)info.GetValue("d", typeof(Color));
                    filterTextColor = info.GetBoolean("c");
                }
                else
                {
                    try
                    {
                        // NOTE: This block is for old version spread data encoding methods.
                        // displayName is serialized as property
                        displayAtTop = info.GetBoolean("FarPoint.Win.Spread.ColorFilterItem+b");
                        this.color = (Color)info.GetValue("FarPoint.Win.Spread.ColorFilterItem+d", typeof(Color));
                        filterTextColor = info.GetBoolean("FarPoint.Win.Spread.ColorFilterItem+c");
                    }
                    catch (SerializationException)
                    {
                        // NOTE: Very first version of ColorFilterItems serialized data
                        displayAtTop = info.GetBoolean("ColorFilterItem+b");
                        this.color = (Color)info.GetValue("ColorFilterItem+d", typeof(Color));
                        filterTextColor = info.GetBoolean("ColorFilterItem+c");
                    }
                }
            }
        }

        /// <summary>
        /// Gets data of a serialized object.
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("ColorFilterItem_saveVersion", ColorFilterItem.saveVersion);
            info.AddValue("displayAtTop", displayAtTop);
            info.AddValue("color", this.Color);
            info.AddValue("filterTextColor", this.FilterTextColor);
        }


		/// <summary>
		/// Determines whether the specified object is equal to the current object.
		/// </summary>
		/// <param name="obj"></param>
		/// <returns></returns>
		public override bool Equals(object obj)
		{
			// base.Equals may be plain reference equality; if so, two different instances are
			// never equal whatever their colours.
			if (!(obj is ColorFilterItem) || (!base.Equals(obj)))
			{
				return false;
			}

			ColorFilterItem item = (ColorFilterItem) obj;
			return (object.Equals(this.Color, item.Color) && (this.FilterTextColor == item.FilterTextColor));
		}

		public override int GetHashCode()
		{
			// Matches base.Equals, so equal items still share a hash code.
			return base.GetHashCode ();
		}

		/// <summary>
		/// Deserializes the filter.
		/// </summary>
		/// <param name="r"></param>
		/// <returns></returns>
		public override bool Deserialize(XmlNodeReader r)
		{
			// The base element is read first. If its reading returns false, the colour elements
			// are left unread.
			bool resultKeep = base.Deserialize(r);
            if (resultKeep)
            {
                // An empty base element has no child ColorFilterItem to read.
                if (r.IsEmptyElement)
                {
                    return true;
                }

                // Set on every pass, so the reader always advances to the next node before it is
                // handled.
                bool read = true;
                bool loadingColorFilter = false;
                bool loadingDisplay = false;
                bool loadingFilterTextColor = false;
                bool loadingIncludeAColor = false;
                bool loadingColor = false;
                bool done = false;

                // Stops at the closing ColorFilterItem tag or at the end of input; a missing end
                // tag reads until the end of the document.
                while (!done)
                {
                    if (read)
                    {
                        if (!r.Read())
                        {
                            break;
                        }
                    }
                    else
                    {
                        read = true;
                    }

                    switch (r.NodeType)
                    {
                        case XmlNodeType.Element:
                            if (r.Name.Equals("ColorFilterItem"))
                            {
                                loadingColorFilter = true;
                            }
                            else if (loadingColorFilter && r.Name.Equals("displayAtTopOfList"))
                            {
                                loadingDisplay = true;
                            }
                            else if (loadingColorFilter && r.Name.Equals("filterTextColor"))
                            {
                                loadingFilterTextColor = true;
                            }
                            else if (loadingColorFilter && r.Name.Equals("includeAlternateColor"))
                            {
                                // The element is recognised so its text is skipped, but its value
                                // is never applied.
                                loadingIncludeAColor = true;
                            }
                            else if (loadingColorFilter && r.Name.Equals("color"))
                            {
                                loadingColor = true;
                            }
                            break;

                        case XmlNodeType.Text:
                            if (loadingDisplay)
                            {
                                // Lowercased before the call because XmlConvert.ToBoolean accepts
                                // only lowercase "true", "false", "1" or "0", while Serialize
                                // writes "True" or "False".
                                displayAtTop = System.Xml.XmlConvert.ToBoolean(r.Value.ToLower(System.Globalization.CultureInfo.InvariantCulture));
                            }
                            else if (loadingFilterTextColor)
                            {
                                this.FilterTextColor = System.Xml.XmlConvert.ToBoolean(r.Value.ToLower(System.Globalization.CultureInfo.InvariantCulture));
                            }
                            else if (loadingColor)
                            {
                                this.Color = Serializer.DeserializeColorValue(r.Value);
                            }
                            break;

                        case XmlNodeType.EndElement:
                            if (loadingDisplay && r.Name.Equals("displayAtTopOfList"))
                            {
                                loadingDisplay = false;
                            }
                            else if (loadingFilterTextColor && r.Name.Equals("filterTextColor"))
                            {
                                loadingFilterTextColor = false;
                            }
                            else if (loadingIncludeAColor && r.Name.Equals("includeAlternateColor"))
                            {
                                loadingIncludeAColor = false;
                            }
                            else if (loadingColor && r.Name.Equals("color"))
                            {
                                loadingColor = false;
                            }
                            else if (loadingColorFilter && r.Name.Equals("ColorFilterItem"))
                            {
                                loadingColorFilter = false;
                                done = true;
                            }
                            break;
                    }
                }
            }
			return resultKeep;
		}

		/// <summary>
		/// Serializes the filter.
		/// </summary>
		/// <param name="w"></param>
		/// <returns></returns>
		public override bool Serialize(XmlTextWriter w)
		{
			// The colour block is written only when the base wrote its own element, so Deserialize
			// finds the elements in the same order.
			bool result = base.Serialize(w);
			if (result)
			{
				w.WriteStartElement("ColorFilterItem");
				w.WriteElementString("displayAtTopOfList", displayAtTop.ToString(System.Globalization.CultureInfo.InvariantCulture));
				w.WriteElementString("filterTextColor", this.FilterTextColor.ToString(System.Globalization.CultureInfo.InvariantCulture));
				Serializer.SerializeColor(this.Color, "color", w);
				w.WriteEndElement();
			}

			return result;
		}

        /// <summary>
        /// Gets a display name string of this filter item.
        /// </summary>
        public override string DisplayName
        {
            get
            {
                return ResourceStrings3.GetString("DisplayName.ColorFilter");
            }
        }
        /// <summary>
        /// Gets or sets whether or not this item should be displayed at the top of the column dropdown list.  
        /// </summary>
        public override bool DisplayAtTopOfList
        {
            get { return displayAtTop; }
            set { displayAtTop = value; }
        }

        internal override GrapeCity.Spreadsheet.Filter AttachSheetView(SheetView spreadSheet)
        {
            // The last argument is the inverse of filterTextColor: true means match the background
            // fill. The field is used here, not the property.
            return new ColorFilterAdapter(this, spreadSheet, this.color.ToColorData(), !filterTextColor);
        }

        internal override bool ComputeUseSpreadCommonData()
        {
            return true;
        }

		/// <summary>
		/// Filter.
		/// </summary>
		/// <param name="columnIndex"></param>
		/// <returns></returns>
        public override int[] Filter(int columnIndex)
        {
            // Row bounds of -1 and -1 are passed for the whole column.
            return ((IIntegerFilterB)this).Filter(columnIndex, -1, -1);
        }

		/// <summary>
		/// Filters the rows.
		/// </summary>
		/// <param name="columnIndex"></param>
		/// <param name="row1"></param>
		/// <param name="row2"></param>
		/// <returns></returns>
        int[] IIntegerFilterB.Filter(int columnIndex, int row1, int row2)
        {
            return ((IIntegerFilterA)this).Filter(columnIndex, row1, row2, false);
        }

        /// <summary>
        /// Filters the rows.
        /// </summary>
        /// <param name="viewColumn"></param>
        /// <param name="row1"></param>
        /// <param name="row2"></param>
        /// <param name="check"></param>
        /// <returns></returns>
        int[] IIntegerFilterA.Filter(int viewColumn, int row1, int row2, bool check)
        {
            // Hands the work to a separate item built from the current colour and mode. A null
            // result here means the shared spreadsheet filter does the matching instead.
            if (!this.IsCustomizeItemUseSpreadCommonLogic)
            {
                SerializableColorFilterItem temp = new SerializableColorFilterItem(this.FilterTextColor, this.Color);
                temp.SheetView = sheetView;
                return ((IIntegerFilterA)temp).Filter(viewColumn, row1, row2, check);
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Evaluate to a column and list of visible rows will be displayed when data is being filtered.
        /// </summary>
        /// <param name="columnIndex"></param>
        /// <param name="filteredInRowList"></param>
        /// <returns></returns>
        public override bool ShowInDropDown(int columnIndex, int[] filteredInRowList)
        {
            return true;
        }

        /// <summary>
        /// Gets the default "by font" or "by cell" label for a color filter item, which can be overridden.
        /// </summary>
        public string Label
        {
            get
            {
                if (filterTextColor)
                {
                    return ResourceStrings3.GetString("ColorFilter.byFontLabel");
                }
                else
                {
                    return ResourceStrings3.GetString("ColorFilter.byCellLabel");
                }
            }
        }


        /// <summary>
        ///  Gets the object value for s color filter item, which can be overridden.
        /// </summary>
        public object ObjectValue
        {
            get
            {
                Color c = this.color;

                if (IsUseSpreadCommonData)
                {
                    // Assumes spreadFilter is a ColorFilter whenever shared data is in use; the
                    // cast gives null otherwise and the next line throws.
                    ColorFilter cf = this.spreadFilter as ColorFilter;
                    if (cf.ByFillColor)
                    {
                        // Like the Color getter, a null sheetView passes a null workbook.
                        c = cf.Fill.PatternColor.ToDrawingColor(this.sheetView == null ? null : this.sheetView.Worksheet.Workbook);
                    }
                    else
                    {
                        c = cf.FontColor.ToDrawingColor(this.sheetView == null ? null : this.sheetView.Worksheet.Workbook);
                    }
                }
                // An empty colour is shown as an empty string rather than a Color value.
                if (c.IsEmpty)
                {
                    return string.Empty;
                }
                return c;
            }
            set
            {
                if (value is Color)
                {
                    this.Color = (Color)value;
                }
                else
                {
                    // Any value that is not a Color, including null, clears the filter colour to
                    // Color.Empty.
                    this.Color = Color.Empty;
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether or not the color item should be editable in the Filter Dialog.
        /// </summary>
        public bool IsObjectValueEditable
        {
            get
            {
                return false;
            }
        }


        public object Clone()
        {
            // Builds a new item through the public constructor, so the clone gets argb and the
            // empty flag filled in, but no sheet or shared filter state.
            return new ColorFilterItem(this.FilterTextColor, this.Color);
        }

		/// <summary>
        /// Gets or sets a value indicating whether to filter based on the text color, otherwise the cell's background color is used to filter.
		/// </summary>
		/// <value></value>
		public bool FilterTextColor
		{
			get 
            {
                if (IsUseSpreadCommonData)
                {
                    return !((ColorFilter)this.spreadFilter).ByFillColor;
                }
                else
                {
                    return this.filterTextColor;
                }
            }
			set 
            {
                if (IsUseSpreadCommonData)
                {
                    ((ColorFilter)this.spreadFilter).ByFillColor = !value;
                }
                else
                {
                    this.filterTextColor = value;
                }
            }
		}

        /// <summary>
        /// Gets or sets the color filter item.
        /// </summary>
        public Color Color 
        { 
            get 
            { 
                if (IsUseSpreadCommonData)
                {
                    if (FilterTextColor)
                    {
                        // Without a sheet the workbook passed is null; theme or indexed colours
                        // may then fail to resolve.
                        return ((ColorFilter)this.spreadFilter).FontColor.ToDrawingColor(this.sheetView == null ? null : this.sheetView.Worksheet.Workbook);
                    }
                    else
                    {
                        Fill fill = ((ColorFilter)this.spreadFilter).Fill;
                        return SCStyleExtensions.GetBackColorFromFill(ref fill, this.sheetView == null ? null : this.sheetView.Worksheet.Workbook, true);
                    }
                }
                else
                {
                    return this.color;
                }
            } 
            set 
            { 
                if (IsUseSpreadCommonData)
                {
                    if (FilterTextColor)
                    {
                        ((ColorFilter)this.spreadFilter).FontColor = value.ToColorData();
                    }
                    else
                    {
                        // A solid fill with the same colour as pattern and background, so either
                        // colour read back returns the value set.
                        GrapeCity.Spreadsheet.Color c = value.ToColorData();
                        ((ColorFilter)this.spreadFilter).Fill = new Fill(PatternType.Solid, c, c);
                    }
                    
                }
                else
                {
                    this.color = value;
                    // The cached ARGB and empty flag are updated only in this path; with shared
                    // data they keep their last values.
                    this.argb = this.color.ToArgb();
                    isColorEmpty = this.color.IsEmpty;
                }
            } 
        }

        /// <summary>
        /// Reads both values through the shared filter, drops it, then sets them again, so the
        /// state passes into the local fields or into a filter rebuilt by the base class.
        /// </summary>
        internal override void ResetItemState()
        {
            if (IsUseSpreadCommonData)
            {
                Color val = this.Color;
                bool filterByFont = this.FilterTextColor;
                this.spreadFilter = null;
                // Colour is set before the mode. If shared data is in use again at this point, the
                // colour goes to the font or fill slot chosen by the mode already in place.
                this.Color = val;
                this.FilterTextColor = filterByFont;
            }
        }

        /// <summary>
        /// ColorFilterItem constructor that initializes a default Color filter
        /// </summary>
        /// <param name="filterTextColor">True for filtering by text color, false for filtering by cell backcolor</param>
        /// <param name="color">Color to filter by</param>
        public ColorFilterItem(bool filterTextColor, Color color)
        {
            this.filterTextColor = filterTextColor;
            // Set through the property, so argb and isColorEmpty are set too; filterTextColor is
            // assigned first so a shared filter stores the colour in the right slot.
            this.Color = color;
        }

        internal ColorFilterItem() { }
        internal override bool IsCustomFilter()
        {
            return true;
        }
    }
}

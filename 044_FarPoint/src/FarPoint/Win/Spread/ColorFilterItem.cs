/*
 * Keeps the rows whose cell fill color or font color matches one chosen color, as an item in a
 * column's drop-down filter. The color and the font-versus-fill choice live either in this
 * object's own fields or, when IsUseSpreadCommonData is true, in a ColorItemFilter built by
 * CreateCommonFilter. The Color and FilterTextColor properties send each read and write to
 * whichever store is live. Binary serialization writes named values with a version number and
 * reads them back through a chain of fallback key names; XML serialization adds a ColorFilterItem
 * element after the base content. Row filtering passes through IIntFilter3 to IIntFilter4, which
 * hands the work to a SerializableColorFilterItem.
 */
namespace FarPoint.Win.Spread
{
    /// <summary>
    /// This class holds the color filter items that are used in a drop-down filter for a cell.
    /// </summary>
    [System.Serializable]
    public class ColorFilterItem
    : BaseFilterItem, IListFilterItem, IFilterItem, System.ICloneable, IIntFilter3, IIntFilter4
    {

        /// <summary>
        /// Version number written by GetObjectData; the deserialization constructor reads the named
        /// keys only when the stored version is at least this value.
        /// </summary>
        const int ColorFilterItem_saveVersion = 1;
        #region Fields

        /// <summary>
        /// Backing value for DisplayAtTopOfList; unlike the color and the text flag, it is always
        /// kept here and never in the common filter.
        /// </summary>
        private bool displayAtTop = false;
        /// <summary>
        /// Local text flag used while common data is off: true matches by font color, false by fill
        /// color. CreateCommonFilter passes it negated as the filter's by-fill flag.
        /// </summary>
        private bool filterTextColor = false;
        /// <summary>
        /// Local color, returned by Color while common data is off; CreateCommonFilter reads it
        /// directly to seed the common filter.
        /// </summary>
        private System.Drawing.Color currentColor = System.Drawing.Color.Empty;
        /// <summary>
        /// Holds currentColor as a packed ARGB int; only the local branch of the Color setter
        /// refreshes it.
        /// </summary>
        private int tempColor = 0;
        /// <summary>
        /// Not persisted; the local branch of the Color setter sets it from currentColor.IsEmpty.
        /// </summary>
        [System.NonSerialized]
        private bool isCurrentColorEmpty;
        [System.NonSerialized]
        private StyleInfo styleInfo = new StyleInfo();

        #endregion

        /// <summary>
        /// Reads Color and FilterTextColor through their properties, so a source backed by common
        /// data hands over its effective values, but writes straight into this copy's fields.
        /// </summary>
        internal ColorFilterItem(ColorFilterItem filter)
        {
            this.currentColor = filter.Color;
            this.displayAtTop = filter.displayAtTop;
            this.filterTextColor = filter.FilterTextColor;
        }

        #region Constructors and Destructors

        /// <summary>
        /// Restores base state first, then tries the versioned key names; a SerializationException
        /// from any missing key moves on to the older key sets below. If the version key is present
        /// but below 1, the three fields keep their defaults.
        /// </summary>
        protected ColorFilterItem(
            System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
            int saveVersion = -1;
            try
            {
                saveVersion = info.GetInt32("ColorFilterItem_saveVersion");
                if (saveVersion >= ColorFilterItem_saveVersion)
                {
                    this.displayAtTop = info.GetBoolean("displayAtTop");
                    currentColor = (System.Drawing.Color)info.GetValue("color", typeof(System.Drawing.Color));
                    filterTextColor = info.GetBoolean("filterTextColor");
                }
            }
            catch (System.Runtime.Serialization.SerializationException)
            {
                // When the stored type is exactly ColorFilterItem the short keys are read;
                // otherwise the namespace-qualified keys are tried first and the class-qualified
                // keys second.
                if (info.ObjectType == typeof(ColorFilterItem))
                {
                    this.displayAtTop = info.GetBoolean("b");
                    currentColor = (System.Drawing.Color)info.GetValue("d", typeof(System.Drawing.Color));
                    filterTextColor = info.GetBoolean("c");
                }
                else
                {
                    try
                    {
                        this.displayAtTop = info.GetBoolean("FarPoint.Win.Spread.ColorFilterItem+b");
                        currentColor = (System.Drawing.Color)info.GetValue("FarPoint.Win.Spread.ColorFilterItem+d", typeof(System.Drawing.Color));
                        filterTextColor = info.GetBoolean("FarPoint.Win.Spread.ColorFilterItem+c");
                    }
                    catch (System.Runtime.Serialization.SerializationException)
                    {
                        this.displayAtTop = info.GetBoolean("ColorFilterItem+b");
                        currentColor = (System.Drawing.Color)info.GetValue("ColorFilterItem+d", typeof(System.Drawing.Color));
                        filterTextColor = info.GetBoolean("ColorFilterItem+c");
                    }
                }
            }


        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Saves base data first, then the version and the three values under the names the
        /// constructor tries first; Color and FilterTextColor go through their properties, so the
        /// common filter's values are saved while it is live.
        /// </summary>
        public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            base.GetObjectData(info, context);

            info.AddValue("ColorFilterItem_saveVersion", ColorFilterItem_saveVersion);
            info.AddValue("displayAtTop", displayAtTop);
            info.AddValue("color", this.Color);
            info.AddValue("filterTextColor", this.FilterTextColor);
        }

        /// <summary>
        /// Requires the same type and base equality, then compares the effective color and text
        /// flag; displayAtTop is not compared.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is ColorFilterItem && base.Equals(obj))
            {
                ColorFilterItem cfi = (ColorFilterItem)obj;
                return object.Equals(this.Color, cfi.Color) && this.FilterTextColor == cfi.FilterTextColor;
            }
            return false;
        }

        /// <summary>
        /// Uses only the base hash, so items that differ only in color or text flag share a hash
        /// code.
        /// </summary>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// After the base content loads, reads forward until the closing ColorFilterItem tag or the
        /// end of the stream. The *Start flags record which child element is open, so each Text
        /// node is routed to the matching property. Child names count only once a ColorFilterItem
        /// start tag has been seen; includeAlternateColor is tracked, but its text is ignored.
        /// </summary>
        public override bool Deserialize(System.Xml.XmlNodeReader r)
        {
            bool baseLoadState = base.Deserialize(r);
            if (baseLoadState)
            {
                // A self-closing element has no children, so nothing more is read.
                if (r.IsEmptyElement) return true;
                bool read = true;
                bool colorFilterItemStart = false;
                bool displayAtTopStart = false;
                bool filterTextColorStart = false;
                bool includeAlternateColorStart = false;
                bool colorStart = false;
                bool finished = false;
                while (!finished)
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
                        case System.Xml.XmlNodeType.Element:
                            if (r.Name.Equals("ColorFilterItem"))
                            {
                                colorFilterItemStart = true;
                            }
                            else if (colorFilterItemStart && r.Name.Equals("displayAtTopOfList"))
                            {
                                displayAtTopStart = true;
                            }
                            else if (colorFilterItemStart && r.Name.Equals("filterTextColor"))
                            {
                                filterTextColorStart = true;
                            }
                            else if (colorFilterItemStart && r.Name.Equals("includeAlternateColor"))
                            {
                                includeAlternateColorStart = true;
                            }
                            else if (colorFilterItemStart && r.Name.Equals("color"))
                            {
                                colorStart = true;
                            }
                            break;
                        case System.Xml.XmlNodeType.Text:
                            if (displayAtTopStart)
                            {
                                // Serialize writes bool.ToString output such as "True"; lowering
                                // it to "true" lets XmlConvert.ToBoolean, which accepts only
                                // lowercase words or 0/1, parse it.
                                this.displayAtTop = System.Xml.XmlConvert.ToBoolean(r.Value.ToLower(System.Globalization.CultureInfo.InvariantCulture));
                            }
                            else if (filterTextColorStart)
                            {
                                // Uses the property, so the value reaches the common filter when
                                // it is live. Serialize writes this element before color, so the
                                // Color setter below already knows whether to store a font color
                                // or a fill.
                                this.FilterTextColor = System.Xml.XmlConvert.ToBoolean(r.Value.ToLower(System.Globalization.CultureInfo.InvariantCulture));
                            }
                            else if (colorStart)
                            {
                                this.Color = Serializer.DeserializeColorValue(r.Value);
                            }
                            break;
                        case System.Xml.XmlNodeType.EndElement:
                            if (displayAtTopStart && r.Name.Equals("displayAtTopOfList"))
                            {
                                displayAtTopStart = false;
                            }
                            else if (filterTextColorStart && r.Name.Equals("filterTextColor"))
                            {
                                filterTextColorStart = false;
                            }
                            else if (includeAlternateColorStart && r.Name.Equals("includeAlternateColor"))
                            {
                                includeAlternateColorStart = false;
                            }
                            else if (colorStart && r.Name.Equals("color"))
                            {
                                colorStart = false;
                            }
                            else if (colorFilterItemStart && r.Name.Equals("ColorFilterItem"))
                            {
                                colorFilterItemStart = false;
                                // Stops on the closing tag, leaving the reader there for the
                                // caller.
                                finished = true;
                            }
                            break;
                    }
                }
            }
            // When the base load fails, nothing of this element is read and false is returned.
            return baseLoadState;
        }

        /// <summary>
        /// Child order matters to Deserialize: filterTextColor comes before color, so on reload the
        /// Color setter picks font color or fill correctly.
        /// </summary>
        public override bool Serialize(System.Xml.XmlTextWriter w)
        {
            bool baseSaveState = base.Serialize(w);
            if (baseSaveState)
            {
                w.WriteStartElement("ColorFilterItem");
                w.WriteElementString("displayAtTopOfList",
                                     this.displayAtTop.ToString(System.Globalization.CultureInfo.InvariantCulture));
                w.WriteElementString("filterTextColor",
                                     this.FilterTextColor.ToString(System.Globalization.CultureInfo.InvariantCulture));
                Serializer.SerializeColor(this.Color, "color", w);
                w.WriteEndElement();
            }
            return baseSaveState;
        }

        #endregion

        /// <summary>
        /// Gets the display name.
        /// </summary>
        /// <value>The display name.</value>
        public override string DisplayName
        {
            get
            {
                return LocalizedStrings.m_ae("DisplayName.ColorFilter");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the item is placed at the beginning of the list in the drop-down.
        /// </summary>
        /// <value>
        /// <c>true</c> if placed at the beginning of the list in the drop-down; otherwise, <c>false</c>.
        /// </value>
        public override bool DisplayAtTopOfList
        {
            get
            {
                return displayAtTop;
            }
            set
            {
                displayAtTop = value;
            }
        }

        internal override GrapeCity.Spreadsheet.Filter CreateCommonFilter(SheetView sheet)
        {
            // The last argument is the by-fill flag, hence the negation: filterTextColor false
            // gives a fill-color filter.
            ColorItemFilter result = new ColorItemFilter(this, sheet, GrapeCity.Spreadsheet.Win.SCStyleExtensions.ToColorData(currentColor), !filterTextColor);
            return result;
        }

        internal override bool HasCommonData()
        {
            return true;
        }

        public override int[] Filter(int columnIndex)
        {
            // Passes -1 for row and visibleOnlyRowCount; the IIntFilter3 path then adds false for
            // sortableColumn.
            return ((IIntFilter3)this).Filter(columnIndex, -1, -1);
        }

        int[] IIntFilter3.Filter(int columnIndex, int row, int visibleOnlyRowCount)
        {
            return ((IIntFilter4)this).Filter(columnIndex, row, visibleOnlyRowCount, false);
        }

        int[] IIntFilter4.Filter(int columnIndex, int row, int visibleOnlyRowCount, bool sortableColumn)
        {
            // With no worksheet data, a SerializableColorFilterItem built from the effective text
            // flag and color, and given this item's owner sheet, does the row matching. Otherwise
            // null is returned.
            if (!HasWorksheetData)
            {
                SerializableColorFilterItem bc = new SerializableColorFilterItem(this.FilterTextColor, this.Color);
                bc.SheetView = this.OwnerSheet;

                return ((IIntFilter4)bc).Filter(columnIndex, row, visibleOnlyRowCount, sortableColumn);
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Shows the in drop down.
        /// </summary>
        /// <param name="columnIndex">Index of the column.</param>
        /// <param name="filteredInRowList">The filtered in row list.</param>
        /// <returns>Returns the result.</returns>
        public override bool ShowInDropDown(int columnIndex, int[] filteredInRowList)
        {
            // Color items are listed in the drop-down whatever rows are currently filtered in.
            return true;
        }

        public string Label
        {
            get
            {
                // Reads the local field rather than the FilterTextColor property.
                if (filterTextColor)
                {
                    return LocalizedStrings.m_ae("ColorFilter.byFontLabel");
                }
                else
                {
                    return LocalizedStrings.m_ae("ColorFilter.byCellLabel");
                }
            }
        }
        public object ObjectValue
        {
            get
            {
                // Starts from the local color; with common data it takes the pattern color when
                // the filter matches by fill, else the font color.
                System.Drawing.Color objectColor = this.currentColor;
                if (IsUseSpreadCommonData)
                {
                    ColorItemFilter backingColorFilter = CommonFilter as ColorItemFilter;
                    if (backingColorFilter.ByFillColor)
                    {
                        objectColor = GrapeCity.Spreadsheet.Win.SCStyleExtensions.ToDrawingColor(backingColorFilter.Fill.PatternColor, OwnerSheet.Worksheet.p_f);
                    }
                    else
                    {
                        objectColor = GrapeCity.Spreadsheet.Win.SCStyleExtensions.ToDrawingColor(backingColorFilter.FontColor, OwnerSheet.Worksheet.p_f);
                    }
                }

                // An empty color is reported as string.Empty instead of Color.Empty.
                if (objectColor.IsEmpty)
                {
                    return string.Empty;
                }
                else
                {
                    return objectColor;
                }
            }
            set
            {
                // Anything that is not a Color, including null or the string.Empty the getter
                // returns, clears the color to Color.Empty.
                if (value is System.Drawing.Color)
                {
                    this.Color = (System.Drawing.Color)value;
                }
                else
                {
                    this.Color = System.Drawing.Color.Empty;
                }
            }
        }
        public bool IsObjectValueEditable
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Built from the effective text flag and color; displayAtTop is not passed, so the clone
        /// has the default false.
        /// </summary>
        public object Clone()
        {
            return new ColorFilterItem(FilterTextColor, Color);
        }

        /// <summary>
        /// Whether to filter by text color.
        /// </summary>
        public bool FilterTextColor
        {
            get
            {
                // With common data the flag is the negation of ByFillColor, and writes go only to
                // the common filter, leaving the local field as it was.
                if (IsUseSpreadCommonData)
                {
                    return !(CommonFilter as ColorItemFilter).ByFillColor;
                }
                return this.filterTextColor;
            }
            set
            {
                if (IsUseSpreadCommonData)
                {
                    (CommonFilter as ColorItemFilter).ByFillColor = !value;
                }
                else
                {
                    this.filterTextColor = value;
                }
            }
        }
        /// <summary>
        /// The color to be filtered.
        /// </summary>
        public System.Drawing.Color Color
        {
            get
            {
                // With common data, returns the font color in text mode; otherwise it derives the
                // back color from the fill. OwnerSheet?. passes a null worksheet when there is no
                // owner sheet.
                if (IsUseSpreadCommonData)
                {
                    var cfi = CommonFilter as ColorItemFilter;
                    if (FilterTextColor)
                    {
                        return GrapeCity.Spreadsheet.Win.SCStyleExtensions.ToDrawingColor(cfi.FontColor, OwnerSheet?.Worksheet.p_f);
                    }
                    else
                    {
                        var fill = cfi.Fill;
                        return GrapeCity.Spreadsheet.Win.SCStyleExtensions.GetBackColorFromFill(ref fill, OwnerSheet?.Worksheet.p_f, true);
                    }
                }
                return this.currentColor;
            }
            set
            {
                if (IsUseSpreadCommonData)
                {
                    var cfi = CommonFilter as ColorItemFilter;
                    // The branch depends on FilterTextColor, so set the text flag before the
                    // color. In fill mode the whole Fill is replaced by a solid pattern that uses
                    // the color for both of its colors.
                    if (FilterTextColor)
                    {
                        cfi.FontColor = GrapeCity.Spreadsheet.Win.SCStyleExtensions.ToColorData(value);
                    }
                    else
                    {
                        var color = GrapeCity.Spreadsheet.Win.SCStyleExtensions.ToColorData(value);
                        cfi.Fill = new GrapeCity.Spreadsheet.Fill(GrapeCity.Spreadsheet.PatternType.Solid, color, color);
                    }
                }
                else
                {
                    this.currentColor = value;
                    // Keeps the ARGB and empty caches in step with the local color.
                    this.tempColor = this.currentColor.ToArgb();
                    this.isCurrentColorEmpty = this.currentColor.IsEmpty;
                }
            }
        }
        /// <summary>
        /// Reads the effective color and flag before CommonFilter is cleared, then writes them back
        /// through the properties, so they land in whichever store is live afterwards.
        /// </summary>
        internal override void OnReset()
        {
            if (IsUseSpreadCommonData)
            {
                var c = this.Color;
                var text = this.FilterTextColor;
                CommonFilter = null;
                this.Color = c;
                this.FilterTextColor = text;
            }
        }

        /// <summary>
        /// Constructor for ColorFilterItem
        /// </summary>
        /// <param name="filterTextColor">Whether to create a cell color filter item or text color filter item.</param>
        /// <param name="color">The color to show in the filter</param>
        public ColorFilterItem(bool filterTextColor, System.Drawing.Color color)
        {
            // Stored before Color is set because the Color setter reads FilterTextColor to choose
            // where the color goes.
            this.filterTextColor = filterTextColor;
            this.Color = color;
        }
        /// <summary>
        /// Leaves every default in place: fill-color mode, Color.Empty and not displayed at the
        /// top.
        /// </summary>
        internal ColorFilterItem()
        {
        }

        internal override bool IsSpecialItem()
        {
            return true;
        }
    }
}

/*
 * Provides an AutoFilter item whose condition is a DynamicFilterType, along with a display-at-top
 * flag and base and max values. Type and BaseValue read from one of two stores. When the inherited
 * IsUseSpreadCommonData is set, they go through the spreadFilter object that AttachSheetView
 * creates; otherwise they use this class's own fields. The item round-trips through .NET binary
 * serialization and through a nested DynamicFilter XML element. Filter requests pass down a chain
 * of overloads to DynamicFilterItemCore. ComputeAverage scans one column for the mean and returns
 * early unless the type is AboveAverage or BelowAverage.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.ComponentModel;
using System.Reflection;
using System.Xml;
using System.Security.Permissions;
using System.Data;
using System.Globalization;
using System.Runtime.Serialization;
using FarPoint.Win;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;
using FarPoint.CalcEngine;

namespace FarPoint.Win.Spread
{
	/// <summary>
	/// Represents an item in the AutoFilter dropdown list containing a dynamic filtering condition.
	/// </summary>
	[Serializable]
	public class DynamicFilterItem: BaseFilterItem, IFilterListItem, IFilterItem, ICloneable, IIntegerFilterB, IIntegerFilterA
	{
		#region Serialization, finalizing fields

		/// <summary>
		/// Written under DynamicFilterItem_saveVersion; the serialization constructor reads the
		/// versioned keys only when the stored number is at least 1.
		/// </summary>
		private const int _saveVersion = 1;

		private bool m_displayAtTopOfList;
		/// <summary>
		/// Neither serializer stores this, and only the parameterless constructor creates it.
		/// ComputeAverage passes it to GetCompositeInfo for each numeric cell.
		/// </summary>
		[NonSerialized]
		private StyleInfo m_dataColumnStyleInfo;
		/// <summary>
		/// The XML serializer writes and reads baseValue and maxValue, and Clone copies them. In
		/// common-data mode the BaseValue property reads the adapter's Value instead of this field.
		/// </summary>
		internal double baseValue;
		internal double maxValue;
		private DynamicFilterType m_dynamicFilterType;

        #endregion

        /// <summary>
        /// Copies only the flag and the type. The type is read through the source's Type getter, so
        /// a source in common-data mode gives the type held by its spreadsheet filter.
        /// </summary>
        internal DynamicFilterItem(DynamicFilterItem item)
        {
            this.m_displayAtTopOfList = item.DisplayAtTopOfList;
            this.m_dynamicFilterType = item.Type;
        }

		/// <summary>
		/// Restore the serialized data.
		/// </summary>
		/// <param name="info"></param>
		/// <param name="context"></param>
		protected DynamicFilterItem(SerializationInfo info, StreamingContext context)
			:base(info, context)
		{
            // Reads the versioned keys first. If a key is missing, GetInt32 or GetValue throws
            // SerializationException, and the catch tries other key sets instead.
            try
            {
                int saveVersion = info.GetInt32("DynamicFilterItem_saveVersion");

                if (saveVersion >= 1)
                {
                    m_displayAtTopOfList = info.GetBoolean("displayAtTop");
                    m_dynamicFilterType = (DynamicFilterType)info.GetValue("dynamicFilterType", typeof(DynamicFilterType));
                }
            }
            catch (SerializationException)
            {
                // The first fallback uses the short key names when the serialized object is
                // exactly this type. Otherwise it tries type-qualified names, and if those throw,
                // names qualified with the bare class name.
                if (info.ObjectType == typeof(DynamicFilterItem))
                {
                    m_displayAtTopOfList = info.GetBoolean("a");
                    m_dynamicFilterType = (DynamicFilterType)info.GetValue("f", typeof(DynamicFilterType));
                }
                else
                {
                    try
                    {
                        m_displayAtTopOfList = info.GetBoolean("FarPoint.Win.Spread.DynamicFilterItem+a");
                        m_dynamicFilterType = (DynamicFilterType)info.GetValue("FarPoint.Win.Spread.DynamicFilterItem+f", typeof(DynamicFilterType));
                    }
                    catch (SerializationException)
                    {
                        m_displayAtTopOfList = info.GetBoolean("DynamicFilterItem+a");
                        m_dynamicFilterType = (DynamicFilterType)info.GetValue("DynamicFilterItem+f", typeof(DynamicFilterType));
                    }
                }
            }
		}

        /// <summary>
		/// Saves the data.
		/// </summary>
		/// <param name="info"></param>
		/// <param name="context"></param>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// The base data goes first, matching the serialization constructor, which calls base
			// before reading its own keys.
			base.GetObjectData (info, context);
			info.AddValue("DynamicFilterItem_saveVersion", _saveVersion);
			info.AddValue("displayAtTop", m_displayAtTopOfList);
			// Uses the Type property so that in common-data mode the spreadsheet filter's type is
			// saved, not the field.
			info.AddValue("dynamicFilterType", this.Type);
		}		

		/// <summary>
		/// Determines whether equals a specified object.
		/// </summary>
		/// <param name="obj"></param>
		/// <returns></returns>
		public override bool Equals(object obj)
		{
            // Base equality is required as well as the same Type. Flag and values are not compared
            // here, but base.Equals may already cover some of them.
            if (!(obj is DynamicFilterItem) || !base.Equals(obj))
            {
                return false;
            }

            DynamicFilterItem item = (DynamicFilterItem)obj;

            return (Type == item.Type);
		}

		/// <summary>
		/// Only the base hash is used. Items that differ only in Type share a hash code, which is
		/// allowed because Equals still tells them apart.
		/// </summary>
		public override int GetHashCode()
		{
            return base.GetHashCode();
		}
        #region Deserialize/Serialize

        /// <summary>
        /// Deserializes the specified input.
        /// </summary>
        /// <param name="input">The input.</param>
        /// <returns></returns>
        public override bool Deserialize(XmlNodeReader input)
        {
            XmlNodeReader reader = input;
            bool result = base.Deserialize(reader);
            // Parsing continues only when the base part succeeded and the current element has
            // content. The loop ends at the DynamicFilter end tag, or when Read returns false at
            // the end of input.
            if (result && !reader.IsEmptyElement)
            {
                bool gotoRead = true;
                bool isDynamicFilter = false;
                bool displayAtTopOfListElement = false;
                bool baseValueElement = false;
                bool maxValueElement = false;
                bool dynamicFilterTypeElement = false;
                bool done = false;

                // Each start tag sets a flag and the matching end tag clears it. Text nodes are
                // routed by whichever flag is set, so each value lands in the field for the
                // element that encloses it.
                do
                {
                    if (gotoRead)
                    {
                        if (!reader.Read())
                        {
                            break;
                        }
                    }
                    gotoRead = true;

                    switch (reader.NodeType)
                    {
                        case XmlNodeType.Element:
                            if (reader.Name.Equals("DynamicFilter"))
                            {
                                isDynamicFilter = true;
                            }
                            else if (reader.Name.Equals("displayAtTopOfList"))
                            {
                                displayAtTopOfListElement = true;
                            }
                            else if (reader.Name.Equals("baseValue"))
                            {
                                baseValueElement = true;
                            }
                            else if (reader.Name.Equals("maxValue"))
                            {
                                maxValueElement = true;
                            }
                            else if (reader.Name.Equals("dynamicFilterType"))
                            {
                                dynamicFilterTypeElement = true;
                            }
                            break;

                        // The order of checks decides where text goes. The three named value
                        // elements come first. Any other text inside DynamicFilter falls to the
                        // last branch, which is how the dynamicFilterType element's text is parsed
                        // as the enum.
                        case XmlNodeType.Text:
                            if (displayAtTopOfListElement)
                            {
                                // Lower-casing is needed because Serialize writes bool.ToString,
                                // for example "True". XmlConvert.ToBoolean accepts only "true",
                                // "false", "1" or "0", so "True" becomes "true" before parsing.
                                this.m_displayAtTopOfList = XmlConvert.ToBoolean(reader.Value.ToLower(CultureInfo.InvariantCulture));
                            }
                            else if (baseValueElement)
                            {
                                this.baseValue = XmlConvert.ToDouble(reader.Value.ToLower(CultureInfo.InvariantCulture));
                            }
                            else if (maxValueElement)
                            {
                                this.maxValue = XmlConvert.ToDouble(reader.Value.ToLower(CultureInfo.InvariantCulture));
                            }
                            else if (isDynamicFilter)
                            {
                                this.m_dynamicFilterType = (DynamicFilterType)Serializer.DeserializeEnumValue(reader.Value, typeof(DynamicFilterType));
                            }
                            break;

                        case XmlNodeType.EndElement:
                            // Reaching the DynamicFilter end tag stops the loop. The reader is
                            // left on that end tag.
                            if (isDynamicFilter && reader.Name.Equals("DynamicFilter"))
                            {
                                done = true;
                            }
                            else if (displayAtTopOfListElement && reader.Name.Equals("displayAtTopOfList"))
                            {
                                displayAtTopOfListElement = false;
                            }
                            else if (baseValueElement && reader.Name.Equals("baseValue"))
                            {
                                baseValueElement = false;
                            }
                            else if (maxValueElement && reader.Name.Equals("maxValue"))
                            {
                                maxValueElement = false;
                            }
                            else if (dynamicFilterTypeElement && reader.Name.Equals("dynamicFilterType"))
                            {
                                dynamicFilterTypeElement = false;
                            }
                            break;
                    }
                }
                while (!done);
            }
            return result;
        }

        /// <summary>
        /// Serializes the specified writer.
        /// </summary>
        /// <param name="w">The writer.</param>
        /// <returns></returns>
        public override bool Serialize(XmlTextWriter w)
        {
            bool res = base.Serialize(w);

            if (res)
            {
                // Writes a DynamicFilter element holding displayAtTopOfList, baseValue, maxValue
                // and dynamicFilterType. Deserialize reads that same shape back.
                w.WriteStartElement("DynamicFilter");
                w.WriteElementString("displayAtTopOfList", this.m_displayAtTopOfList.ToString(CultureInfo.InvariantCulture));
                // BaseValue goes through the property, so in common-data mode the adapter's Value
                // is written. maxValue always comes from the field.
                w.WriteElementString("baseValue", this.BaseValue.ToString(CultureInfo.InvariantCulture));
                w.WriteElementString("maxValue", this.maxValue.ToString(CultureInfo.InvariantCulture));
                Serializer.SerializeEnum(this.Type, "dynamicFilterType", w);
                w.WriteEndElement();
            }
            return res;
        }
        #endregion Deserialize/Serialize

		#region BaseFilterItem member

		public override string DisplayName
		{
			get
			{
				return ResourceStrings3.GetString("DisplayName.DynamicFilter");
			}
		}

		public override bool DisplayAtTopOfList
		{
			get
			{
				return this.m_displayAtTopOfList;
			}
			set
			{
				this.m_displayAtTopOfList = value;
			}
		}
        #endregion BaseFilterItem member

        #region AutoFilterning

        internal override bool ComputeUseSpreadCommonData()
        {
            return true;
        }

        internal override GrapeCity.Spreadsheet.Filter AttachSheetView(SheetView sheetView)
        {
            // The sheetView argument is not used. The adapter is built from this item and the
            // stored field type, converted to the spreadsheet library's enum.
            return new DynamicFilterAdapter(this, FilterHelpers.ToGrapeCityDynamicFilterType(m_dynamicFilterType));
        }

        internal override void ResetItemState()
        {
            // The type is read before spreadFilter is cleared, then written back through the
            // setter. This keeps the type across the reset.
            if (IsUseSpreadCommonData)
            {
                DynamicFilterType filterType = this.Type;
                this.spreadFilter = null;
                this.Type = filterType;
            }
        }

        /// <summary>
        /// The range is clamped only to decide whether to go on. For example, with Row2 = -1 and
        /// RowCount = 10, end becomes 9. If RowCount is 0, end stays -1 and nothing happens.
        /// Processing is marked done only when the row filter is a DefaultRowFilter.
        /// </summary>
        internal override void EvaluateRow(int columnIndex, GrapeCity.Spreadsheet.IndexBitmap freeRange, GrapeCity.Spreadsheet.AutoFilter autoFilter, out bool processed)
        {
            processed = false;

            if (sheetView == null)
            {
                return;
            }

            int start = autoFilter.Range.Row;
            int end = autoFilter.Range.Row2;

            if (start < 0)
            {
                start = 0;
            }
            if (end < 0)
            {
                end = sheetView.RowCount - 1;
            }

            if (end < 0 || end < start)
            {
                return;
            }

            if (sheetView.RowFilter != null)
            {
                DefaultRowFilter f = sheetView.RowFilter as DefaultRowFilter;
                if (f != null)
                {
                    processed = true;
                    f.ClearUnfilteredRowBits(freeRange);
                }
            }
        }

        #region Average
        /// <summary>
        /// Averages the numeric values in one model column over modelRowStart..modelRowEnd,
        /// skipping the rows listed in the sheet's row filter. Returns false when there is no
        /// sheet, the type is not average-based, or the range is empty. Returns true with avgValue
        /// 0 when no numeric cell is found.
        /// </summary>
        internal bool ComputeAverage(int columnModelIndex, int modelRowStart, int modelRowEnd, out double avgValue)
        {
            avgValue = 0d;

            if (sheetView == null ||
                (m_dynamicFilterType != DynamicFilterType.AboveAverage && m_dynamicFilterType != DynamicFilterType.BelowAverage))
            {
                return false;
            }

            List<int> list = new List<int>();
            bool needToUseModel = false;
            object val = null;

            // With a data source bound, the optimized enumeration interfaces are bypassed and
            // every row is visited. Otherwise the NextNonEmptyRow path is preferred over the
            // IsRowUsed path.
            needToUseModel = (sheetView.DataSource != null);

            ISheetDataModel dataModel = sheetView.DataModel;
            IOptimizedEnumerationSupport2 support2 = null;
            IOptimizedEnumerationSupport support = null;
            bool useSupport2 = !needToUseModel && dataModel is IOptimizedEnumerationSupport2;
            bool useSupport = !needToUseModel && dataModel is IOptimizedEnumerationSupport;

            if (useSupport2)
            {
                support2 = (IOptimizedEnumerationSupport2)dataModel;
            }
            else if (useSupport)
            {
                support = (IOptimizedEnumerationSupport)dataModel;
            }

            ISheetStyleModel styleModel = sheetView.StyleModel;
            IOptimizedFilterStyleModel optimizedModel = styleModel as IOptimizedFilterStyleModel;
            bool useOptimized = (optimizedModel != null);
            IConditionalFormattingModel conditionalFormatting = (sheetView.DataModel is IGroupSupport) ? null : sheetView.ConditionalFormatting;
            int row;

            IRowFilter filter = sheetView.RowFilter;
            // The frozen-row branch applies only when the filter supports frozen rows, does not
            // filter them, and the sheet has leading or trailing frozen rows.
            bool fromFrozenRows = ((filter != null) && (filter is IRowFilterFrozenSupport) &&
                (!((IRowFilterFrozenSupport)filter).FilterFrozenRows) &&
                ((sheetView.FrozenRowCount > 0) || (sheetView.FrozenTrailingRowCount > 0)));
            int[] originalRows = (filter != null) ? filter.UnfilteredRows : null;

            if (modelRowStart < 0)
            {
                modelRowStart = 0;
            }
            if (modelRowEnd < 0)
            {
                modelRowEnd = (sheetView.RowCount - 1);
            }
            if (modelRowEnd < 0 || modelRowEnd < modelRowStart)
            {
                return false;
            }

            bool hasBaseList = (fromFrozenRows || ((filter != null) && (originalRows != null) && (originalRows.Length > 0)));

            int[] filterRows = null;
            if (hasBaseList)
            {
                if (fromFrozenRows)
                {
                    // Leading frozen rows, from modelRowStart up to FrozenRowCount, and trailing
                    // frozen rows, from RowCount minus FrozenTrailingRowCount through modelRowEnd,
                    // are merged into the skip list. This keeps them out of the average.
                    if (originalRows == null) originalRows = new int[0];
                    Array.Sort<int>(originalRows);
                    List<int> extras = new List<int>();
                    for (int i = modelRowStart, c = sheetView.FrozenRowCount; i < c; i++)
                    {
                        extras.Add(i);
                    }
                    int trailingStart = (sheetView.RowCount - sheetView.FrozenTrailingRowCount);
                    for (int i = trailingStart, c = modelRowEnd + 1; i < c; i++)
                    {
                        extras.Add(i);
                    }
                    originalRows = ArrayHelper2.Union(originalRows, extras.ToArray());
                }

                filterRows = new int[originalRows.Length];

                // With horizontal grid lines, each listed row is mapped from view to model.
                // Otherwise the ints are copied as-is, and the byte count is Length << 2 because
                // each int is 4 bytes.
                if (sheetView.HasHorizontalGridLines)
                {
                    for (int i = 0; i < filterRows.Length; i++)
                    {
                        filterRows[i] = sheetView.GetModelRowFromViewRow(originalRows[i]);
                    }
                }
                else
                {
                    System.Buffer.BlockCopy(originalRows, 0, filterRows, 0, filterRows.Length << 2);
                }

                // Sorting is required because the loop below uses Array.BinarySearch on this list.
                Array.Sort<int>(filterRows);
            }

            int filterRowStart = 0;

            int filterRowsCount = (filterRows != null) ? filterRows.Length : 0;

            // Every path advances the row before checking it, so each starts one row before
            // modelRowStart.
            row = modelRowStart - 1;
            // modelStart is one past the last row and acts as the exclusive end. Each path sets
            // row to it or beyond to stop the loop.
            int modelStart = modelRowEnd + 1;

            int rowAlt = styleModel.AltRowCount;

            double sumInt = 0d;
            double sumOther = 0d;

            while (true)
            {
                if (useSupport2)
                {
                    // NextNonEmptyRow returns -1 when no more rows remain. Setting the row to the
                    // end sentinel breaks the loop.
                    row = support2.NextNonEmptyRow(row);
                    if (row == -1)
                    {
                        row = modelStart;
                    }
                }
                else if (useSupport)
                {
                    // The row is advanced first and unused rows are skipped.
                    row++;
                    if (row < modelStart && !support.IsRowUsed(row))
                    {
                        continue;
                    }
                }
                else
                {
                    row++;
                }

                if (row >= modelStart)
                {
                    break;
                }

                if (hasBaseList)
                {
                    // The search covers only the window starting at filterRowStart. Each match
                    // shrinks it by one from the front, and once it is empty the check is skipped
                    // for the remaining rows.
                    int pos = (Array.BinarySearch<int>(filterRows, filterRowStart, filterRowsCount, row));
                    if (pos >= 0)
                    {
                        filterRowStart++;
                        filterRowsCount--;
                        if (filterRowsCount == 0)
                        {
                            hasBaseList = false;
                        }
                        continue;
                    }
                }

                val = dataModel.GetValue(row, columnModelIndex);
                if (val == null)
                {
                    continue;
                }

                // Only numeric values count. Null and non-numeric cells add nothing to either the
                // sum or the count.
                if (CalcConvert.IsNumber(val))
                {
                    IRenderer renderer;
                    if (useOptimized)
                    {
                        // row % rowAlt chooses the alternating-row style that is passed with the
                        // column style info to find the cell's renderer.
                        renderer = optimizedModel.GetCompositeInfo(row, columnModelIndex, row % rowAlt, m_dataColumnStyleInfo).Renderer;
                    }
                    else
                    {
                        renderer = styleModel.GetCompositeInfo(row, columnModelIndex, row % rowAlt, m_dataColumnStyleInfo).Renderer;
                    }
                    // When the masking call returns false and val is no longer numeric, the row is
                    // left out.
                    if (!ConditionalFormattingUtils.TryMaskPasswordValue(ref val, renderer))
                    {
                        if (!CalcConvert.IsNumber(val))
                        {
                            continue;
                        }
                    }
                    double value = CalcConvert.ToDouble(val);
                    // Whole values and fractional values are summed apart and combined after the
                    // loop.
                    if (Math.Floor(value) == value)
                    {
                        sumInt += value;
                    }
                    else
                    {
                        sumOther += value;
                    }
                    list.Add(row);
                }
            }

            // Example: values 2, 3.5 and 4 give sumInt = 6 and sumOther = 3.5, so the total is 9.5
            // and count is 3. That makes avgValue about 3.1667.
            sumInt += sumOther;
            int count = list.Count;
            if (count > 0)
            {
                avgValue = (sumInt / count);
            }
            return true;
        }
        #endregion Average

        #region IIntegerFilterB member
        /// <summary>
        /// Perform the selecting using this filter.
        /// </summary>
        /// <param name="columnIndex">The index of the column.</param>
        /// <returns></returns>
        public override int[] Filter(int columnIndex)
        {
            // -1 for both start and end lets the callee choose the full range. The chain then adds
            // isFiltered = false.
            return ((IIntegerFilterB)this).Filter(columnIndex, -1, -1);
        }

        int[] IIntegerFilterB.Filter(int columnIndex, int start, int end)
        {
            return ((IIntegerFilterA)this).Filter(columnIndex, start, end, false);
        }

        int[] IIntegerFilterA.Filter(int columnIndex, int start, int end, bool isFiltered)
        {
            // When custom-item common logic is off, a DynamicFilterItemCore with the current type
            // and sheet does the work. Otherwise null is returned and the spreadsheet library
            // handles filtering.
            if (IsCustomizeItemUseSpreadCommonLogic == false)
            {
                DynamicFilterItemCore filter = new DynamicFilterItemCore(Type);
                filter.SheetView = sheetView;
                return ((IIntegerFilterA)filter).Filter(columnIndex, start, end, isFiltered);
            }
            else
            {
                // Use the logic to handled by GrapeCity.Spreadsheet.
                return null; 
            }
        }
        #endregion IIntegerFilterB member

        public override bool ShowInDropDown(int columnIndex, int[] filteredInRowList)
        {
            // Returns true for any column and row list.
            return true;
        }

        #endregion AutoFilterning

        #region IFilterItem member
        /// <summary>
        /// Returns the display label for this filter item.
        /// </summary>
        public string Label
        {
            get
            {
                // The resource key is "DynamicFilter." followed by the enum member name of the
                // field. This means the label follows the field even in common-data mode.
                return ResourceStrings3.GetString("DynamicFilter." + this.m_dynamicFilterType.ToString());
            }
        }

        /// <summary>
        /// Sets the dynamic filter type from an object value.
        /// </summary>
        public object ObjectValue
        {
            get
            {
                // The getter always returns null, and IsObjectValueEditable is false.
                return null;
            }
            set
            {
                // Starts from the current type, so a value that matches neither check leaves it
                // unchanged. Enum.IsDefined matches a string by member name and an integer of the
                // underlying type by value. It throws for null or for other value types.
                DynamicFilterType filterType = this.Type;
                if (value is DynamicFilterType)
                {
                    filterType = (DynamicFilterType)value;
                }
                else if (Enum.IsDefined(typeof(DynamicFilterType), value))
                {
                    filterType = (DynamicFilterType)Enum.Parse(typeof(DynamicFilterType), value.ToString());
                }
                this.Type = filterType;
            }
        }

        /// <summary>
        /// Returns whether the object value can be edited.
        /// </summary>
        public bool IsObjectValueEditable
        {
            get
            {
                return false;
            }
        }
        #endregion IFilterItem member

        #region ICloneable Members
        /// <summary>
        /// Returns a copy of this filter item.
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            // The clone is built through the public constructor, so it gets its own style info. It
            // copies type, maxValue and baseValue but not the display-at-top flag.
            DynamicFilterItem item = new DynamicFilterItem(this.Type);
            item.maxValue = maxValue;
            item.baseValue = baseValue;
            return item;
        }
        #endregion

        #region Public, internal properties

        internal double BaseValue
        {
            get
            {
                // In common-data mode spreadFilter is expected to be a DynamicFilterAdapter. The
                // as-cast gives null for any other type, and reading Value then throws.
                if (IsUseSpreadCommonData)
                {
                    return (spreadFilter as DynamicFilterAdapter).Value;
                }
                return baseValue;
            }
        }

        /// <summary>
        /// Gets or sets the data type for comparison used in AutoFiltering a column.
        /// </summary>
        public DynamicFilterType Type
        {
            get
            {
                // In common-data mode the type lives on the spreadsheet DynamicFilter, converted
                // between the two enums in both directions. The field is neither read nor updated
                // on this path.
                if (IsUseSpreadCommonData)
                {
                    GrapeCity.Spreadsheet.DynamicFilter filter = (GrapeCity.Spreadsheet.DynamicFilter)spreadFilter;
                    return FilterHelpers.ToFarPointDynamicFilterType(filter.Type);
                }
                return m_dynamicFilterType;
            }
            set
            {
                if (IsUseSpreadCommonData)
                {
                    GrapeCity.Spreadsheet.DynamicFilter filter = (GrapeCity.Spreadsheet.DynamicFilter)spreadFilter;
                    filter.Type = FilterHelpers.ToGrapeCityDynamicFilterType(value);
                }
                else
                {
                    m_dynamicFilterType = value;
                }
            }
        }
        #endregion Public, internal properties

        #region Construction

        internal DynamicFilterItem()
        {
            // Only constructors chained to this one create the style info. The copy and
            // serialization constructors leave it null.
            m_dataColumnStyleInfo = new StyleInfo();
        }

        /// <summary>
        /// Constructs a FilterItem for dynamic filtering.
        /// </summary>
        /// <param name="dynamicFilterType"></param>
        public DynamicFilterItem(DynamicFilterType dynamicFilterType)
            : this()
        {
            // Chains to this() so the style info exists before the type is set through the
            // property.
            this.Type = dynamicFilterType;
        }
        #endregion Construction

        internal override bool IsCustomFilter()
        {
            return true;
        }
    }
}

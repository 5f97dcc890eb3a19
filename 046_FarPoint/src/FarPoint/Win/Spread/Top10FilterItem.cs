/*
 * Works out the boundary value for a top or bottom N (or N percent) filter on a sheet column, and
 * stores and persists the filter's settings. Direction, rank and percent mode live in local
 * fields, or in the shared Top10Filter object held in spreadFilter while IsUseSpreadCommonData
 * holds. AttachSheetView builds a SheetTop10Filter from the current settings, and ResetItemState
 * drops it while keeping the values. Filtering rows is delegated to Top10FilterRule. FilterRows
 * scans numeric cells, skips rows listed by the sheet's row filter, and gets the boundary from one
 * of three places: the first GetAllRows overload when every row qualifies, in-place selection in
 * the second overload, or a bounded sorted list kept by InsertSorted. Binary and XML serialization
 * save the same five settings under matching names.
 */
using System;
using System.Collections;
using System.Globalization;
using FarPoint.CalcEngine;
using System.ComponentModel;
using FarPoint.Win;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;

namespace FarPoint.Win.Spread
{
    /// <summary>
    /// Specifies that the list must display a certain number (or percentage) of items, beginning with the top or bottom of the list according to value in ascending or descending order.
    /// </summary>
    [Serializable]
    public class Top10FilterItem : BaseFilterItem, IFilterListItem, IFilterItem, ICloneable, IIntegerFilterB, IIntegerFilterA
    {
        /// <summary>
        /// Boundary value used when no shared filter is attached. Top10BaseValue returns it only in
        /// that case, and every persistence path reads and writes it through Top10BaseValue.
        /// </summary>
        internal double baseValue = 0;
        /// <summary>
        /// Always kept locally, never in the shared filter. It is exposed through
        /// DisplayAtTopOfList and written by both serializers.
        /// </summary>
        private bool displayAtTop = false;
        [NonSerialized()]
        private DescendingComparer comparer;
        /// <summary>
        /// These local defaults give a descending, count-based filter of 10 items. The fields are
        /// read only when IsUseSpreadCommonData is false.
        /// </summary>
        private bool isPercent = false;
        private bool isDescending = true;
        /// <summary>
        /// The Rank setter rejects values of 0 or less, but binary deserialization writes this
        /// field directly without that check.
        /// </summary>
        private int number = 10;
        /// <summary>
        /// Saved as Top10FilterItem_saveVersion. The deserialization constructor reads the
        /// descriptive keys only when the stored version is at least 1.
        /// </summary>
        private const int CURRENT_VERSION = 1;

        /// <summary>
        /// Copies all five settings through the source item's properties, so an attached source
        /// supplies its shared filter's values. The writes go through this item's setters, so a
        /// source rank that is not positive throws from the Rank setter.
        /// </summary>
        internal Top10FilterItem(Top10FilterItem item):this()
        {
            this.displayAtTop = item.displayAtTop;
            this.isDescending = item.IsDescending;
            this.number = item.Rank;
            this.isPercent = item.IsPercent;
            this.Top10BaseValue = item.Top10BaseValue;
        }

        /// <summary>
        /// Initializes a new instance of the Top10FilterItem class from serialization data.
        /// </summary>
        protected Top10FilterItem(SerializationInfo info, StreamingContext context)
        {
            // Tries the current key layout first. If Top10FilterItem_saveVersion is missing,
            // GetInt32 throws SerializationException, and the catch block falls back to the older
            // key layouts.
            try
            {
                int saveVersion = info.GetInt32("Top10FilterItem_saveVersion");
                // With a stored version of 0 or below nothing is read, and the field defaults
                // stay: descending, rank 10, count mode.
                if (saveVersion >= 1)
                {
                    displayAtTop = info.GetBoolean("displayAtTop");
                    isDescending = info.GetBoolean("isDescending");
                    number = info.GetInt32("rank");
                    isPercent = info.GetBoolean("isPercent");
                    // The Top10BaseValue setter stores into baseValue only.
                    Top10BaseValue = info.GetDouble("baseValue");
                }
            }
            catch (SerializationException)
            {
                // Older data uses short keys: c for displayAtTop, e for isDescending, g for
                // number, f for isPercent and a for Top10BaseValue. When the stored type is
                // exactly this class the keys are bare. For a derived type they carry this class's
                // name and a plus sign as a prefix.
                Type itemType = info.ObjectType;
                if (itemType == typeof(Top10FilterItem))
                {
                    displayAtTop = info.GetBoolean("c");
                    isDescending = info.GetBoolean("e");
                    number = info.GetInt32("g");
                    isPercent = info.GetBoolean("f");
                    Top10BaseValue = info.GetDouble("a");
                }
                else
                {
                    // The prefix is first the namespace-qualified type name. If any of those keys
                    // is missing, every key is read again with the simple type name, and the retry
                    // overwrites whatever the first attempt had assigned.
                    try
                    {
                        displayAtTop = info.GetBoolean(typeof(Top10FilterItem).FullName + "+c");
                        isDescending = info.GetBoolean(typeof(Top10FilterItem).FullName + "+e");
                        number = info.GetInt32(typeof(Top10FilterItem).FullName + "+g");
                        isPercent = info.GetBoolean(typeof(Top10FilterItem).FullName + "+f");
                        Top10BaseValue = info.GetDouble(typeof(Top10FilterItem).FullName + "+a");
                    }
                    catch (SerializationException)
                    {//B481303 handle .net3.5 serialization issue
                        displayAtTop = info.GetBoolean(typeof(Top10FilterItem).Name + "+c");
                        isDescending = info.GetBoolean(typeof(Top10FilterItem).Name + "+e");
                        number = info.GetInt32(typeof(Top10FilterItem).Name + "+g");
                        isPercent = info.GetBoolean(typeof(Top10FilterItem).Name + "+f");
                        Top10BaseValue = info.GetDouble(typeof(Top10FilterItem).Name + "+a");
                    }
                }
            }
        }

        /// <summary>
        /// Populates a SerializationInfo with the data needed to serialize the object.
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
            // Base data is written first, then the version marker and the five settings under the
            // keys the deserialization constructor reads on its first path. Values come through
            // the properties, so an attached item saves its shared filter's settings.
            base.GetObjectData(info, context);
			//B241081 serialize these class members using SerializationInfo
            info.AddValue("Top10FilterItem_saveVersion", CURRENT_VERSION);
            info.AddValue("displayAtTop", displayAtTop);
            info.AddValue("isDescending", IsDescending);
            info.AddValue("rank", Rank);
            info.AddValue("isPercent", IsPercent);
            info.AddValue("baseValue", Top10BaseValue);
        }

        /// <summary>
        /// Determines whether the specified object instance is considered equal to another object.
        /// </summary>
        /// <param name="obj">Another object to compare to.</param>
        public override bool Equals(object obj)
        {
            // Both the type check and the base comparison must pass before direction, percent mode
            // and rank are compared. displayAtTop and Top10BaseValue do not take part.
            if (!(obj is Top10FilterItem) || !base.Equals(obj))
                return false;
            Top10FilterItem item = (Top10FilterItem)obj;
            return IsDescending == item.IsDescending
				&& IsPercent == item.IsPercent
                && Rank == item.Rank
                ;
        }

        /// <summary>
        /// Serves as a hash function for a particular type.
        /// </summary>
        public override int GetHashCode()
        {
            // Uses only the base hash, so items that differ only in the settings compared by
            // Equals can share a hash code.
            return base.GetHashCode();
        }

        /// <summary>
        /// While IsUseSpreadCommonData holds, the getter reads FilterValue from spreadFilter as a
        /// SheetTop10Filter; otherwise it reads baseValue. The setter always writes baseValue, so a
        /// value set while attached is not what the getter reports.
        /// </summary>
        internal double Top10BaseValue
        {
            get
            {
                if (IsUseSpreadCommonData)
                {
                    GrapeCity.Spreadsheet.Top10Filter filter = (SheetTop10Filter)(object)spreadFilter;
                    return filter.FilterValue;
                }
                else
                {
                    return baseValue;
                }
            }
            set
            {
                baseValue = value;
            }
        }

        /// <summary>
        /// Reads the data from a stream until the end of the stream is reached.
        /// </summary>
        /// <param name="r"></param>
        public override bool Deserialize(XmlNodeReader r)
        {
            // The base reader runs first. This item's elements are read only when the base read
            // succeeded and the reader is not on an empty element.
            bool valueRead = base.Deserialize(r);
            if (valueRead && r.IsEmptyElement == false)
            {
                bool readNext = true;
                bool foundTop10Filter = false;
                bool foundDisplayAtTop = false;
                bool foundIsDescending = false;
                bool foundIsPercent = false;
                bool foundRank = false;
                bool foundBaseValue = false;
                bool done = false;

                // One flag per child element records which element is open, so the next Text node
                // goes to the matching setting. Each EndElement clears its flag, and the closing
                // Top10Filter tag ends the loop. If the reader runs out of nodes first, the loop
                // stops with whatever has been read.
                do
                {
                    if (readNext)
                    {
                        if (!r.Read())
                            break;
                    }
                    else readNext = true;

                    switch (r.NodeType)
                    {
                        case XmlNodeType.Element:
                            // The element names match those written by Serialize. Unknown element
                            // names set no flag and are ignored.
                            if (r.Name.Equals("Top10Filter"))
                            {
                                foundTop10Filter = true;
                            }
                            else if (r.Name.Equals("displayAtTopOfList"))
                            {
                                foundDisplayAtTop = true;
                            }
                            else if (r.Name.Equals("isDescending"))
                            {
                                foundIsDescending = true;
                            }
                            else if (r.Name.Equals("isPercent"))
                            {
                                foundIsPercent = true;
                            }
                            else if (r.Name.Equals("rank"))
                            {
                                foundRank = true;
                            }
                            else if (r.Name.Equals("baseValue"))
                            {
                                foundBaseValue = true;
                            }
                            break;
                        case XmlNodeType.Text:
                            // Text is lowercased because Serialize writes booleans as True or
                            // False, while XmlConvert.ToBoolean accepts only lowercase true or
                            // false, or 1 or 0. Lowercasing leaves the integer and double texts
                            // unchanged in meaning.
                            if (foundDisplayAtTop)
                            {
                                displayAtTop = XmlConvert.ToBoolean(r.Value.ToLower(System.Globalization.CultureInfo.InvariantCulture));
                            }
                            else if (foundIsDescending)
                            {
                                // IsDescending, IsPercent and Rank are set through their
                                // properties, so on an attached item the shared filter is updated
                                // instead of the local fields.
                                IsDescending = XmlConvert.ToBoolean(r.Value.ToLower(System.Globalization.CultureInfo.InvariantCulture));
                            }
                            else if (foundIsPercent)
                            {
                                IsPercent = XmlConvert.ToBoolean(r.Value.ToLower(System.Globalization.CultureInfo.InvariantCulture));
                            }
                            else if (foundRank)
                            {
                                // A rank text of 0 or less makes the Rank setter throw
                                // ArgumentOutOfRangeException, which ends the read.
                                Rank = XmlConvert.ToInt32(r.Value.ToLower(System.Globalization.CultureInfo.InvariantCulture));
                            }
                            else if (foundBaseValue)
                            {
                                // Goes to the local baseValue even when a shared filter is
                                // attached.
                                Top10BaseValue = XmlConvert.ToDouble(r.Value.ToLower(System.Globalization.CultureInfo.InvariantCulture));
                            }
                            break;
                        case XmlNodeType.EndElement:
                            // Only the outer closing tag sets done. Closing tags of unrecognised
                            // elements change no flag.
                            if (foundTop10Filter && r.Name.Equals("Top10Filter"))
                            {
                                done = true;
                            }
                            else if (foundDisplayAtTop && r.Name.Equals("displayAtTopOfList"))
                            {
                                foundDisplayAtTop = false;
                            }
                            else if (foundIsDescending && r.Name.Equals("isDescending"))
                            {
                                foundIsDescending = false;
                            }
                            else if (foundIsPercent && r.Name.Equals("isPercent"))
                            {
                                foundIsPercent = false;
                            }
                            else if (foundRank && r.Name.Equals("rank"))
                            {
                                foundRank = false;
                            }
                            else if (foundBaseValue && r.Name.Equals("baseValue"))
                            {
                                foundBaseValue = false;
                            }
                            break;
                        default:
                            break;
                    }
                } while (!done);
            }

            return valueRead;
        }

        /// <summary>
        /// Writes the value to a stream.
        /// </summary>
        /// <param name="w"></param>
        public override bool Serialize(XmlTextWriter w)
        {
            // Writes nothing of its own when the base serializer returns false. All values use
            // invariant culture, so the decimal separator does not depend on the locale, and
            // Deserialize lowercases the boolean text before parsing it.
            bool valueWritten = base.Serialize(w);
            if (valueWritten)
            {
                w.WriteStartElement("Top10Filter");
                w.WriteElementString("displayAtTopOfList", displayAtTop.ToString(CultureInfo.InvariantCulture));
                w.WriteElementString("isDescending", IsDescending.ToString(CultureInfo.InvariantCulture));
                w.WriteElementString("isPercent", IsPercent.ToString(CultureInfo.InvariantCulture));
                int rank = Rank;
                w.WriteElementString("rank", Rank.ToString(CultureInfo.InvariantCulture));
                w.WriteElementString("baseValue", Top10BaseValue.ToString(CultureInfo.InvariantCulture));
                w.WriteEndElement();
            }

            return valueWritten;
        }

        /// <summary>
        /// Gets or sets the name to display in the user interface.
        /// </summary>
        public override string DisplayName
        {
            get
            {
                // Returns the same resource text whatever the direction or rank. Label gives the
                // direction-specific text.
                return ResourceStrings3.GetString("DisplayName.Top10Filter");
            }
        }

        /// <summary>
        /// Determines whether or not to display the filter items at the top of the list.
        /// </summary>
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

        /// <summary>
        /// Gets a filtered list for the specified column.
        /// </summary>
        /// <param name="columnIndex">The index of the column to filter.</param>
        public override int[] Filter(int columnIndex)
        {
            // Passes -1 for both bounds through IIntegerFilterB, which adds false for the
            // other-column flag. The -1 values reach Top10FilterRule unchanged.
            return ((IIntegerFilterB)this).Filter(columnIndex, -1, -1);
        }

        int[] IIntegerFilterA.Filter(int columnIndex, int startIndex, int endIndex, bool filteredInListForAnotherColumn)
        {
            // Row selection is handed to a new Top10FilterRule built from the current direction,
            // rank and percent mode and bound to this item's sheetView. The base value and
            // displayAtTop are not passed on. When IsCustomizeItemUseSpreadCommonLogic is true,
            // the method returns null.
            if (IsCustomizeItemUseSpreadCommonLogic == false)
            {
                var filter = new Top10FilterRule(IsDescending, Rank, IsPercent);
                filter.SheetView = this.sheetView;
                return ((IIntegerFilterA)filter).Filter(columnIndex, startIndex, endIndex, filteredInListForAnotherColumn);
            }

            return null;
        }


        internal override GrapeCity.Spreadsheet.Filter AttachSheetView(SheetView sheetView)
        {
            // The shared-filter counterpart gets this item and its current settings, including
            // Top10BaseValue.
            return new SheetTop10Filter(this, IsDescending, Rank, IsPercent, Top10BaseValue);
        }

        internal override bool ComputeUseSpreadCommonData()
        {
            // Returns true for every instance, regardless of settings or sheet.
            return true;
        }

        internal override void ResetItemState()
        {
            // The three settings are read before spreadFilter is cleared, because while
            // IsUseSpreadCommonData holds the properties read them from spreadFilter. They are
            // then written back through the same setters.
            if (IsUseSpreadCommonData)
            {
                bool value = IsDescending;
                int num = Rank;
                bool isp = IsPercent;
                this.spreadFilter = null;
                IsDescending = value;
                Rank = num;
                IsPercent = isp;
            }
        }

        /// <summary>
        /// Computes the boundary value of the filter for the specified column. (internal)
        /// </summary>
        /// <param name="columnIndex">The index of the column to check.</param>
        /// <param name="startIndex">The starting index of rows to search.</param>
        /// <param name="endIndex">The ending index of rows to search.</param>
        /// <param name="value">The boundary value of the filter.</param>
        /// <param name="isAllRows">Set to true when the filter covers all rows.</param>
        /// <param name="getFilteredInRows"></param>
        /// <param name="getFormattedCellValues"></param>
        /// <returns>false when there is no sheet or no rows to search; otherwise true.</returns>
        internal bool FilterRows(int columnIndex, int startIndex, int endIndex, out double value, out bool isAllRows, bool getFilteredInRows, bool getFormattedCellValues)
        {
            // Only the boundary value is produced, not a row list. It starts at double.MaxValue
            // for descending and double.MinValue for ascending. It keeps that start when there is
            // no sheet, the range is empty, or the plain scan finds no numeric cell.
            value = IsDescending ? double.MaxValue : double.MinValue;
            isAllRows = false;
            
            if (sheetView == null)
            {
                return false;
            }

            IRowFilter filter = sheetView.RowFilter;

            // Frozen rows are excluded from ranking when three things hold: the row filter
            // supports frozen rows, it is set not to filter them, and the sheet has leading or
            // trailing frozen rows. Those rows are then merged into the skip list below.
            bool hasUnfilteredRowsInFrozenRegion =
                filter != null && filter is IRowFilterFrozenSupport && ((IRowFilterFrozenSupport)filter).FilterFrozenRows == false
                && (sheetView.FrozenRowCount > 0 || sheetView.FrozenTrailingRowCount > 0);

            // The scans below skip any row found in this list by binary search, so listed rows
            // never enter the ranking.
            int[] uRows = filter != null ? filter.UnfilteredRows : null;
            int rowCount;
            // Negative bounds mean the whole sheet: startIndex becomes 0 and endIndex the last
            // row. With RowCount 0, endIndex becomes -1 and the method returns false.
            if (startIndex < 0)
            {
                startIndex = 0;
            }

            if (endIndex < 0)
            {
                endIndex = sheetView.RowCount - 1;
            }

            if (endIndex < 0 || endIndex < startIndex)
            {
                return false;
            }

            // rowCount is the width of the requested range, e.g. rows 5 to 14 give 10. Skipped or
            // empty rows do not reduce it.
            rowCount = endIndex - startIndex + 1;

            // The skip test is switched on whenever frozen rows must be left out, even if the row
            // filter lists no rows.
            bool unfilteredRowsExist = hasUnfilteredRowsInFrozenRegion || (uRows != null && uRows.Length > 0);
            int[] unfilteredRows2 = null;

            if (unfilteredRowsExist)
            {
                if (hasUnfilteredRowsInFrozenRegion)
                {
                    // A missing list becomes empty, and it is sorted before ArrayHelper2.Union
                    // merges in the frozen rows.
                    uRows = uRows ?? new int[0];
                    Array.Sort(uRows);

                    List<int> array = new List<int>();

                    //visual rows in frozen region
                    int end = sheetView.FrozenRowCount;
                    // Leading frozen rows run from startIndex up to FrozenRowCount - 1. When
                    // startIndex lies past the frozen region, no rows are added.
                    for (int r = startIndex; r < end; r++)
                    {
                        array.Add(r);
                    }
                    //visual rows in trailing region
                    int start = sheetView.RowCount - sheetView.FrozenTrailingRowCount;
                    // Trailing frozen rows run from RowCount - FrozenTrailingRowCount to endIndex,
                    // e.g. 100 rows with 2 trailing frozen rows and endIndex 99 add rows 98 and
                    // 99.
                    for (int r = start; r < endIndex + 1; r++)
                    {
                        array.Add(r);
                    }

                    uRows = ArrayHelper2.Union(uRows, array.ToArray());
                }

                unfilteredRows2 = new int[uRows.Length];

                // When HasHorizontalGridLines is true, each listed view row is mapped to its model
                // row, because the scans walk data-model rows. Otherwise the numbers are copied
                // unchanged.
                if (sheetView.HasHorizontalGridLines)
                {
                    //converted the unfilteredRows into model index to find the item from the model
                    for (int i = 0; i < unfilteredRows2.Length; i++)
                    {
                        unfilteredRows2[i] = sheetView.GetModelRowFromViewRow(uRows[i]);
                    }
                }
                else
                {
                    // BlockCopy counts bytes, so the int count is shifted left by 2 for four bytes
                    // each.
                    Buffer.BlockCopy(uRows, 0, unfilteredRows2, 0, unfilteredRows2.Length << 2);
                }
                // The binary searches below need ascending order, which the mapping to model rows
                // may not keep.
                Array.Sort(unfilteredRows2);
            }
            // useSpreadTop10 is the percent-mode flag and r2 the rank, both read once here.
            bool useSpreadTop10 = IsPercent;
            int r2 = Rank;
            // The whole range qualifies when a count rank reaches the range width (e.g. rank 10
            // over 8 rows) or a percentage is 100 or more. isAllRows is then set and only the
            // extreme value is needed.
            if (!useSpreadTop10 && r2 >= rowCount || useSpreadTop10 && r2 >= 100)
            {
                isAllRows = true;
                // The first GetAllRows overload gives the lowest numeric value for descending
                // order and the highest for ascending.
                GetAllRows(columnIndex, unfilteredRows2, startIndex, endIndex, getFormattedCellValues, getFilteredInRows, out value);
                return true;
            }
            ISheetStyleModel styleModel = sheetView.StyleModel;
            IOptimizedFilterStyleModel osm = styleModel as IOptimizedFilterStyleModel;
            bool isOSM = osm != null;
            // rk is used as r % rk, the alternating-row index passed to the style lookups.
            int rk = styleModel.AltRowCount;
            StyleInfo currentStyle = new StyleInfo();
            ISheetDataModel dataModel = sheetView.DataModel;
            IOptimizedEnumerationSupport2 dm = dataModel as IOptimizedEnumerationSupport2;
            IOptimizedEnumerationSupport7 om = dataModel as IOptimizedEnumerationSupport7;
            bool isopi7 = om != null;
            ExcludeContents oldExclude;
            // When the data model implements IOptimizedEnumerationSupport7, its ExcludeContents is
            // set to Formula, Tag and Note for the scan. The earlier setting is restored before
            // each return from here on.
            if (isopi7)
            {
                oldExclude = om.ExcludeContents;
                om.ExcludeContents = ExcludeContents.Formula | ExcludeContents.Tag | ExcludeContents.Note;
            }
            else
            {
                oldExclude = ExcludeContents.None;
            }
            INonEmptyCells nec = dataModel as INonEmptyCells;
            bool canUseNonEmptyCells = nec != null;
            int nonEmptyRowCount = 0;
            // The selection path is used only when the model reports fewer than 1,048,576
            // non-empty rows. If the raw count is too high, the first non-empty row index is
            // subtracted and the test repeated. E.g. a count of 1,100,000 with the first non-empty
            // row at 100,000 gives 1,000,000, which passes.
            if (canUseNonEmptyCells)
            {
                nonEmptyRowCount = nec.NonEmptyRowCount;
                canUseNonEmptyCells = nonEmptyRowCount < 1024 * 1024;
                if (!canUseNonEmptyCells)
                {
                    nonEmptyRowCount = nonEmptyRowCount - dm.NextNonEmptyRow(-1);
                    canUseNonEmptyCells = nonEmptyRowCount < 1024 * 1024;
                }
            }
            if (canUseNonEmptyCells)
            {
                // That overload replaces value with the boundary found by selection over all
                // numeric cells at once.
                GetAllRows(sheetView, dm, columnIndex, unfilteredRows2, startIndex, endIndex, ref value, getFormattedCellValues);
                if (isopi7)
                    om.ExcludeContents = oldExclude;
                return true;
            }
            object currentValue = null;
            int arrayIndex = 0;
            int length;
            // length is how many values the list keeps during the scan. It is the rank itself, or
            // in percent mode a share of the range width, e.g. 10 percent of 250 rows keeps 25.
            if (useSpreadTop10)
            {
                length = GetNoOfItemsToShow(rowCount);
            }
            else
            {
                length = r2;
            }
            List<double> destinationArray = new List<double>();
            List<int> mrows = new List<int>();
            // arrayIndex counts the numeric cells taken in percent mode, and count triggers a
            // re-estimate every 100 of them. urind and urlen bound the part of the skip list still
            // searched.
            int count = 0;
            int urind = 0;
            int urlen = unfilteredRows2 != null ? unfilteredRows2.Length : 0;
            // A model offering NextNonEmptyRow lets the scan jump over empty rows. The cursor is
            // seeded with startIndex - 1, and the loop ends on a negative row or one past
            // endIndex.
            if (dm != null)
            {
                for (int r = startIndex - 1; ; )
                {
                    r = dm.NextNonEmptyRow(r);
                    if (r <= -1 || r > endIndex)
                        break;
                    // Each match narrows the search window by one from the front. Once the window
                    // is used up, the skip test is switched off for the rest of the scan.
                    if (unfilteredRowsExist)
                    {
                        int idx;
                        if ((idx = Array.BinarySearch<int>(unfilteredRows2, urind, urlen, r)) >= 0)
                        {
                            urind++;
                            urlen--;
                            if (urlen == 0)
                            {
                                unfilteredRowsExist = false;
                            }
                            continue;
                        }
                    }
                    // Null and non-numeric values are dropped before the style lookup, so only
                    // numeric cells pay for a composite-style call.
                    currentValue = dataModel.GetValue(r, columnIndex);
                    if (currentValue == null)
                        continue;
                    if (!FarPoint.CalcEngine.CalcConvert.IsNumber(currentValue))
                        continue;
                    IRenderer ir;
                    if (isOSM)
                    {
                        if (osm is ICompositeStyleSource)
                            ir = ((ICompositeStyleSource)osm).GetCompositeInfo(r, columnIndex, 0, currentStyle, getFormattedCellValues).Renderer;
                        else
                            ir = osm.GetCompositeInfo(r, columnIndex, r % rk, currentStyle).Renderer;
                    }
                    else
                    {
                        ir = styleModel.GetCompositeInfo(r, columnIndex, r % rk, currentStyle).Renderer;
                    }
                    // The renderer lets TryMaskPasswordValue change the value. When it returns
                    // false, the value is tested again and dropped unless it is numeric.
                    if (!ConditionalFormattingUtils.TryMaskPasswordValue(ref currentValue, ir))
                    {
                        if (!FarPoint.CalcEngine.CalcConvert.IsNumber(currentValue))
                            continue;
                    }
                    // In percent mode the kept size is re-estimated every 100 numeric cells, from
                    // the cells counted so far plus the rows still ahead. E.g. with startIndex 0,
                    // rowCount 1000 and rank 10, a 100th numeric cell at row 149 gives 10 percent
                    // of 1000 - 149 + 100 = 951, so 95.
                    if (useSpreadTop10)
                    {
                        arrayIndex++;//get # of items whose count doesn't include blank cells
                        count += 1;
                        if (count >= 100)
                        {
                            count = 0;
                            length = GetNoOfItemsToShow(rowCount - r + arrayIndex);
                        }
                    }
                    // InsertSorted keeps destinationArray ordered by direction, holding length
                    // entries plus any ties with the last kept value. mrows follows it only when
                    // getFilteredInRows is set.
                    InsertSorted(currentValue, r, destinationArray, mrows, length, getFilteredInRows);
                }
            }
            else // use the slow code path if the dataModel is not OIES2
            {

                // This path visits every row in the range, empty ones included, and applies the
                // same skip, numeric and masking tests as the path above.
                for (int r = startIndex; r <= endIndex; r++)
                {
                    if (unfilteredRowsExist)
                    {
                        int idx;
                        if ((idx = Array.BinarySearch<int>(unfilteredRows2, urind, urlen, r)) >= 0)
                        {
                            urind++;
                            urlen--;
                            if (urlen == 0)
                            {
                                unfilteredRowsExist = false;
                            }
                            continue;
                        }
                    }

                    currentValue = dataModel.GetValue(r, columnIndex);
                    if (currentValue == null)
                        continue;
                    if (!FarPoint.CalcEngine.CalcConvert.IsNumber(currentValue))
                        continue;

                    IRenderer ir;
                    if (isOSM)
                    {
                        if (osm is ICompositeStyleSource)
                            ir = ((ICompositeStyleSource)osm).GetCompositeInfo(r, columnIndex, 0, currentStyle, getFormattedCellValues).Renderer;
                        else
                            ir = osm.GetCompositeInfo(r, columnIndex, r % rk, currentStyle).Renderer;
                    }
                    else
                    {
                        ir = styleModel.GetCompositeInfo(r, columnIndex, r % rk, currentStyle).Renderer;
                    }
                    if (!ConditionalFormattingUtils.TryMaskPasswordValue(ref currentValue, ir))
                    {
                        if (!FarPoint.CalcEngine.CalcConvert.IsNumber(currentValue))
                            continue;
                    }
                    if (useSpreadTop10)
                    {
                        arrayIndex++;//get # of items whose count doesn't include blank cells
                        count += 1;
                        if (count >= 100)
                        {
                            count = 0;
                            length = GetNoOfItemsToShow(rowCount - r + arrayIndex);
                        }
                    }
                    InsertSorted(currentValue, r, destinationArray, mrows, length, getFilteredInRows);
                }
            }
            if (isopi7)
                om.ExcludeContents = oldExclude;
            // No numeric cell was taken, so value keeps its start of double.MaxValue or
            // double.MinValue.
            if (destinationArray.Count == 0)
                return true;
            List<int> visualRows = null;
            if (getFilteredInRows)
                visualRows = new List<int>();

            if (useSpreadTop10)
            {
                // The final share uses the actual number of numeric cells, e.g. rank 20 over 12
                // cells gives floor(2.4) = 2. The list can hold more, because length was sized
                // from the range width during the scan.
                length = GetNoOfItemsToShow(arrayIndex);
                int destArrayLength = destinationArray.Count;
                if (destArrayLength > length) // the boundary happens to be within 2 or more elements have the same value - need to expand the listto include all elements that have the boundary value.
                {
                    // The boundary is the entry at the final length. mrows is cut at the first
                    // later entry whose value differs, so rows tied with the boundary stay.
                    value = destinationArray[length - 1];
                    if (getFilteredInRows && value != destinationArray[destArrayLength - 1])
                    {
                        for (int i = length; i < destArrayLength; i++)
                        {
                            if (value != destinationArray[i])
                            {
                                mrows.RemoveRange(i, destArrayLength - i);
                                break;
                            }
                        }
                    }
                }
                else
                {
                    // Otherwise the last kept entry is the boundary: the smallest kept value when
                    // descending, the largest when ascending.
                    value = destinationArray[destinationArray.Count - 1];
                }
                if (getFilteredInRows)
                {
                    foreach (int mrow in mrows)
                        visualRows.Add(sheetView.GetViewRowFromModelRow(mrow));
                }
            }
            else
            {
                // In count mode InsertSorted has already bounded the list, so its last entry is
                // the boundary. E.g. rank 3, descending, over 9, 8, 7, 7, 5 keeps 9, 8, 7, 7 and
                // gives 7.
                value = destinationArray[destinationArray.Count - 1];
                if (getFilteredInRows)
                {
                    for (int i = 0, length2 = destinationArray.Count; i < length2; i++)
                        visualRows.Add(sheetView.GetViewRowFromModelRow(mrows[i]));
                }
            }
            return true;
        }

        internal override void EvaluateRow(int columnIndex, GrapeCity.Spreadsheet.IndexBitmap rowVisibility, GrapeCity.Spreadsheet.AutoFilter filter, out bool idm)
        {
            // No ranking is done here. The sheet is checked and the range taken from filter.Range,
            // with negative bounds widened as in FilterRows. Then rowVisibility goes to a
            // DefaultRowFilter's ClearUnfilteredRowBits. idm reports whether that call happened;
            // it stays false on early returns and when the row filter is absent or of another
            // type.
            idm = false;
            if (sheetView == null)
            {
                return;
            }

            int startIndex = filter.Range.Row;
            int endIndex = filter.Range.Row2;
            if (startIndex < 0)
            {
                startIndex = 0;
            }

            if (endIndex < 0)
            {
                endIndex = sheetView.RowCount - 1;
            }

            if (endIndex < 0 || endIndex < startIndex)
            {
                return;
            }

            if (sheetView.RowFilter != null)
            {
                DefaultRowFilter dRF = sheetView.RowFilter as DefaultRowFilter;
                if (dRF != null)
                {
                    idm = true;
                    dRF.ClearUnfilteredRowBits(rowVisibility);
                }
            }
        }

        int[] IIntegerFilterB.Filter(int columnIndex, int startIndex, int endIndex)
        {
            // Bridges to the four-argument overload with filteredInListForAnotherColumn set to
            // false.
            return ((IIntegerFilterA)this).Filter(columnIndex, startIndex, endIndex, false);
        }


        /// <summary>
        /// Reverses the default double order by comparing y with x. Compare(3, 5) is 5.CompareTo(3)
        /// = 1, so 5 sorts ahead of 3. It holds no state, so one shared Instance serves every item.
        /// </summary>
        private class DescendingComparer : IComparer<double>
        {
            public static readonly DescendingComparer Instance = new DescendingComparer();
            public int Compare(double x, double y)
            {
                return y.CompareTo(x);
            }
        }

		/// <summary>
		/// Get the maximum value (min in descending order) and get filtered in rows for a the cells contain maximum value.
		/// </summary>
		/// <param name="columnIndex">The index of the column to filter.</param>
        /// <param name="unfilteredRows">determines whether we still check for filteredOutRows.</param>
		/// <param name="startIndex">The row to start filtering on.</param>
        /// <param name="endIndex">The row to stop on.</param>
		/// <param name="value">reference to a variable whose value will be set to the maximum value (smallest value in descending order) of the values in the columns from start to end.</param>
		/// <param name="getFormattedCellValues">determine to use the get the formatted cell values by passing reCalc to style model.</param>
        /// <param name="getFilteredInRows">determine if need to get the filteredin rows or not</param>
		/// <returns>Rows that are shown by the filter.</returns>
        private int[] GetAllRows(int columnIndex, int[] unfilteredRows, int startIndex, int endIndex, bool getFormattedCellValues, bool getFilteredInRows, out double value)
        {
            // Scans every numeric cell in the range, skipping listed rows, to find the extreme
            // value. mrows is allocated only when rows are requested.
            List<int> mrows = getFilteredInRows ? new List<int>() : null;
            ISheetDataModel dataModel = sheetView.DataModel;
            IOptimizedEnumerationSupport7 om = dataModel as IOptimizedEnumerationSupport7;
            ExcludeContents oldExclude;
            bool isopi7 = om != null;
            if (isopi7)
            {
                oldExclude = om.ExcludeContents;
                // Same content exclusion as in FilterRows, restored before returning.
                om.ExcludeContents = ExcludeContents.Formula | ExcludeContents.Tag | ExcludeContents.Note;
            }
            else
            {
                oldExclude = ExcludeContents.None;
            }
            IOptimizedEnumerationSupport2 dm = dataModel as IOptimizedEnumerationSupport2;
            ISheetStyleModel styleModel = sheetView.StyleModel;
            IOptimizedFilterStyleModel osm = styleModel as IOptimizedFilterStyleModel;
            bool isOSM = osm != null;
            int rk = styleModel.AltRowCount;
            IRenderer ir;
            StyleInfo currentStyle = new StyleInfo();
            bool hasUnfilteredRows = unfilteredRows != null;
            int unfilteredRowStart = 0, unfilteredRowLength = hasUnfilteredRows ? unfilteredRows.Length : 0;
            int ind;
            double cur = 0;
            value = 0;
            bool isDescendingFirstTen = IsDescending;
            // Starting from the opposite extreme lets the first numeric cell replace it.
            // Descending keeps the smallest value seen and ascending the largest, e.g. descending
            // over 4, 9, 2 ends with 2. If no cell converts, value keeps that start.
            value = isDescendingFirstTen ? double.MaxValue : double.MinValue;
            if (dm != null)
            {
                for (int r = startIndex - 1; ; )
                {
                    r = dm.NextNonEmptyRow(r);
                    if (r <= -1 || r > endIndex)
                        break;
                    if (hasUnfilteredRows)
                    {
                        if ((ind = Array.BinarySearch<int>(unfilteredRows, unfilteredRowStart, unfilteredRowLength, r)) >= 0)
                        {
                            unfilteredRowStart++;
                            unfilteredRowLength--;
                            if (unfilteredRowLength == 0)
                            {
                                hasUnfilteredRows = false;
                            }
                            continue;
                        }
                    }
                    object currentValue = dataModel.GetValue(r, columnIndex);
                    if (!FarPoint.CalcEngine.CalcConvert.IsNumber(currentValue))
                        continue;


                    if (isOSM)
                    {
                        if (osm is ICompositeStyleSource)
                            ir = ((ICompositeStyleSource)osm).GetCompositeInfo(r, columnIndex, r % rk, currentStyle, getFormattedCellValues).Renderer;
                        else
                            ir = osm.GetCompositeInfo(r, columnIndex, r % rk, currentStyle).Renderer;
                    }
                    else
                    {
                        ir = styleModel.GetCompositeInfo(r, columnIndex, r % rk, currentStyle).Renderer;
                    }
                    if (!ConditionalFormattingUtils.TryMaskPasswordValue(ref currentValue, ir))
                    {
                        if (!FarPoint.CalcEngine.CalcConvert.IsNumber(currentValue))
                            continue;
                    }
                    // A value that passes the numeric checks but fails TryConvert leaves value
                    // unchanged, yet its row is still collected below.
                    if (FarPoint.CalcEngine.CalcConvert.TryConvert(currentValue, ref cur))
                    {
                        if (isDescendingFirstTen && value > cur || !isDescendingFirstTen && value < cur)
                        {
                            value = cur;
                        }
                    }
                    if (getFilteredInRows)
                    {
                        // Collected rows are view rows, mapped from the model row.
                        mrows.Add(sheetView.GetViewRowFromModelRow(r));
                    }
                }
            }
            else  //use the slow code path if the dataModel is not OIES2
            {
                for (int r = startIndex; r <= endIndex; r++)
                {
                    if (hasUnfilteredRows)
                    {
                        if ((ind = Array.BinarySearch<int>(unfilteredRows, unfilteredRowStart, unfilteredRowLength, r)) >= 0)
                        {
                            unfilteredRowStart++;
                            unfilteredRowLength--;
                            if (unfilteredRowLength == 0)
                            {
                                hasUnfilteredRows = false;
                            }
                            continue;
                        }
                    }
                    object currentValue = dataModel.GetValue(r, columnIndex);
                    if (!FarPoint.CalcEngine.CalcConvert.IsNumber(currentValue))
                        continue;

                    if (isOSM)
                    {
                        if (osm is ICompositeStyleSource)
                            ir = ((ICompositeStyleSource)osm).GetCompositeInfo(r, columnIndex, r % rk, currentStyle, getFormattedCellValues).Renderer;
                        else
                            ir = osm.GetCompositeInfo(r, columnIndex, r % rk, currentStyle).Renderer;
                    }
                    else
                    {
                        ir = styleModel.GetCompositeInfo(r, columnIndex, r % rk, currentStyle).Renderer;
                    }

                    if (!ConditionalFormattingUtils.TryMaskPasswordValue(ref currentValue, ir))
                    {
                        if (!FarPoint.CalcEngine.CalcConvert.IsNumber(currentValue))
                            continue;
                    }
                    if (FarPoint.CalcEngine.CalcConvert.TryConvert(currentValue, ref cur))
                    {
                        if (isDescendingFirstTen && value > cur || !isDescendingFirstTen && value < cur)
                        {
                            value = cur;
                        }
                    }
                    if (getFilteredInRows)
                    {
                        mrows.Add(sheetView.GetViewRowFromModelRow(r));
                    }
                }
            }
            if (isopi7)
                om.ExcludeContents = oldExclude;
            // View rows are sorted ascending only when HasHorizontalGridLines is true; otherwise
            // they stay in scan order. null is returned when rows were not requested or none
            // qualified.
            if (getFilteredInRows && mrows.Count > 0)
            {
                int[] invIndex = mrows.ToArray();
                //use original row order if B249859
                if (sheetView.HasHorizontalGridLines)
                    Array.Sort(invIndex);
                return invIndex;
            }
            return null;
        }

        /// <summary>
        /// Get the unfiltered item based on the Rank and set the max or mix value on the sub filter, but exclude the greater than row.
        /// </summary>
        /// <param name="sheetView">The sheet view used.</param>
        /// <param name="olep">The dm as a ListEnumerationProvider.</param>
        /// <param name="columnIndex">The index of the column to check.</param>
        /// <param name="unfilteredRows2">The unfiltered rows.</param>
        /// <param name="startIndex">The starting index of rows to search.</param>
        /// <param name="endIndex">The ending index of rows to search.</param>
        /// <param name="value">The max or mix value the filter has.</param>
        /// <param name="getFormattedCellValues">Determine to get the formatted cell values or not.</param>
        /// <returns>The filtered in row.</returns>
        private int[] GetAllRows(SheetView sheetView, IOptimizedEnumerationSupport2 olep, int columnIndex, int[] unfilteredRows2, int startIndex, int endIndex, ref double value, bool getFormattedCellValues)
        {
            // Resetting value to 0 means the caller gets 0, not its own start value, when no cell
            // converts to a number.
            value = 0;
            ISheetDataModel dataModel = sheetView.DataModel;
            ISheetStyleModel styleModel = sheetView.StyleModel;
            IOptimizedFilterStyleModel osm = styleModel as IOptimizedFilterStyleModel;
            bool isOSM = osm != null;
            int rk = styleModel.AltRowCount;
            IRenderer ir;
            StyleInfo currentStyle = new StyleInfo();
            // dobs holds each converted value, and mrows holds the matching model row at the same
            // position. mrows starts with 16 slots and doubles when full, and mrowo is its used
            // length.
            List<double> dobs = new List<double>();
            int[] mrows = new int[16];
            int mrowo = 0;

            double cur = 0;
            int r = startIndex - 1;
            bool hasUnfilteredRows = unfilteredRows2 != null;
            int ind;
            int unfilteredRowStart = 0, unfilteredRowLength = hasUnfilteredRows ? unfilteredRows2.Length : 0;

            bool isDescending = IsDescending;
            bool isPercent = IsPercent;
            int rank = Rank;
            while (true)
            {
                r = olep.NextNonEmptyRow(r);
                if (r <= -1 || r > endIndex)
                    break;
                if (hasUnfilteredRows)
                {
                    if ((ind = Array.BinarySearch<int>(unfilteredRows2, unfilteredRowStart, unfilteredRowLength, r)) >= 0)
                    {
                        unfilteredRowStart++;
                        unfilteredRowLength--;
                        if (unfilteredRowLength == 0)
                        {
                            hasUnfilteredRows = false;
                        }
                        continue;
                    }
                }

                // There is no numeric pre-check here. Each non-empty, non-skipped cell is styled,
                // masked and kept only if TryConvert succeeds.
                if (isOSM)
                {
                    if (osm is ICompositeStyleSource)
                        ir = ((ICompositeStyleSource)osm).GetCompositeInfo(r, columnIndex, r % rk, currentStyle, getFormattedCellValues).Renderer;
                    else
                        ir = osm.GetCompositeInfo(r, columnIndex, r % rk, currentStyle).Renderer;
                }
                else
                {
                    ir = styleModel.GetCompositeInfo(r, columnIndex, r % rk, currentStyle).Renderer;
                }
                object currentValue = dataModel.GetValue(r, columnIndex);
                ConditionalFormattingUtils.TryMaskPasswordValue(ref currentValue, ir);
                if (FarPoint.CalcEngine.CalcConvert.TryConvert(currentValue, ref cur))
                {
                    dobs.Add(cur);

                    if (mrowo == mrows.Length)
                        Array.Resize<int>(ref mrows, mrowo << 1);
                    mrows[mrowo] = r;
                    mrowo++;
                }
            }

            if (mrowo == 0)
                return null;

            // mrows2 is a permutation of positions into dobs and mrows. The selection below
            // reorders only this permutation, so each value stays paired with its row.
            int[] mrows2 = new int[mrowo];

            for (int i = 0; i < mrowo; i++)
                mrows2[i] = i;
            // t is how many values to keep: in percent mode a share of the converted cells, e.g.
            // 25 percent of 10 gives floor(2.5) = 2, or else the rank itself.
            var t = isPercent ? GetNoOfItemsToShow(mrowo) : rank;
            int start, limit;
            // Selection is needed only when fewer than all values are kept. The else branch keeps
            // every row.
            if (t < mrowo)
            {
                int i = t - 1;
                start = 0; // don't restrict the range to what will be requested -- other subsets may use indexes from subset 0.
                limit = mrowo - 1;

                // this algorithm is tuned for dobs.Length == mrows2.Length

                int start2 = isDescending ? mrowo - t : t - 1;
                // start2 is the boundary's position in ascending order: mrowo - t for the t-th
                // largest when descending, t - 1 for the t-th smallest when ascending. E.g. 6
                // values with t = 2 give 4 and 1.
                do
                {
                    // Each pass partitions mrows2[start..limit] around the value in its first
                    // slot, moving entries through the hole that slot leaves. Smaller values end
                    // left of L, larger values right of it, equal values on either side, and the
                    // pivot lands at L.
                    int L = start, R = limit;
                    int mrr = mrows2[L];
                    double doo = dobs[mrr];

                    while (true)
                    {
                        while (L < R && dobs[mrows2[R]] >= doo)
                        {
                            R--;
                        }

                        if (L == R)
                            break;

                        mrows2[L] = mrows2[R];
                        L++;

                        while (L < R && dobs[mrows2[L]] <= doo)
                            L++;

                        if (L == R)
                            break;

                        mrows2[R] = mrows2[L];
                        R--;
                    }

                    mrows2[L] = mrr;
                    // The range then shrinks to the side holding start2. The loop stops once fewer
                    // than two entries remain or, for ascending order, when the pivot lands on
                    // start2. After that, no entry left of start2 is greater than the entry there,
                    // and no entry right of it is smaller.
                    if (isDescending)
                    {
                        if (L < start2)
                        {
                            start = L + 1;
                        }
                        else if (R < start2)
                        {
                            break;
                        }
                        else
                        {
                            limit = L - 1;
                        }
                    }
                    else
                    {
                        if (L > start2)
                        {
                            limit = L - 1;
                        }
                        else if (L >= start2)
                        {
                            break;
                        }
                        else
                        {
                            start = L + 1;
                        }
                    }
                } while (start < limit);

                // When descending, the kept entries are positions mrowo - t and above, plus any
                // entries further left that tie with the boundary value v.
                if (isDescending)
                {
                    // E.g. six values arranged as 1, 3, 5, 5, 7, 9 with t = 3 give position 3 and
                    // v = 5. The tie at position 2 joins, so the rows for 5, 5, 7, 9 are kept.
                    int mid = mrows2.Length - t;
                    double v = dobs[mrows2[mid]];
                    mid--;
                    // Walks left past the run of values equal to v next to the boundary. mid stops
                    // at the first different value or at 0.
                    for (; mid > 0; mid--)
                    {
                        if (dobs[mrows2[mid]] != v)
                            break;
                    }
                    start = mid;

                    // Ties can also lie further left in no particular order, so the rest of the
                    // left part is scanned. Each tie is copied into the slot just left of the kept
                    // range, which grows leftward. The final increment points start back at the
                    // first kept slot.
                    for (; mid >= 0; mid--)
                    {
                        if (dobs[mrows2[mid]] == v)
                        {
                            mrows2[start] = mrows2[mid];
                            start--;
                        }
                    }
                    start++;

                    limit = mrows2.Length - 1;
                    value = v;
                }
                else
                {
                    // When ascending, v is the value at position t - 1 and the kept range starts
                    // at 0. limit first walks right past the adjacent run equal to v; later ties
                    // are then copied into the slot just after the range. E.g. 2, 4, 4, 8, 4, 9
                    // with t = 2 give v = 4 and keep 2, 4, 4, 4.
                    double v = dobs[mrows2[i]];

                    limit = t;

                    for (; limit < mrows2.Length; limit++)
                    {
                        if (dobs[mrows2[limit]] != v)
                            break;
                    }
                    // iter2 starts one past limit, because the slot at limit is already known to
                    // differ from v or lies past the end.
                    for (int iter2 = limit + 1; iter2 < mrows2.Length; iter2++)
                    {
                        if (dobs[mrows2[iter2]] == v)
                        {
                            mrows2[limit] = mrows2[iter2];
                            limit++;
                        }
                    }

                    start = 0;
                    limit--;

                    value = v;
                }
            }
            else
            {
                // All values are kept. Sorting dobs on its own is harmless here, because mrows2 is
                // still the identity and only mrows is read from now on. value becomes the
                // smallest value when descending and the largest when ascending.
                start = 0;
                limit = mrowo - 1;
                dobs.Sort();
                value = isDescending ? dobs[start] : dobs[limit];
            }
            //unmap mrows to model index:
            int[] invIndex = new int[limit - start + 1];
            //is conversion needed ?
            if (sheetView.HasHorizontalGridLines)
            {
                // Kept positions start..limit become row numbers: view rows when
                // HasHorizontalGridLines is true, model rows otherwise. They are then sorted
                // ascending.
                for (int i = start; i <= limit; i++)
                {
                    invIndex[i - start] = sheetView.GetViewRowFromModelRow(mrows[mrows2[i]]);
                }
            }
            else
            {
                for (int i = start; i <= limit; i++)
                {
                    invIndex[i - start] = mrows[mrows2[i]];
                }
            }

            // sort back into their original order
            Array.Sort(invIndex);
            return invIndex;
        }

        /// <summary>
        /// Turns the percentage in Rank into an item count, rounded down but never below 1. Rank 10
        /// over 25 rows gives floor(2.5) = 2, and over 5 rows floor(0.5) is lifted to 1. A rank of
        /// 100 or more keeps all rows.
        /// </summary>
        private int GetNoOfItemsToShow(int rows)
        {
            int number = Rank;
            if (number < 100)
            {
                return (int)Math.Floor(Math.Max(((double)number / 100) * rows, 1));
            }
            else
                return rows;
        }

        private void InsertSorted(object obj, int mrow, List<double> destinationArray, List<int> mrows, int length2, bool getFilteredInRows)
        {
            double d;
            if (obj is DateTime)
            {
                d = ((DateTime)obj).ToOADate();
            }
            else if (obj is DateTimeOffset)
            {
                d = ((DateTimeOffset)obj).DateTime.ToOADate();
            }
            else if (obj is TimeSpan)
            {
                d = ((TimeSpan)obj).TotalDays;
            }
            else
            {
                d = Convert.ToDouble(obj);
            }
            // Created lazily because the field is not serialized.
            if (comparer == null)
            {
                comparer = DescendingComparer.Instance;
            }
            // The list is kept sorted in the filter's direction, high to low when descending, so
            // binary search gives the insert point. An equal value that is found is inserted at
            // its index, next to its ties.
            int idx = destinationArray.BinarySearch(d, IsDescending ? comparer : Comparer<double>.Default);
            int endIndex = destinationArray.Count;
            if (idx < 0)
            {
                idx = ~idx;
                // r is BinarySearch of whole list which might less the endindex.
                if (idx < endIndex || (idx == endIndex && (endIndex < length2 || d == destinationArray[endIndex - 1])))
                {
                    destinationArray.Insert(idx, d);
                    if (getFilteredInRows)
                        mrows.Insert(idx, mrow);
                }
                else
                {
                    //// not need to put into item into the array
                    return;
                }
            }
            else
            {
                destinationArray.Insert(idx, d);
                if (getFilteredInRows)
                    mrows.Insert(idx, mrow);
            }

            // An insert can push the list past length2. The entry at length2 - 1 is the boundary:
            // if the last entry still equals it, the extras are ties and stay; otherwise
            // everything from the first differing entry is cut. E.g. length2 3 with 9, 8, 7, 7
            // kept, inserting 10 gives 10, 9, 8.
            endIndex = destinationArray.Count;
            // determines if we need to keep the overflowing element or not.
            if (endIndex > length2)
            {
                d = destinationArray[length2 - 1];
                if (d != destinationArray[endIndex - 1])
                {
                    for (int i = length2; i < endIndex; i++)
                    {
                        if (d != destinationArray[i])
                        {
                            destinationArray.RemoveRange(i, endIndex - i);
                            // mrows is trimmed at the same position only when it is being kept in
                            // step.
                            if (getFilteredInRows == false)
                                break;
                            mrows.RemoveRange(i, endIndex - i);
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets whether or not to show the items in a drop-down list (for columns that are already filtered).
        /// </summary>
        /// <param name="columnIndex"></param>
        /// <param name="filteredInRowList"></param>
        public override bool ShowInDropDown(int columnIndex, int[] filteredInRowList)
        {
            // Shown in the drop-down for every column and filtered-row list.
            return true;
        }

        /// <summary>
        /// Gets the label for the drop-down list item.
        /// </summary>
        public string Label
        {
            get
            {
                // The label depends only on direction, not on rank or percent mode.
                if (IsDescending)
                {
                    return ResourceStrings3.GetString("Top10Filter.byTop");
                }
                else
                {
                    return ResourceStrings3.GetString("Top10Filter.byBottom");
                }
            }
        }

        /// <summary>
        /// Gets or sets the object value of the item in the drop-down in which the filter is shown.
        /// </summary>
        public object ObjectValue
        {
            get
            {
                // The raw rank as text. In percent mode it is still the percentage, e.g. 10, not
                // an item count.
                return this.Rank.ToString();
            }
            set
            {
                int intValue = 0;
                // Numeric input is converted with CalcConvert.ToInt and applied only when
                // positive. Otherwise a string is parsed with Int32.TryParse and applied only when
                // positive. Any other input, including 0 or negative numbers, leaves Rank
                // unchanged, so the Rank setter never throws from here.
                if (CalcConvert.IsNumber(value))
                {
                    if ((intValue = CalcConvert.ToInt(value)) > 0)
                    {
                        Rank = intValue;
                        return;
                    }
                }
                //handling the drop down text updated from keyboard typed string, mouse won't come here 
                if (value is string)
                {
                    if (Int32.TryParse(value.ToString(), out intValue) && intValue > 0)
                    {
                        Rank = intValue;
                        return;
                    }
                    return;
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether or not the drop-down item is editable.
        /// </summary>
        public bool IsObjectValueEditable
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Creates a new object that is a copy of the current instance.
        /// </summary>
        public object Clone()
        {
            // The copy is built through the public constructor, so direction, rank and percent
            // mode are read through the properties, and then Top10BaseValue is copied.
            // displayAtTop keeps its default of false on the copy.
            Top10FilterItem retVal = new Top10FilterItem(IsDescending, Rank, IsPercent);
            retVal.Top10BaseValue = Top10BaseValue;
            return retVal;
        }

        /// <summary>
        /// Leaves every setting at its field default: descending, rank 10, count mode, base value
        /// 0, not shown at top. The public and copy constructors chain to it.
        /// </summary>
        internal Top10FilterItem()
        {
        }


        /// <summary>
        /// Initializes a new instance of the Top10FilterItem class with the specified values for descending, the number to show, and whether or not the number represents a percentage of the items.
		/// For the default values of these parameters, see the property topics for each.
        /// </summary>
		/// <param name="descending">true to sort the items in descending order; false for ascending order.</param>
		/// <param name="number">The number of items that the filter should display.</param>
		/// <param name="isPercent">true to indicate the number represents a percentage of the items; false otherwise.</param>
        public Top10FilterItem(bool descending, int number, bool isPercent) : this()
        {
            // The rank goes through the Rank setter, so 0 or a negative number throws
            // ArgumentOutOfRangeException.
            this.IsDescending = descending;
            this.Rank = number;
            this.IsPercent = isPercent;
        }

        /// <summary>
        /// Gets or sets whether or not to sort the list in descending order.
        /// </summary>
        public bool IsDescending
        {
            get
            {
                // While IsUseSpreadCommonData holds, the direction is the shared filter's
                // TopOrder, and the local field is neither read nor written.
                if (IsUseSpreadCommonData)
                {
                    GrapeCity.Spreadsheet.Top10Filter filter = (GrapeCity.Spreadsheet.Top10Filter)spreadFilter;
                    return filter.TopOrder;
                }
                else
                {
                    return isDescending;
                }
            }
            set
            {
                if (IsUseSpreadCommonData)
                {
                    GrapeCity.Spreadsheet.Top10Filter filter = (GrapeCity.Spreadsheet.Top10Filter)spreadFilter;
                    filter.TopOrder = value;
                }
                else
                {
                    isDescending = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets whether or not the number is a percentage of the items.
        /// </summary>
        public bool IsPercent
        {
            get
            {
                // While IsUseSpreadCommonData holds, percent mode is the shared filter's
                // FilterByPercent, and the local field is not used.
                if (IsUseSpreadCommonData)
                {
                    GrapeCity.Spreadsheet.Top10Filter filter = (GrapeCity.Spreadsheet.Top10Filter)spreadFilter;
                    return filter.FilterByPercent;
                }
                else
                {
                    return isPercent;
                }
            }
            set
            {
                if (IsUseSpreadCommonData)
                {
                    GrapeCity.Spreadsheet.Top10Filter filter = (GrapeCity.Spreadsheet.Top10Filter)spreadFilter;
                    filter.FilterByPercent = value;
                }
                else
                {
                    isPercent = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the number of items that the filter should display.
        /// </summary>
        public int Rank
        {
            get
            {
                // While IsUseSpreadCommonData holds, the rank is the shared filter's Value, and
                // the local field is not used.
                if (IsUseSpreadCommonData)
                {
                    GrapeCity.Spreadsheet.Top10Filter filter = (GrapeCity.Spreadsheet.Top10Filter)spreadFilter;
                    return filter.Value;
                }
                else
                {
                    return number;
                }
            }
            set
            {
                // The positive check runs before routing, so it applies to both the shared filter
                // and the local field.
                if (value <= 0)
                {
                    throw new ArgumentOutOfRangeException();
                }

                if (IsUseSpreadCommonData)
                {
                    GrapeCity.Spreadsheet.Top10Filter filter = (GrapeCity.Spreadsheet.Top10Filter)spreadFilter;
                    filter.Value = value;
                }
                else
                {
                    number = value;
                }
            }
        }

        //Determine if the filter uses custom logic.
        internal override bool IsCustomFilter()
        {
            return true;
        }
    }
}

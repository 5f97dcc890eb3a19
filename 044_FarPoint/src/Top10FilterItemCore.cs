/*
 * Implements a top or bottom AutoFilter item for one spreadsheet column. It returns the view rows
 * whose numeric values fall in the top group (when isDescending is set) or the bottom group,
 * counted either as a fixed rank or as a percentage of cells, and rows that tie the cutoff value
 * are kept. The filter entry points all lead to IIntFilter4.Filter, which builds a sorted list of
 * rows to skip and then picks a strategy. Fallback takes every numeric row,
 * GetTopBottomValueOptimized runs a partition-based selection, and a plain scan feeds AddData,
 * which keeps a sorted, trimmed candidate list. Whenever numbers are found, the cutoff value is
 * stored in BaseValue. Serialize and Deserialize save and restore the settings as a Top10Filter
 * XML element after the base class content.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using FarPoint.CalcEngine;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;
using System.Resources;

/// <summary>
/// Represents a filter item in the filtered drop down list.
/// </summary>
[Serializable]
internal class Top10FilterItemCore : BaseFilterItem, IListFilterItem, IFilterItem, ICloneable, IIntFilter3, IIntFilter4
{
    /// <summary>
    /// The top10 base value
    /// </summary>
    internal double BaseValue;

    /// <summary>
    /// Only stored, exposed through DisplayAtTopOfList and saved to XML here; no filtering path
    /// reads it.
    /// </summary>
    private bool displayAtTopOfList;

    /// <summary>
    /// AddData creates this lazily from isDescending on first use and keeps it afterwards. Because
    /// it is NonSerialized, binary deserialization leaves it null and the next AddData call builds
    /// it again.
    /// </summary>
    [NonSerialized]
    private DescendingComparer comparerTop10;

    /// <summary>
    /// When true, the rank is read as a percentage of the counted cells through GetNumberOfCells
    /// instead of as a row count.
    /// </summary>
    private bool isPercent;
    // --------------------------------------------------------------------------
    /// <summary>
    /// Gets the type of the condition filter.
    /// </summary>
    /// <value>The type of the condition filter.</value>
    public override string DisplayName { get { return LocalizedStrings.GetString("DisplayName.Top10Filter"); } }

    /// <summary>
    /// Gets or sets a value indicating whether this <see cref="Top10FilterItemCore"/> is descending.
    /// </summary>
    /// <value><c>true</c> if is descending; otherwise, <c>false</c>.</value>
    public bool HasWorksheetData
    {
        // This property reads and writes isDescending, the same flag that Label, the comparers and
        // the selection code use to choose top over bottom.
        get
        {
            return this.isDescending;
        }
        set
        {
            this.isDescending = value;
        }
    }

    /// <summary>
    /// Gets or sets a value indicating whether this <see cref="Top10FilterItemCore"/> is percent.
    /// </summary>
    /// <value><c>true</c> if is percent; otherwise, <c>false</c>.</value>
    public bool IsPercent
    {
        get
        {
            return this.isPercent;
        }
        set
        {
            this.isPercent = value;
        }
    }

    /// <summary>
    /// Gets or sets the rank.
    /// </summary>
    /// <value>The rank.</value>
    public int Rank
    {
        get
        {
            return this.rank;
        }
        set
        {
            // Zero and negative ranks are rejected here. The public constructor goes through this
            // setter, while Deserialize writes the field directly.
            if (value <= 0)
                throw new ArgumentOutOfRangeException();

            this.rank = value;
        }
    }

    /// <summary>
    /// Determines whether the specified <see cref="System.Object" /> is equal to this instance.
    /// </summary>
    /// <param name="obj">The <see cref="System.Object" /> to compare with this instance.</param>
    /// <returns>
    ///   <c>true</c> if the specified <see cref="System.Object" /> is equal to this instance; otherwise, <c>false</c>.
    /// </returns>
    public override bool Equals(object obj)
    {
        // The other object must be a Top10FilterItem and must pass base.Equals. The comparison
        // then checks item.IsDescending against HasWorksheetData, which returns isDescending.
        if (!(obj is Top10FilterItem) || !base.Equals(obj))
            return false;

        Top10FilterItem item = (Top10FilterItem)obj;

        return this.HasWorksheetData == item.IsDescending && this.IsPercent == item.IsPercent &&
            this.Rank == item.Rank;
    }
    // --------------------------------------------------------------------------
    /// <summary>
    /// Returns a hash code for this instance.
    /// </summary>
    /// <returns>
    /// A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table. 
    /// </returns>
    public override int GetHashCode()
    {
        // The hash comes only from the base class. It stays consistent with Equals because Equals
        // also requires base.Equals, so items that differ only in rank, direction or percent mode
        // share a hash.
        return base.GetHashCode();
    }
    // --------------------------------------------------------------------------
    /// <summary>
    /// Deserializes the object from the specified XmlReader.
    /// </summary>
    /// <param name="xmlReader">The XmlReader to deserialize from.</param>
    /// <returns>true if the object was deserialized successfully, otherwise false.</returns>
    public override bool Deserialize(System.Xml.XmlNodeReader xmlReader)
    {
        // The base class reads its own content first. The Top10Filter children are read only when
        // that succeeds and the current element has content.
        bool result = base.Deserialize(xmlReader);
        if (result && !xmlReader.IsEmptyElement)
        {
            bool firstIteration = true;
            bool filter = false;
            // This local flag shadows the field of the same name, so the field is assigned through
            // this.displayAtTopOfList below. Each flag is set by a start tag and cleared by the
            // matching end tag, so the next Text node goes to the right field.
            bool displayAtTopOfList = false;
            bool _baseValue = false;
            bool _isDescending = false;
            bool _isPercent = false;
            bool _rank = false;

            bool exitLoop = false;

            do
            {
                if (firstIteration)
                {
                    // Reading stops when the reader runs out of nodes, so input without a closing
                    // Top10Filter tag still ends the loop.
                    if (!xmlReader.Read())
                        break;
                }
                else
                    firstIteration = true;

                switch (xmlReader.NodeType)
                {
                    case System.Xml.XmlNodeType.Element:

                        if (xmlReader.Name.Equals("Top10Filter"))
                            filter = true;
                        else if (xmlReader.Name.Equals("displayAtTopOfList"))
                            displayAtTopOfList = true;
                        else if (xmlReader.Name.Equals("isDescending"))
                            _isDescending = true;
                        else if (xmlReader.Name.Equals("isPercent"))
                            _isPercent = true;
                        else if (xmlReader.Name.Equals("rank"))
                            _rank = true;
                        else if (xmlReader.Name.Equals("baseValue"))
                            _baseValue = true;
                        break;

                    case System.Xml.XmlNodeType.Text:

                        // Boolean text is lowercased because Serialize writes bool.ToString output
                        // such as True, while XmlConvert.ToBoolean accepts only lowercase true or
                        // false, or 1 or 0. The rank goes straight into the field, so a stored
                        // zero or negative value is not rejected the way the Rank setter would
                        // reject it.
                        if (displayAtTopOfList)
                            this.displayAtTopOfList = XmlConvert.ToBoolean(xmlReader.Value.ToLower(CultureInfo.InvariantCulture));
                        else if (_isDescending)
                            isDescending = XmlConvert.ToBoolean(xmlReader.Value.ToLower(CultureInfo.InvariantCulture));
                        else if (_isPercent)
                            isPercent = XmlConvert.ToBoolean(xmlReader.Value.ToLower(CultureInfo.InvariantCulture));
                        else if (_rank)
                            rank = XmlConvert.ToInt32(xmlReader.Value.ToLower(CultureInfo.InvariantCulture));
                        else if (_baseValue)
                            this.BaseValue = XmlConvert.ToDouble(xmlReader.Value);

                        break;

                    case System.Xml.XmlNodeType.EndElement:

                        // Only the closing Top10Filter tag ends the loop. Closing a child tag
                        // clears its flag, so later text is not assigned to that field again.
                        if (filter && xmlReader.Name.Equals("Top10Filter"))
                            exitLoop = true;
                        else if (displayAtTopOfList && xmlReader.Name.Equals("displayAtTopOfList"))
                            displayAtTopOfList = false;
                        else if (_isDescending && xmlReader.Name.Equals("isDescending"))
                            _isDescending = false;
                        else if (_isPercent && xmlReader.Name.Equals("isPercent"))
                            _isPercent = false;
                        else if (_rank && xmlReader.Name.Equals("rank"))
                            _rank = false;
                        else if (_baseValue && xmlReader.Name.Equals("baseValue"))
                            _baseValue = false;
                        break;
                }
            } while (!exitLoop);
        }

        return result;
    }
    // --------------------------------------------------------------------------
    /// <summary>
    /// Serializes the object to the specified XmlTextWriter.
    /// </summary>
    /// <param name="xmlWriter">The XmlTextWriter to serialize to.</param>
    /// <returns>true if the object was serialized successfully, otherwise false.</returns>
    public override bool Serialize(System.Xml.XmlTextWriter xmlWriter)
    {
        // Base content is written first, and the Top10Filter element only when that succeeds,
        // which is the order Deserialize reads them in.
        bool result = base.Serialize(xmlWriter);
        if (result)
        {
            xmlWriter.WriteStartElement("Top10Filter");

            // Every value is written with invariant or XmlConvert formatting, so the file reads
            // the same under any culture. BaseValue is saved too, so the last computed cutoff
            // survives a round trip.
            xmlWriter.WriteElementString("displayAtTopOfList", displayAtTopOfList.ToString(CultureInfo.InvariantCulture));
            xmlWriter.WriteElementString("isDescending", isDescending.ToString(CultureInfo.InvariantCulture));
            xmlWriter.WriteElementString("isPercent", isPercent.ToString(CultureInfo.InvariantCulture));
            xmlWriter.WriteElementString("rank", rank.ToString(CultureInfo.InvariantCulture));
            xmlWriter.WriteElementString("baseValue", XmlConvert.ToString(this.BaseValue));

            xmlWriter.WriteEndElement();
        
        }

        return result;
    }
    // --------------------------------------------------------------------------
    /// <summary>
    /// Gets or sets a value indicating whether display at top of the list.
    /// </summary>
    /// <value><c>true</c> if is top of the list; otherwise, <c>false</c>.</value>
    public override bool DisplayAtTopOfList
    {
        get
        {
            return displayAtTopOfList;
        }
        set
        {
            displayAtTopOfList = value;
        }
    }
    // --------------------------------------------------------------------------
    /// <summary>
    /// Filters the specified column.
    /// </summary>
    /// <param name="column">The column.</param>
    /// <returns>Unfiltered row indices.</returns>
    public override int[] Filter(int column)
    {
        // Filters the whole sheet: passing -1 for both bounds makes the four-argument overload use
        // row 0 through RowCount - 1.
        return ((IIntFilter3)this).Filter(column, -1, -1);
    }
    // --------------------------------------------------------------------------
    int[] IIntFilter3.Filter(int column, int startRow, int endRow)
    {
        // Arrange mode is off here; it is only passed on to GetCompositeInfo when the style model
        // is an IStyleCompositor.
        return ((IIntFilter4)this).Filter(column, startRow, endRow, false);
    }

    int[] IIntFilter4.Filter(int column, int startRow, int endRow, bool arrangeMode)
    {
        // Without an owning sheet there is no data to read, so no rows are returned.
        if (this.OwnerSheet == null)
            return null;

        IRowFilter rowFilter = this.OwnerSheet.RowFilter;
        // Frozen rows are kept out of the result only when the row filter supports that choice,
        // has FilterFrozenRows off, and the sheet has leading or trailing frozen rows.
        bool excludeFrozenRows = rowFilter != null && rowFilter is IRowFilterFrozenSupport && !((IRowFilterFrozenSupport)rowFilter).FilterFrozenRows &&
            (this.OwnerSheet.FrozenRowCount > 0 || this.OwnerSheet.FrozenTrailingRowCount > 0);
        // Rows the row filter lists in UnfilteredRows are skipped by every search below. A null
        // list becomes an empty array so later code can rely on Length.
        int[] excludedRows = rowFilter != null ? rowFilter.UnfilteredRows : null;
        if (excludedRows == null)
            excludedRows = new int[0];

        // Negative bounds mean the whole sheet. A reversed range or an empty sheet returns null;
        // for example, RowCount 0 makes endRow -1.
        if (startRow < 0)
            startRow = 0;
        if (endRow < 0)
            endRow = this.OwnerSheet.RowCount - 1;
        if (endRow < 0 || endRow < startRow)
            return null;

        // range counts the rows searched, so rows 5 to 14 give 10. It drives the fast-path test
        // and the percent counts.
        int range = endRow - startRow + 1;
        bool hasExcludedRows = excludeFrozenRows || excludedRows != null && excludedRows.Length != 0;

        //Add frozen rows to excluded rows. It will shorten iteration of unordered items.
        if (excludeFrozenRows)
        {
            //sort excluded rows
            Array.Sort(excludedRows);
            // Leading frozen rows run from startRow to FrozenRowCount - 1, and trailing ones from
            // RowCount - FrozenTrailingRowCount to endRow. For example, RowCount 100 with 2
            // leading and 3 trailing frozen rows adds 0, 1, 97, 98 and 99. Both lists are
            // ascending, as the sorted-set union needs.
            List<int> frozenRows = new List<int>();
            for (int i = startRow; i < this.OwnerSheet.FrozenRowCount; i++)
                frozenRows.Add(i);
            int trailing = this.OwnerSheet.RowCount - this.OwnerSheet.FrozenTrailingRowCount;
            for (int i = trailing; i < endRow + 1; i++)
                frozenRows.Add(i);

            excludedRows = SortedIntSets.Union(excludedRows, frozenRows.ToArray());
        }

        //Create simple included rows array
        int[] includedRows = new int[excludedRows.Length];
        // The skip rows are view rows, but the scans below walk model rows, so each one is
        // converted to its model row when the sheet maps rows.
        if (this.OwnerSheet.HasMappedRow)
        {
            for (int i = 0; i < includedRows.Length; i++)
                includedRows[i] = this.OwnerSheet.GetModelRowFromViewRow(excludedRows[i]);
        }
        else
            Buffer.BlockCopy(excludedRows, 0, includedRows, 0, includedRows.Length << 2); //one 32 bit int is 4 bytes.

        // Sorting is needed after mapping because model order can differ from view order, and the
        // BinarySearch calls below need ascending input. Without mapping, the unnumbered line
        // above copies the rows with Buffer.BlockCopy, whose count is in bytes, so 3 rows copy 12
        // bytes.
        Array.Sort(includedRows);

        // When the rank covers every row, every numeric row qualifies and Fallback returns them
        // without ranking. Examples are rank 20 on a 15-row range, or any percent of 100 or more.
        if ((!isPercent && rank >= range)/*fast path*/ ||
            (isPercent && rank >= 100)/*fast path*/)
            return Fallback(column, hasExcludedRows ? includedRows : null, startRow, endRow, arrangeMode);

        ISheetStyleModel style = this.OwnerSheet.StyleModel;
        IOptimizedFilterStyleModel optimizedStyle = style as IOptimizedFilterStyleModel;
        bool useOptimized = optimizedStyle != null;
        // The compositor is passed the row modulo AltRowCount as the alternating-row index, in
        // arrange mode too.
        int altRowCount = style.AltRowCount;
        IRenderer renderer;
        StyleInfo st = new StyleInfo();

        ISheetDataModel model = this.OwnerSheet.DataModel;
        IOptimizedEnumerationSupport2 optimModel = model as IOptimizedEnumerationSupport2;

        IOptimizedEnumerationSupport7 valueModel = model as IOptimizedEnumerationSupport7;
        // ExcludeContents is narrowed to skip formulas, tags and notes while values are read.
        // Every return after this point restores the previous setting first.
        bool needReset = valueModel != null;
        ExcludeContents prevContent;
        if (needReset)
        {
            prevContent = valueModel.ExcludeContents;
            valueModel.ExcludeContents = ExcludeContents.Formula | ExcludeContents.Tag | ExcludeContents.Note;
        }
        else
            prevContent = ExcludeContents.None;
        INonEmptyCells nonEmptyModel = model as INonEmptyCells;
        bool optimizedEnum = nonEmptyModel != null;
        // Cheap enumeration is used when the model reports fewer than 1048576 non-empty rows.
        // Otherwise the count is tried again after subtracting the index of the first non-empty
        // row; for example, 1200000 rows with the first at 300000 gives 900000, which passes.
        if (optimizedEnum)
        {
            int nernc = nonEmptyModel.NonEmptyRowCount;
            optimizedEnum = nernc < 1048576;
            if (!optimizedEnum)
            {
                nernc -= optimModel.NextNonEmptyRow(-1);
                optimizedEnum = nernc < 1048576;
            }
        }

        if (optimizedEnum)
        {
            // Uses partition-based selection over all values. The skip list is passed only when
            // there are rows to skip.
            int[] ii = GetTopBottomValueOptimized(this.OwnerSheet, optimModel, column, hasExcludedRows ? includedRows : null, startRow, endRow, arrangeMode);

            if (needReset)
                valueModel.ExcludeContents = prevContent;

            return ii;
        }

        object o = null;
        int numberOfColumnNumber = 0;
        int n;
        // n is the target count: the rank itself, or in percent mode that percentage of the range
        // rows. For example, 10 percent of 250 rows gives 25.
        if (isPercent)
            n = GetNumberOfCells(range);
        else
            n = this.rank;

        List<double> col = new List<double>();
        List<int> rows = new List<int>();
        // In percent mode, counter triggers a recount of n every 100 numeric cells, and
        // numberOfColumnNumber totals the numeric cells seen so far.
        int counter = 0; //count for 100
        int excludedIndex = 0;
        int includedLength = includedRows.Length;

        if (optimModel != null)
        {
            // Starting one row before startRow makes NextNonEmptyRow return the first non-empty
            // row at or after startRow, so empty rows are never read.
            int currentRow = startRow - 1;

            while (true)
            {
                currentRow = optimModel.NextNonEmptyRow(currentRow);
                // A negative result means there are no more non-empty rows; rows past endRow also
                // end the scan.
                if (currentRow <= -1 || currentRow > endRow)
                    break;

                //SkipContent
                if (hasExcludedRows)
                {
                    // The search window begins at excludedIndex and shrinks from the front after
                    // each hit. Rows arrive in ascending order, so hits only move forward. Once
                    // the window is empty, the check is switched off.
                    int index = Array.BinarySearch(includedRows, excludedIndex, includedLength, currentRow);
                    if (index >= 0)
                    {
                        ++excludedIndex;
                        --includedLength;
                        if (includedLength == 0)
                            hasExcludedRows = false;
                        continue;
                    }
                }


                o = model.GetValue(currentRow, column);

                if (o != null)
                {
                    // Only numbers go on. The renderer is looked up only for them, because the
                    // masking test needs it.
                    if (CalcConvert.IsNumber(o))
                    {
                        if (useOptimized)
                        {
                            // In this scan the compositor receives 0 as the alternating-row index.
                            // The other branches pass currentRow % altRowCount, which needs a
                            // nonzero AltRowCount.
                            if (optimizedStyle is IStyleCompositor)
                                renderer = ((IStyleCompositor)optimizedStyle).GetCompositeInfo(currentRow, column, 0, st, arrangeMode).Renderer;
                            else
                                renderer = optimizedStyle.GetCompositeInfo(currentRow, column, (currentRow % altRowCount), st).Renderer;
                        }
                        else
                            renderer = style.GetCompositeInfo(currentRow, column, (currentRow % altRowCount), st).Renderer;
                        // A value counts when TryMaskPasswordValue reports true for this renderer,
                        // or when the value left in o is still a number.
                        if (ConditionalFormattingUtils.TryMaskPasswordValue(ref o, renderer) || CalcConvert.IsNumber(o))
                        {
                            if (isPercent)
                            {
                                numberOfColumnNumber++;
                                counter++;
                                // Every 100 numeric cells, n is recomputed from range - currentRow
                                // + numberOfColumnNumber. For example, with range 1000, 100
                                // numbers by row 199 and 10 percent: 1000 - 199 + 100 = 901, so n
                                // becomes 90.
                                if (counter >= 100)
                                {
                                    counter = 0;
                                    n = GetNumberOfCells(range - currentRow + numberOfColumnNumber);
                                }
                            }
                            // AddData keeps col and rows in best-first order, cut to n entries
                            // plus any ties with the n-th entry.
                            AddData(o, currentRow, col, rows, n);
                        }
                    }
                }
            }
        }
        else
        {
            // Without cheap enumeration, every row in the range is read, empty ones included; the
            // null test below then drops them.
            int cnt = (endRow + 1);
            for (int currentRow = startRow; currentRow < cnt; currentRow++)
            {
                //SkipContent
                if (hasExcludedRows)
                {
                    int index = Array.BinarySearch(includedRows, excludedIndex, includedLength, currentRow);
                    if (index >= 0)
                    {
                        ++excludedIndex;
                        --includedLength;
                        if (includedLength == 0)
                            hasExcludedRows = false;
                        continue;
                    }
                }


                o = model.GetValue(currentRow, column);

                if (o != null && CalcConvert.IsNumber(o))
                {
                    if (useOptimized)
                    {
                        if (optimizedStyle is IStyleCompositor)
                            renderer = ((IStyleCompositor)optimizedStyle).GetCompositeInfo(currentRow, column, 0, st, arrangeMode).Renderer;
                        else
                            renderer = optimizedStyle.GetCompositeInfo(currentRow, column, (currentRow % altRowCount), st).Renderer;
                    }
                    else
                        renderer = style.GetCompositeInfo(currentRow, column, (currentRow % altRowCount), st).Renderer;
                    
                    // Uses the same counting rule as the enumerated scan above, including the
                    // percent recount every 100 numbers.
                    if (ConditionalFormattingUtils.TryMaskPasswordValue(ref o, renderer) || CalcConvert.IsNumber(o))
                    {
                        if (isPercent)
                        {
                            numberOfColumnNumber++;
                            counter++;
                            if (counter >= 100)
                            {
                                counter = 0;
                                n = GetNumberOfCells(range - currentRow + numberOfColumnNumber);
                            }
                        }
                        AddData(o, currentRow, col, rows, n);
                    }
                }

            }
        }

        // The enumeration setting changed before the scan is put back before any result is
        // returned.
        if (needReset)
            valueModel.ExcludeContents = prevContent;

        // No numeric value was found, so no rows are returned.
        if (col.Count == 0)
            return null;

        List<int> filteredRow = new List<int>();

        if (isPercent)
        {
            // The final count is based on the numeric cells actually seen, not on the row range.
            // For example, 10 percent of 37 numbers gives 3; if col holds more than 3 entries,
            // col[2] is the cutoff and rows after its last tie are dropped.
            n = GetNumberOfCells(numberOfColumnNumber);
            if (col.Count > n)
            {
                double val = col[n - 1]; //required for top/bottom64.xlsx
                this.BaseValue =val;

                //includes data equal to this val.
                int upperLimitUsed = col.Count;
                // When the last entry already equals the cutoff, every entry past n is a tie and
                // nothing is removed. Only rows is trimmed, because col is not read again on this
                // path.
                if (val != col[upperLimitUsed - 1])
                {
                    for (int i = n; i < upperLimitUsed; i++)
                    {
                        if (val != col[i])
                        {
                            rows.RemoveRange(i, (upperLimitUsed) - i);
                            break;
                        }
                    }
                }
            }
            else
                this.BaseValue = col[col.Count - 1];

            // Model rows are converted back to view rows for the result.
            foreach (int row in rows)
                filteredRow.Add(this.OwnerSheet.GetViewRowFromModelRow(row));
        }
        else
        {
            // col is in best-first order, so its last entry is the cutoff: the smallest included
            // value for top filters and the largest for bottom filters.
            this.BaseValue = col[col.Count - 1];

            for (int i = 0, cnt = col.Count; i < cnt; i++)
                filteredRow.Add(this.OwnerSheet.GetViewRowFromModelRow(rows[i]));
        }

        if (filteredRow.Count > 0)
        {
            int[] arr = filteredRow.ToArray();
            // Sorted only when the sheet maps rows; otherwise the rows stay in the value order
            // AddData built.
            if (this.OwnerSheet.HasMappedRow)
                Array.Sort(arr);
            return arr;
        }

        return null;
    }

    /// <summary>
    /// Returns every row in the range that holds a qualifying number, for when the rank covers the
    /// whole range. excludedRows is the caller's sorted skip list, already in model rows. BaseValue
    /// ends as the smallest value for top filters or the largest for bottom filters.
    /// </summary>
    private int[] Fallback(int column, int[] excludedRows, int startRow, int endRow, bool arrangeMode)
    {
        List<int> filteredRow = new List<int>();

        ISheetDataModel model = this.OwnerSheet.DataModel;

        IOptimizedEnumerationSupport7 valueModel = model as IOptimizedEnumerationSupport7;
        bool needReset = valueModel != null;
        ExcludeContents prevContent;
        if (needReset)
        {
            prevContent = valueModel.ExcludeContents;
            valueModel.ExcludeContents = ExcludeContents.Formula | ExcludeContents.Tag | ExcludeContents.Note;
        }
        else
            prevContent = ExcludeContents.None;

        IOptimizedEnumerationSupport2 optimModel = model as IOptimizedEnumerationSupport2;

        ISheetStyleModel style = this.OwnerSheet.StyleModel;
        IOptimizedFilterStyleModel optimizedStyle = style as IOptimizedFilterStyleModel;
        bool useOptimized = optimizedStyle != null;
        int altRowCount = style.AltRowCount;
        IRenderer renderer;
        StyleInfo st = new StyleInfo();

        // A null skip list means no rows are skipped.
        bool hasExcludedRows = excludedRows != null;
        int excludedIndex = 0;
        int includedLength = (hasExcludedRows) ? excludedRows.Length : 0;

        double tmpValue = 0d;
        // BaseValue starts at the far end of the double range so the first number replaces it. If
        // no row qualifies, it stays at double.MaxValue or double.MinValue.
        this.BaseValue = (this.isDescending) ? double.MaxValue : double.MinValue;
        if (optimModel != null)
        {
            int currentRow = startRow - 1;

            while (true)
            {
                currentRow = optimModel.NextNonEmptyRow(currentRow);
                if (currentRow <= -1 || currentRow > endRow)
                    break;

                //SkipContent
                if (hasExcludedRows)
                {
                    int index = Array.BinarySearch(excludedRows, excludedIndex, includedLength, currentRow);
                    if (index >= 0)
                    {
                        ++excludedIndex;
                        --includedLength;
                        if (includedLength == 0)
                            hasExcludedRows = false;
                        continue;
                    }
                }

                object o = model.GetValue(currentRow, column);

                // There is no separate null test here; only values that CalcConvert.IsNumber
                // accepts go on.
                if (CalcConvert.IsNumber(o))
                {
                    if (useOptimized)
                    {
                        if (optimizedStyle is IStyleCompositor)
                            renderer = ((IStyleCompositor)optimizedStyle).GetCompositeInfo(currentRow, column, currentRow % altRowCount, st, arrangeMode).Renderer;
                        else
                            renderer = optimizedStyle.GetCompositeInfo(currentRow, column, currentRow % altRowCount, st).Renderer;
                    }
                    else
                        renderer = style.GetCompositeInfo(currentRow, column, currentRow % altRowCount, st).Renderer;

                    if (ConditionalFormattingUtils.TryMaskPasswordValue(ref o, renderer) || CalcConvert.IsNumber(o))
                    {
                        // A value that TryConvert cannot turn into a double still adds its row but
                        // leaves BaseValue unchanged.
                        if (CalcConvert.TryConvert(o, ref tmpValue))
                        {
                            // BaseValue tracks the minimum for top filters and the maximum for
                            // bottom filters. For example, values 4, 9 and 2 leave 2 for top and 9
                            // for bottom.
                            if ((this.isDescending && this.BaseValue > tmpValue) || (!this.isDescending && this.BaseValue < tmpValue))
                                this.BaseValue = tmpValue;
                        }

                        filteredRow.Add(this.OwnerSheet.GetViewRowFromModelRow(currentRow));
                    }
                }
            }
        }
        else
        {
            // Reads every row from startRow to endRow inclusive, using the same skip window as the
            // enumerated loop.
            for (int currentRow = startRow; currentRow <= endRow; currentRow++)
            {
                //SkipContent
                if (hasExcludedRows)
                {
                    int index = Array.BinarySearch(excludedRows, excludedIndex, includedLength, currentRow);
                    if (index >= 0)
                    {
                        ++excludedIndex;
                        --includedLength;
                        if (includedLength == 0)
                            hasExcludedRows = false;
                        continue;
                    }
                }

                object o = model.GetValue(currentRow, column);

                if (CalcConvert.IsNumber(o))
                {
                    if (useOptimized)
                    {
                        if (optimizedStyle is IStyleCompositor)
                            renderer = ((IStyleCompositor)optimizedStyle).GetCompositeInfo(currentRow, column, currentRow % altRowCount, st, arrangeMode).Renderer;
                        else
                            renderer = optimizedStyle.GetCompositeInfo(currentRow, column, currentRow % altRowCount, st).Renderer;
                    }
                    else
                        renderer = style.GetCompositeInfo(currentRow, column, currentRow % altRowCount, st).Renderer;

                    if (ConditionalFormattingUtils.TryMaskPasswordValue(ref o, renderer) || CalcConvert.IsNumber(o))
                    {
                        if (CalcConvert.TryConvert(o, ref tmpValue))
                        {
                            if ((this.isDescending && this.BaseValue > tmpValue) || (!this.isDescending && this.BaseValue < tmpValue))
                                this.BaseValue = tmpValue;
                        }

                        filteredRow.Add(this.OwnerSheet.GetViewRowFromModelRow(currentRow));
                    }
                }
            }
        }

        if (needReset)
            valueModel.ExcludeContents = prevContent;

        if (filteredRow.Count > 0)
        {
            int[] arr = filteredRow.ToArray();
            // Sorted only under row mapping. Unmapped rows are already ascending, since both loops
            // walk rows upward.
            if (this.OwnerSheet.HasMappedRow)
                Array.Sort(arr);
            return arr;
        }

        return null;
    }

    /// <summary>
    /// Selects the top or bottom num values with quickselect over an index array instead of keeping
    /// a sorted list, then widens the selection to every tie of the boundary value. Each value that
    /// CalcConvert.TryConvert turns into a double is collected first, together with its model row.
    /// </summary>
    private int[] GetTopBottomValueOptimized(SheetView sheet, IOptimizedEnumerationSupport2 optimModel, int column, int[] excludedRows, int startRow, int endRow, bool arrangeMode)
    {
        ISheetDataModel data = sheet.DataModel;
        ISheetStyleModel style = sheet.StyleModel;
        IOptimizedFilterStyleModel optimizedStyle = style as IOptimizedFilterStyleModel;
        bool useOptimized = optimizedStyle != null;
        int altRowCount = style.AltRowCount;
        IRenderer renderer;
        StyleInfo st = new StyleInfo();
        List<double> col = new List<double>();
        // rows grows by doubling from 16, so the 17th value resizes it to 32. col and rows share
        // the same index.
        int[] rows = new int[16];
        int rowCount = 0;

        double v = 0d;
        int currentRow = startRow - 1;

        bool hasExcludedRows = excludedRows != null;
        int excludedIndex = 0;
        int includedLength = (hasExcludedRows) ? excludedRows.Length : 0;

        while (true)
        {
            currentRow = optimModel.NextNonEmptyRow(currentRow);
            if (currentRow <= -1 || currentRow > endRow)
                break;

            //SkipContent
            if (hasExcludedRows)
            {
                int index = Array.BinarySearch(excludedRows, excludedIndex, includedLength, currentRow);
                if (index >= 0)
                {
                    ++excludedIndex;
                    --includedLength;
                    if (includedLength == 0)
                        hasExcludedRows = false;
                    continue;
                }
            }

            if (useOptimized)
            {
                if (optimizedStyle is IStyleCompositor)
                    renderer = ((IStyleCompositor)optimizedStyle).GetCompositeInfo(currentRow, column, currentRow % altRowCount, st, arrangeMode).Renderer;
                else
                    renderer = optimizedStyle.GetCompositeInfo(currentRow, column, currentRow % altRowCount, st).Renderer;
            }
            else
                renderer = style.GetCompositeInfo(currentRow, column, currentRow % altRowCount, st).Renderer;

            object value = data.GetValue(currentRow, column);
            // The masking result is ignored here; a value is kept whenever it converts. The
            // renderer is fetched for every non-empty row that is not skipped.
            ConditionalFormattingUtils.TryMaskPasswordValue(ref value, renderer);

            if (CalcConvert.TryConvert(value, ref v))
            {
                col.Add(v);
                if (rowCount == rows.Length)
                    Array.Resize(ref rows, rowCount << 1);

                rows[rowCount] = currentRow;
                rowCount++;
            }
        }

        if (rowCount == 0)
            return null;

        // tempCol is a permutation of indices into col and rows. Partitioning moves only these
        // indices, so col and rows stay aligned.
        int[] tempCol = new int[rowCount];
        for (int i = 0; i < rowCount; i++)
            tempCol[i] = i;

        int count, thresh;
        int start, end;


        // In percent mode the count comes from the number of collected values, so 25 percent of 10
        // values gives 2.
        int num = (isPercent) ? GetNumberOfCells(rowCount) : this.rank;
        if (num < rowCount)
        {
            //get top-num
            //get bottom-num
            int left = 0;
            int right = rowCount - 1;

            count = num - 1;
            // thresh is the boundary slot in ascending order. For top filters the num largest fill
            // the last num slots, from rowCount - num; for bottom filters the boundary is slot num
            // - 1. For example, top 3 of 10 values gives thresh 7.
            thresh = (this.isDescending) ? (rowCount - num) : (num - 1);
            do
            {
                //Partition
                int i = left;
                int j = right;
                // Each pass partitions tempCol[left..right] around the value at left, filling
                // holes from both ends. Afterwards, entries before i are at most pv, entries after
                // it are at least pv, and the pivot index sits at i.
                int pi = tempCol[i];
                double pv = col[pi];

                while (i < j)
                {
                    // Values equal to the pivot may stay on either side, which is why ties are
                    // gathered again after selection.
                    while (i < j && col[tempCol[j]] >= pv)
                        j--;
                    if (i == j)
                        break;

                    tempCol[i] = tempCol[j];
                    i++;

                    while (i < j && col[tempCol[i]] <= pv)
                        i++;
                    if (i == j)
                        break;

                    tempCol[j] = tempCol[i];
                    j--;
                }

                tempCol[i] = pi;

                // Each pass keeps only the side that holds slot thresh. For bottom filters the
                // loop also stops as soon as the pivot lands exactly on it.
                if (this.isDescending)
                {
                    if (i < thresh)
                        left = i + 1;
                    else if (j < thresh)
                        break;
                    else
                        right = i - 1;
                }
                else
                {
                    if (i > thresh)
                        right = i - 1;
                    else if (i < thresh)
                        left = i + 1;
                    else
                        break;

                }
            } while (left < right);

            if (this.isDescending)
            {
                // For top filters the boundary value sits at slot rowCount - num. The first loop
                // steps past ties right below it, and the second gathers any other ties further
                // down into the slots below start. For example, with 1, 5, 5, 8, 9 and num 3, the
                // boundary is 5 and start ends at 1, keeping 5, 5, 8 and 9.
                int index = tempCol.Length - num;
                double value = col[tempCol[index]];
                index--; //same data exist
                for (; index > 0 && col[tempCol[index]] == value; index--) ;

                start = index;

                for (; index >= 0; index--)
                {
                    if (col[tempCol[index]] == value)
                    {
                        tempCol[start] = tempCol[index];
                        start--;
                    }
                }
                start++;
                end = tempCol.Length - 1;

                this.BaseValue = value;
            }
            else
            {
                // For bottom filters the boundary is the num-th smallest value at slot num - 1.
                // end moves past ties that follow it, and later ties are moved up behind them. For
                // example, with 2, 4, 4, 7 and num 2, the boundary is 4 and slots 0 to 2 are kept.
                double value = col[tempCol[count]];

                end = num;

                //same data exist
                for (; end < tempCol.Length && col[tempCol[end]] == value; end++) ;

                for (int i = end + 1; i < tempCol.Length; i++)
                {
                    if (col[tempCol[i]] == value)
                    {
                        tempCol[end] = tempCol[i];
                        end++;
                    }
                }

                start = 0;
                end--;
                this.BaseValue = value;
            }
        }
        else
        {
            // When num reaches the value count, every row is kept. col is sorted only to read
            // BaseValue (its smallest entry for top filters, its largest for bottom ones), and
            // rows are still chosen through the unchanged tempCol.
            start = 0;
            end = rowCount - 1;

            col.Sort();
            this.BaseValue = (this.isDescending) ? col[start] : col[end];
        }

        int[] filteredRows = new int[end - start + 1];
        if (sheet.HasMappedRow)
        {
            for (int i = start; i <= end; i++)
                filteredRows[i - start] = sheet.GetViewRowFromModelRow(rows[tempCol[i]]);
        }
        else
        {
            for (int i = start; i <= end; i++)
                filteredRows[i - start] = rows[tempCol[i]];
        }
        // The result is sorted ascending whether or not rows were mapped.
        Array.Sort(filteredRows);

        return filteredRows;
    }

    /// <summary>
    /// Turns rank into a cell count, rounding down with a minimum of 1. For example, rank 10 on 25
    /// cells gives 2, on 5 cells gives 1, and rank 100 or more gives the total.
    /// </summary>
    private int GetNumberOfCells(int total)
    {
        if (rank < 100)
            return (int)Math.Floor(Math.Max((double)rank / 100 * total, 1));
        else
            return total;
    }

    /// <summary>
    /// Inserts one value and its row into col and rows, kept in comparer order (largest first for
    /// top filters, smallest first for bottom). The lists are then cut back to n entries plus any
    /// ties with the n-th.
    /// </summary>
    private void AddData(object o, int row, List<double> col, List<int> rows, int n)
    {
        double dd;
        // Dates become OLE Automation day numbers and time spans become total days, so they rank
        // on the same scale as plain numbers. A DateTimeOffset uses its DateTime part.
        if (o is DateTime)
            dd = ((DateTime)o).ToOADate();
        else if (o is DateTimeOffset)
            dd = ((DateTimeOffset)o).DateTime.ToOADate();
        else if (o is System.TimeSpan)
            dd = ((TimeSpan)o).TotalDays;
        else
            dd = Convert.ToDouble(o);

        if (this.comparerTop10 == null)
        {
            if (isDescending)
                this.comparerTop10 = new DescendingComparer();
            else
                this.comparerTop10 = new AscendingComparer();
        }

        // With the comparer, BinarySearch finds where dd belongs in best-first order. A negative
        // result is the bitwise complement of the insertion point.
        int result = col.BinarySearch(dd , comparerTop10);
        int count = col.Count;

        if (result < 0)
        {
            result = ~result;
            // A value that would go after the last entry is added only while fewer than n are held
            // or when it ties the last entry. A value that fits earlier is always inserted, and
            // any overflow is trimmed below.
            if ((result < count) ||
                ((result == count) && (count < n || dd == col[count - 1])))
            {
                col.Insert(result, dd);
                rows.Insert(result, row);
            }
            else
                return;
        }
        else
        {
            // An equal value is already present, so inserting at its index keeps the new value
            // next to its ties.
            col.Insert(result, dd);
            rows.Insert(result, row);
        }


        count = col.Count;
        // Keeps the first n entries and any that equal the n-th. For example, n 3 and [9, 8, 7, 7,
        // 5] become [9, 8, 7, 7].
        if (count > n)
        {
            dd = col[n - 1];
            if (dd != col[count - 1])
            {
                for (int i = n; i < count; i++)
                {
                    if (dd != col[i])
                    {
                        col.RemoveRange(i, count - i);
                        rows.RemoveRange(i, count - i);
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Determines whether [is show in drop down list] [the specified column].
    /// </summary>
    /// <param name="column">The column.</param>
    /// <param name="filteredRows">The filtered rows.</param>
    /// <returns>
    /// 	<c>true</c> if [is show in drop down list] [the specified column]; otherwise, <c>false</c>.
    /// </returns>
    public override bool ShowInDropDown(int column, int[] filteredRows)
    {
        // Every instance is listed in the drop-down, whatever the column or the filtered rows.
        return true;
    }
    // --------------------------------------------------------------------------
    /// <summary>
    /// Gets the label, which appears on AutoFilter, of item.
    /// </summary>
    /// <value>The displayed label of the item.</value>
    public string Label
    {
        get
        {
            // The label text is picked by direction from the localized resources.
            if (isDescending)
                return LocalizedStrings.GetString("Top10Filter.byTop");
            else
                return LocalizedStrings.GetString("Top10Filter.byBottom");
        }
    }
    // --------------------------------------------------------------------------
    /// <summary>
    /// Gets or sets the object value.
    /// </summary>
    /// <value>The object value.</value>
    public object ObjectValue
    {
        get
        {
            return this.rank.ToString();
        }
        // Accepts a positive number through CalcConvert.ToInt, or a string that int.TryParse reads
        // as a positive integer. Anything else leaves the rank unchanged without an error.
        set
        {
            int val = 0;
            if (CalcConvert.IsNumber(value))
            {
                val = CalcConvert.ToInt(value);
                if (val > 0)
                {
                    this.rank = val;
                    return;
                }
            }
            if (value is string)
            {
                if (int.TryParse(value.ToString(), out val))
                {
                    if (val > 0)
                       this.rank = val;
                }
            }
        }
    }

    /// <summary>
    /// Gets a value indicating whether [is object value editable].
    /// </summary>
    /// <value>
    /// 	<c>true</c> if [is object value editable]; otherwise, <c>false</c>.
    /// </value>
    public bool IsObjectValueEditable
    {
        get
        {
            return true;
        }
    }
    // --------------------------------------------------------------------------
    /// <summary>
    /// Creates a new object that is a copy of the current instance.
    /// </summary>
    public object Clone()
    {
        // The copy is a Top10FilterItem built from the direction, rank and percent flag, with the
        // last computed cutoff copied into Top10BaseValue.
        Top10FilterItem item = new Top10FilterItem(this.isDescending, this.rank, this.isPercent);
        item.Top10BaseValue = this.BaseValue;
        return item;
    }

    /// <summary>
    /// With these defaults, the private constructor yields a top filter of 10 rows, counted by rows
    /// rather than percent.
    /// </summary>
    private bool isDescending = true;

    private int rank = 10;

    /// <summary>
    /// Leaves the field defaults in place; the public constructor chains here before applying its
    /// arguments.
    /// </summary>
    private Top10FilterItemCore()
        : base()
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="Top10FilterItemCore"/> class.
    /// </summary>
    public Top10FilterItemCore(bool isDescending, int rank, bool isPercent) : this()
    {
        this.isDescending = isDescending;
        // Assigned through Rank, so a zero or negative rank throws ArgumentOutOfRangeException.
        this.Rank = rank;
        this.isPercent = isPercent;
    }

    internal override bool IsSpecialItem()
    {
        return true;
    }

    /// <summary>
    /// Flips the order to smallest first for bottom filters by overriding CompareValues.
    /// </summary>
    private class AscendingComparer : DescendingComparer
    {
        internal override int CompareValues(double x, double y)
        {
            return x.CompareTo(y);
        }
    }

    /// <summary>
    /// Orders doubles largest first. Compare forwards to the virtual CompareValues so a subclass
    /// can reverse the order, and AddData uses this class for top filters.
    /// </summary>
    private class DescendingComparer : IComparer<double>
    {
        public static readonly DescendingComparer Instance = new DescendingComparer();
        #region IComparer Members

        public int Compare(double x, double y)
        {
            return CompareValues(x, y);
        }

        #endregion

        internal virtual int CompareValues(double x, double y)
        {
            // Comparing y to x puts larger values first; for example, 9 sorts before 4.
            return y.CompareTo(x);
        }
    }
}

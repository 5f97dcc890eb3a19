/*
 * Implements a top-N or top-percent filter on one sheet column. It reads the numeric cells in a
 * row range, keeps the rows whose values rank within the configured count, and returns their row
 * indexes sorted. The highest values are kept when IsDescending is set and the lowest otherwise,
 * and the cutoff value is recorded in baseValue. The public Filter overloads chain into the
 * four-argument Filter, which first builds a sorted list of rows to skip. It then takes one of
 * three paths: FilterNumericRows when the rank covers every row, SelectRankedRows (a partial
 * quickselect) when the data model reports few enough non-empty rows, or an incremental sorted
 * list built by AddStatisticValue. Every path keeps rows tied with the cutoff value, and the
 * rule's settings round-trip through XML elements.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Xml;
using System.Collections.Generic;
using System.Windows.Forms;
using FarPoint.Win;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Model;
using FarPoint.CalcEngine;

#region Top10FilterRule
/// <summary>
/// Filter rule that keeps the top or bottom Rank values, or the top or bottom Rank percent, of a
/// column. Defaults are descending with a rank of 10. Rank can never be zero or negative, so the
/// counts derived from it are at least 1.
/// </summary>
[Serializable] 
internal class Top10FilterRule : BaseFilterItem, IFilterListItem, IFilterItem, ICloneable, IIntegerFilterB, IIntegerFilterA
{
    /// <summary>
    /// Cutoff value found by the last Filter run: the least extreme value that still passed. It is
    /// internal, so it can be read outside the filter methods.
    /// </summary>
    internal double baseValue;
    private bool displayAtTopOfList;
    /// <summary>
    /// Lazily built ordering for AddStatisticValue; it keeps the sorted list best-first, so
    /// trimming always removes values from the tail.
    /// </summary>
    [NonSerialized]
    private DescendingComparer comparer;
    private bool isPercent;

    /// <summary>
    /// Equal only to a Top10FilterItem whose base fields match and whose IsDescending, IsPercent
    /// and Rank all match this rule.
    /// </summary>
    public override bool Equals(object obj)
    {
        if (!(obj is Top10FilterItem))
        {
            return false;
        }
        if (!base.Equals(obj))
        {
            return false;
        }
        Top10FilterItem item = (Top10FilterItem)obj;
        return this.IsDescending == item.IsDescending && this.IsPercent == item.IsPercent && this.Rank == item.Rank;

    }
    
    /// <summary>
    /// Uses the base hash only, so the rank settings compared in Equals do not contribute to it.
    /// </summary>
    public override int GetHashCode()
    {
        return base.GetHashCode();
    }

    /// <summary>
    /// Reads the settings that Serialize writes, after the base class has read its own part; an
    /// empty element leaves the defaults in place.
    /// </summary>
    public override bool Deserialize(XmlNodeReader reader)
    {
        bool flag = base.Deserialize(reader);
        if (flag && !reader.IsEmptyElement)
        {
            // Each flag marks which child element is open, so the next text node is routed to the
            // right field; flag12 marks the closing Top10Filter tag that ends the loop.
            bool flag2 = true;
            bool flag3 = false;
            bool flag7 = false;
            bool flag8 = false;
            bool flag9 = false;
            bool flag10 = false;
            bool flag11 = false;
            bool flag12 = false;
            while (true)
            {
                if (flag2 && !reader.Read())
                {
                    break;
                }
                flag2 = true;
                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                        // The element names must match those written by Serialize exactly; any
                        // other element is passed over without effect.
                        if (reader.Name.Equals("Top10Filter"))
                        {
                            flag3 = true;
                        }
                        else if (reader.Name.Equals("displayAtTopOfList"))
                        {
                            flag7 = true;
                        }
                        else if (reader.Name.Equals("isDescending"))
                        {
                            flag8 = true;
                        }
                        else if (reader.Name.Equals("isPercent"))
                        {
                            flag9 = true;
                        }
                        else if (reader.Name.Equals("rank"))
                        {
                            flag10 = true;
                        }
                        else if (reader.Name.Equals("baseValue"))
                        {
                            flag11 = true;
                        }
                        break;

                    case XmlNodeType.Text:
                        if (flag7)
                        {
                            // Text is lower-cased because bool.ToString in Serialize writes "True"
                            // or "False", while XmlConvert.ToBoolean accepts only the lower-case
                            // forms (or 1 and 0).
                            this.displayAtTopOfList = XmlConvert.ToBoolean(reader.Value.ToLower(CultureInfo.InvariantCulture));
                        }
                        else if (flag8)
                        {
                            // Going through the IsDescending setter also clears the cached
                            // comparer, so a later AddStatisticValue call builds one that matches
                            // the loaded order.
                            this.IsDescending = XmlConvert.ToBoolean(reader.Value.ToLower(CultureInfo.InvariantCulture));
                        }
                        else if (flag9)
                        {
                            this.IsPercent = XmlConvert.ToBoolean(reader.Value.ToLower(CultureInfo.InvariantCulture));
                        }
                        else if (flag10)
                        {
                            this.rank = XmlConvert.ToInt32(reader.Value.ToLower(CultureInfo.InvariantCulture));
                        }
                        else if (flag11)
                        {
                            this.baseValue = XmlConvert.ToInt32(reader.Value.ToLower(CultureInfo.InvariantCulture));
                        }
                        break;
                    // Closing a child element clears its flag, so text outside it is not assigned
                    // to that field.
                    case XmlNodeType.EndElement:
                        if (flag3 && reader.Name.Equals("Top10Filter"))
                        {
                            flag12 = true;

                        }
                        else if (flag7 && reader.Name.Equals("displayAtTopOfList"))
                        {
                            flag7 = false;
                        }
                        else if (flag8 && reader.Name.Equals("isDescending"))
                        {
                            flag8 = false;
                        }
                        else if (flag9 && reader.Name.Equals("isPercent"))
                        {
                            flag9 = false;
                        }
                        else if (flag10 && reader.Name.Equals("rank"))
                        {
                            flag10 = false;
                        }
                        else if (flag11 && reader.Name.Equals("baseValue"))
                        {
                            flag11 = false;
                        }
                        break;
                }

                // Stops at the end of this rule's own element, leaving the reader positioned for
                // whatever follows.
                if (flag12)
                {
                    break;
                }

            }
        }
        return flag;
    }

    /// <summary>
    /// Writes nothing of its own unless the base class serialized successfully, and returns the
    /// base result either way.
    /// </summary>
    public override bool Serialize(XmlTextWriter writer)
    {
        bool flag = base.Serialize(writer);
        if (flag)
        {
            // All values are written with the invariant culture so the XML reads back the same on
            // any locale.
            writer.WriteStartElement("Top10Filter");
            writer.WriteElementString("displayAtTopOfList", displayAtTopOfList.ToString(CultureInfo.InvariantCulture));
            writer.WriteElementString("isDescending", IsDescending.ToString(CultureInfo.InvariantCulture));
            writer.WriteElementString("isPercent", IsPercent.ToString(CultureInfo.InvariantCulture));
            writer.WriteElementString("rank", Rank.ToString(CultureInfo.InvariantCulture));
            writer.WriteElementString("baseValue", Rank.ToString(CultureInfo.InvariantCulture));
            writer.WriteEndElement();

        }

        return flag;
    }

    public override string DisplayName
    {
        get
        {
            return ResourceStrings3.GetString("DisplayName.Top10Filter");
        }
    }


    /// <summary>
    /// Plain stored flag; it is kept through Serialize and Deserialize but is not used by the
    /// filtering code.
    /// </summary>
    public override bool DisplayAtTopOfList
    {
        get
        {
            return this.displayAtTopOfList;
        }
        set
        {
            this.displayAtTopOfList = value;
        }
    }

    /// <summary>
    /// Negative start and end indexes mean the whole sheet, from row 0 to RowCount - 1.
    /// </summary>
    public override int[] Filter(int col)
    {
        return ((IIntegerFilterB)this).Filter(col, -1, -1);
    }

    int[] IIntegerFilterB.Filter(int col, int startIndex, int endIndex)
    {
        return ((IIntegerFilterA)this).Filter(col, startIndex, endIndex, false);
    }

    /// <summary>
    /// Returns the row indexes that pass the filter in the given column, sorted ascending, or null
    /// when there is no sheet, no valid range or no matching numeric value.
    /// </summary>
    int[] IIntegerFilterA.Filter(int col, int startIndex, int endIndex, bool isSkipPreRenderer)
    {

        if (this.sheetView == null)
        {
            return null;
        }
        // Rows that will be skipped are gathered into m: those listed in the row filter's
        // UnfilteredRows and, in some cases, the frozen rows.
        IRowFilter filter = this.sheetView.RowFilter;
        // True only when the row filter supports frozen rows, is set not to filter them, and the
        // sheet has leading or trailing frozen rows; in that case those rows are added to the skip
        // list.
        bool flag = ((filter != null) && (filter is IRowFilterFrozenSupport)) && ((!((IRowFilterFrozenSupport)filter).FilterFrozenRows && ((this.sheetView.FrozenRowCount > 0) || (this.sheetView.FrozenTrailingRowCount > 0))));
        int[] m = ((filter != null) ? filter.UnfilteredRows : null) ?? new int[0];
        // With a start of -1 and an end of -1 on a 50-row sheet, the range becomes rows 0 to 49
        // and count is 50.
        if (startIndex < 0)
        {
            startIndex = 0;
        }
        if (endIndex < 0)
        {
            endIndex = this.sheetView.RowCount - 1;
        }
        // An empty sheet gives an endIndex of -1, and a reversed range is rejected the same way.
        if (((endIndex < 0) || (endIndex < startIndex)))
        {
            return null;
        }
        int count = endIndex - startIndex + 1;
        // handled means a skip list exists and each scanned row must be binary-searched in it.
        bool handled = flag || (m.Length > 0);
        if (flag)
        {
            // Sorting comes before the union with the frozen rows in range: leading frozen rows
            // from startIndex up to FrozenRowCount - 1, and trailing ones from RowCount -
            // FrozenTrailingRowCount to endIndex.
            Array.Sort(m);
            List<int> data = new List<int>();
            for (int i = startIndex; i < this.sheetView.FrozenRowCount; i++)
            {
                data.Add(i);
            }
            int num3 = this.sheetView.RowCount - this.sheetView.FrozenTrailingRowCount;
            for (int j = num3; j < endIndex + 1; j++)
            {
                data.Add(j);
            }
            m = ArrayHelper2.Union(m, data.ToArray());
        }

        int[] destinationArray = new int[m.Length];
        // When HasHorizontalGridLines is true, the skip rows are treated as view rows and mapped
        // to model rows. Otherwise the ints are copied unchanged; the byte count is Length << 2
        // because each int is four bytes.
        if (this.sheetView.HasHorizontalGridLines)
        {
            for (int k = 0; k < destinationArray.Length; k++)
            {
                destinationArray[k] = this.sheetView.GetModelRowFromViewRow(m[k]);
            }
        }
        else
        {
            Buffer.BlockCopy(m, 0, destinationArray, 0, destinationArray.Length << 2);
        }
        // The scans below binary-search this array, which needs ascending order.
        Array.Sort(destinationArray);

        // If the rank covers every row in the range, no ranking is needed. For example, Rank 10
        // with count 8, or a percent of 100 or more, returns every numeric row.
        if ((!this.IsPercent && this.Rank >= count) ||
            (this.IsPercent && this.Rank >= 100))
        {
            return FilterNumericRows(col, (handled ? destinationArray : null), startIndex, endIndex, isSkipPreRenderer);
        }

        ISheetStyleModel styleModel = sheetView.StyleModel;
        IOptimizedFilterStyleModel optimizedFilterModel = styleModel as IOptimizedFilterStyleModel;
        bool flag8 = optimizedFilterModel != null;
        // Alternating-row index base for the style lookups below; it is zero when
        // isSkipPreRenderer is set.
        int num7 = isSkipPreRenderer ? 0 : styleModel.AltRowCount;
        StyleInfo styleInfo = new StyleInfo();

        ISheetDataModel dataModel = sheetView.DataModel;
        IOptimizedEnumerationSupport2 enumerationSupport = dataModel as IOptimizedEnumerationSupport2;
        IOptimizedEnumerationSupport7 support4 = dataModel as IOptimizedEnumerationSupport7;
        bool enumerateFactor = (support4 != null);

        // During the scan, the data model is told to leave formulas, tags and notes out of
        // enumeration. The previous setting is saved so it can be restored before each return that
        // follows.
        ExcludeContents excludeContents;
        if (enumerateFactor)
        {
            excludeContents = support4.ExcludeContents;
            support4.ExcludeContents = ExcludeContents.Formula | ExcludeContents.Tag | ExcludeContents.Note;
        }
        else
        {
            excludeContents = ExcludeContents.None;
        }

        // SelectRankedRows is used when the model's non-empty row count is below 0x100000. If it
        // is not, the count is measured again from the first non-empty row before deciding.
        INonEmptyCells celles = dataModel as INonEmptyCells;
        bool flag13 = celles != null;
        if (flag13)
        {
            int num9 = celles.NonEmptyRowCount;
            flag13 = num9 < 0x100000;
            if (!flag13)
            {
                num9 -= enumerationSupport.NextNonEmptyRow(-1);
                flag13 = num9 < 0x100000;
            }
        }
        // The fast path returns at once, so the saved ExcludeContents value has to be restored
        // here as well as at the end.
        if (flag13)
        {
            int[] o = SelectRankedRows(this.sheetView, enumerationSupport, col, (handled ? destinationArray : null), startIndex, endIndex, isSkipPreRenderer);
            if (enumerateFactor)
            {
                support4.ExcludeContents = excludeContents;
            }
            return o;
        }
        object obj2 = null;
        int num10 = 0;
        // num10 is how many values to keep. With IsPercent, Rank 25 and count 40, it is floor(0.25
        // * 40) = 10.
        if (this.IsPercent)
        {
            num10 = this.GetPercentCount(count);
        }
        else
        {
            num10 = this.Rank;
        }
        // list holds the kept values in comparer order, and list2 holds their model rows at the
        // same positions.
        List<double> list = new List<double>();
        List<int> list2 = new List<int>();
        int num11 = 0;
        int recalcCounter = 0;
        int num12 = 0;
        int length = destinationArray.Length;
        // Sparse models are walked through NextNonEmptyRow; other models are read row by row in
        // the loop below.
        if (enumerationSupport != null)
        {
            int num14 = startIndex - 1;
            while (true)
            {
                num14 = enumerationSupport.NextNonEmptyRow(num14);
                if ((num14 <= -1) || (num14 > endIndex))
                {
                    break;
                }
                // num12 and length shrink the search window as skip rows are passed. Since rows
                // are visited in ascending order, no earlier entry can match again, and the search
                // stops once all skip rows are used.
                if (handled)
                {
                    int modelRow = Array.BinarySearch(destinationArray, num12, length, num14);
                    if (modelRow >= 0)
                    {
                        num12++;
                        length--;
                        if (length == 0)
                        {
                            handled = false;
                        }
                        continue;
                    }
                }

                obj2 = dataModel.GetValue(num14, col);
                if (obj2 != null)
                {
                    IRenderer renderer = null;
                    // A composite style source gets index 0 and the isSkipPreRenderer flag; the
                    // other style models get the row modulo the alternating-row count.
                    if (CalcConvert.IsNumber(obj2))
                    {
                        if (flag8)
                        {
                            if (optimizedFilterModel is ICompositeStyleSource)
                            {
                                renderer = ((ICompositeStyleSource)optimizedFilterModel).GetCompositeInfo(num14, col, 0, styleInfo, isSkipPreRenderer).Renderer;
                            }
                            else
                            {
                                renderer = optimizedFilterModel.GetCompositeInfo(num14, col, num14 % num7, styleInfo).Renderer;
                            }
                        }
                        else
                        {
                            renderer = styleModel.GetCompositeInfo(num14, col, num14 % num7, styleInfo).Renderer;
                        }
                        // TryMaskPasswordValue may replace the value for a password renderer. An
                        // unmasked value is re-checked in case it is no longer a number.
                        if (!ConditionalFormattingUtils.TryMaskPasswordValue(ref obj2, renderer))
                        {
                            if (!CalcConvert.IsNumber(obj2))
                            {
                                continue;
                            }
                        }
                        // For percent filters, num11 counts numeric values. Every 100 of them, the
                        // keep count is recomputed from the rows left plus the values seen. For
                        // example, with count 1000, Rank 10 and 100 values seen by row 150, it
                        // becomes GetPercentCount(950) = 95.
                        if (this.IsPercent)
                        {
                            num11++;
                            recalcCounter++;

                            if (recalcCounter >= 100)
                            {
                                recalcCounter = 0;
                                num10 = this.GetPercentCount(count - num14 + num11);
                            }
                        }
                        // Inserts the value in order and trims the list back to num10 entries plus
                        // any values tied with the last kept one.
                        this.AddStatisticValue(obj2, num14, list, list2, num10);
                    }
                }
            }

        }
        else
        {
            // Dense-model path: the same steps as above, reading every row from startIndex to
            // endIndex in turn.
            int num13 = startIndex;
            for (int i = endIndex + 1; num13 < i; num13++)
            {
                if (handled)
                {
                    int index = Array.BinarySearch(destinationArray, num12, length, num13);
                    if (index >= 0)
                    {
                        num12++;
                        length--;
                        if (length == 0)
                        {
                            handled = false;
                        }
                        continue;
                    }
                }

                obj2 = dataModel.GetValue(num13, col);
                if (((obj2 != null) && CalcConvert.IsNumber(obj2)))
                {
                    IRenderer renderer;
                    if (flag8)
                    {
                        if (optimizedFilterModel is ICompositeStyleSource)
                        {
                            renderer = ((ICompositeStyleSource)optimizedFilterModel).GetCompositeInfo(num13, col, 0, styleInfo, isSkipPreRenderer).Renderer;
                        }
                        else
                        {
                            renderer = optimizedFilterModel.GetCompositeInfo(num13, col, num13 % num7, styleInfo).Renderer;
                        }
                    }
                    else
                    {
                        renderer = styleModel.GetCompositeInfo(num13, col, num13 % num7, styleInfo).Renderer;
                    }
                    // Unlike the sparse path, this single condition accepts a value that was
                    // masked or is still numeric.
                    if (ConditionalFormattingUtils.TryMaskPasswordValue(ref obj2, renderer) || CalcConvert.IsNumber(obj2))
                    {
                        if (this.IsPercent)
                        {
                            num11++;
                            recalcCounter++;
                            if (recalcCounter >= 100)
                            {
                                recalcCounter = 0;
                                num10 = this.GetPercentCount(count - num13 + num11);
                            }
                        }
                        this.AddStatisticValue(obj2, num13, list, list2, num10);
                    }
                }
            }
        }
        // Restores the enumeration setting saved before the scan.
        if (enumerateFactor)
        {
            support4.ExcludeContents = excludeContents;
        }
        if (list.Count == 0)
        {
            return null;
        }
        List<int> list3 = new List<int>();
        if (this.IsPercent)
        {
            // The final percent count uses the real number of numeric values. For example, with
            // Rank 20 and 9 values, GetPercentCount(9) is floor(1.8) = 1.
            num10 = this.GetPercentCount(num11);
            int num17 = list.Count;
            if (num17 > num10)
            {
                // The cutoff is the last value inside the count. Rows past it are dropped only
                // after the run of ties ends. For example, [9, 8, 8, 8, 5] with a count of 2 keeps
                // the first four rows.
                double xi = list[num10 - 1];
                this.baseValue = xi;
                if (xi != list[num17 - 1])
                {
                    for (int i = num10; i < num17; i++)
                    {
                        if (xi != list[i])
                        {
                            list2.RemoveRange(i, (num17 - i));
                            break;
                        }
                    }
                }
            }
            else
            {
                // Fewer values than the count: everything passes and the cutoff is the least
                // extreme value.
                this.baseValue = list[list.Count - 1];
            }
            foreach (int num19 in list2)
            {
                list3.Add(this.sheetView.GetViewRowFromModelRow(num19));
            }
        }
        else
        {
            // For a fixed rank, AddStatisticValue has already trimmed to Rank plus ties, so every
            // entry passes and the last one is the cutoff.
            this.baseValue = list[list.Count - 1];
            int num20 = 0;
            for (int i = list.Count; num20 < i; num20++)
            {
                list3.Add(this.sheetView.GetViewRowFromModelRow(list2[num20]));
            }
        }
        if (list3.Count > 0)
        {
            int[] numArray5 = list3.ToArray();
            // Rows are returned in ascending order. They need sorting only when mapped from model
            // to view, because the kept list is in value order.
            if (this.sheetView.HasHorizontalGridLines)
            {
                Array.Sort(numArray5);
            }
            return numArray5;
        }
        return null;
    }

    /// <summary>
    /// Returns every numeric row in the range when no ranking is needed. It skips rows found in the
    /// sorted rows array, and sets baseValue to the least extreme numeric value seen.
    /// </summary>
    private int[] FilterNumericRows(int col, int[] rows, int startIndex, int endIndex, bool isSkipPreRenderer)
    {
        List<int> list = new List<int>();
        ISheetDataModel dataModel = sheetView.DataModel;
        IOptimizedEnumerationSupport7 support = dataModel as IOptimizedEnumerationSupport7;
        bool flag2 = support != null;
        // The same ExcludeContents save and restore as in Filter, so the model's setting is
        // unchanged once this method returns.
        ExcludeContents excludeContents;
        if (flag2)
        {
            excludeContents = support.ExcludeContents;
            support.ExcludeContents = ExcludeContents.Formula | ExcludeContents.Tag | ExcludeContents.Note;
        }
        else
        {
            excludeContents = ExcludeContents.None;
        }
        IOptimizedEnumerationSupport2 support2 = dataModel as IOptimizedEnumerationSupport2;
        ISheetStyleModel styleModel = sheetView.StyleModel;
        IOptimizedFilterStyleModel optimizedFilterModel = styleModel as IOptimizedFilterStyleModel;
        bool flag3 = optimizedFilterModel != null;
        int num = styleModel.AltRowCount;
        IRenderer renderer;
        StyleInfo styleInfo = new StyleInfo();
        bool flag4 = rows != null;
        int rowIndex = 0;
        int length = flag4 ? rows.Length : 0;
        int index;
        double num4 = 0.0;
        // Starts at the far end so that the first value always replaces it. A descending filter
        // ends with the minimum and an ascending one with the maximum.
        this.baseValue = this.IsDescending ? double.MaxValue : double.MinValue;
        if (support2 != null)
        {
            int num5 = startIndex - 1;
            while (true)
            {
                num5 = support2.NextNonEmptyRow(num5);
                if ((num5 <= -1) || (num5 > endIndex))
                {
                    break;
                }
                // Same shrinking binary-search window over the skip rows as in Filter.
                if (flag4)
                {
                    int modelRow = Array.BinarySearch(rows, rowIndex, length, num5);
                    if (modelRow >= 0)
                    {
                        rowIndex++;
                        length--;
                        if (length == 0)
                        {
                            flag4 = false;
                        }
                        continue;
                    }
                }
                object obj2 = dataModel.GetValue(num5, col);
                if (CalcConvert.IsNumber(obj2))
                {
                    if (flag3)
                    {
                        if (optimizedFilterModel is ICompositeStyleSource)
                        {
                            renderer = ((ICompositeStyleSource)optimizedFilterModel).GetCompositeInfo(num5, col, (num5 % num), styleInfo, isSkipPreRenderer).Renderer;
                        }
                        else
                        {
                            renderer = optimizedFilterModel.GetCompositeInfo(num5, col, (num5 % num), styleInfo).Renderer;
                        }
                    }
                    else
                    {
                        renderer = styleModel.GetCompositeInfo(num5, col, (num5 % num), styleInfo).Renderer;
                    }
                    if (!ConditionalFormattingUtils.TryMaskPasswordValue(ref obj2, renderer))
                    {
                        if (!CalcConvert.IsNumber(obj2))
                        {
                            continue;
                        }
                    }
                    // Only values that convert to double can move the cutoff, but every numeric
                    // row is still added to the result.
                    if (CalcConvert.TryConvert(obj2, ref num4) && (((this.IsDescending && (this.baseValue > num4)) || (!this.IsDescending && (this.baseValue < num4)))))
                    {
                        this.baseValue = num4;
                    }
                    // The result holds view rows, each converted from the model row being scanned.
                    list.Add(this.sheetView.GetViewRowFromModelRow(num5));
                }
            }
        }
        else
        {
            // Dense-model path: visits each row of the range in order.
            for (int i = startIndex; i <= endIndex; i++)
            {
                if (flag4)
                {
                    index = Array.BinarySearch(rows, rowIndex, length, i);
                    if (index >= 0)
                    {
                        rowIndex++;
                        length--;
                        if (length == 0)
                        {
                            flag4 = false;
                        }
                        continue;
                    }
                }
                object obj3 = dataModel.GetValue(i, col);
                if (CalcConvert.IsNumber(obj3))
                {
                    if (flag3)
                    {
                        if (optimizedFilterModel is ICompositeStyleSource)
                        {
                            renderer = ((ICompositeStyleSource)optimizedFilterModel).GetCompositeInfo(i, col, (i % num), styleInfo, isSkipPreRenderer).Renderer;
                        }
                        else
                        {
                            renderer = optimizedFilterModel.GetCompositeInfo(i, col, (i % num), styleInfo).Renderer;
                        }
                    }
                    else
                    {
                        renderer = styleModel.GetCompositeInfo(i, col, (i % num), styleInfo).Renderer;
                    }
                    if (ConditionalFormattingUtils.TryMaskPasswordValue(ref obj3, renderer) ||
                        CalcConvert.IsNumber(obj3))
                    {

                        if (CalcConvert.TryConvert(obj3, ref num4) && (((this.IsDescending && (this.baseValue > num4)) || (!this.IsDescending && (this.baseValue < num4)))))
                        {
                            this.baseValue = num4;
                        }
                        list.Add(this.sheetView.GetViewRowFromModelRow(i));
                    }
                }
            }
        }
        // Restores the enumeration setting before any return.
        if (flag2)
        {
            support.ExcludeContents = excludeContents;
        }
        if (list.Count > 0)
        {
            int[] numArray3 = list.ToArray();
            // Model-to-view mapping may break ascending order, so the rows are re-sorted here.
            if (this.sheetView.HasHorizontalGridLines)
            {
                Array.Sort(numArray3);
            }
            return numArray3;
        }
        return null;
    }

    /// <summary>
    /// Collects the numeric values in the range, then uses an in-place quickselect over an index
    /// permutation to find the top or bottom count without fully sorting the values, keeping ties
    /// at the cutoff.
    /// </summary>
    private int[] SelectRankedRows(SheetView sheetView, IOptimizedEnumerationSupport2 enumerationSupport, int col, int[] rows, int startIndex, int endIndex, bool isSkipPreRenderer)
    {
        ISheetDataModel dataModel = sheetView.DataModel;
        ISheetStyleModel styleModel = sheetView.StyleModel;
        IOptimizedFilterStyleModel optimizedFilterModel = styleModel as IOptimizedFilterStyleModel;
        bool flag = optimizedFilterModel != null;
        int num = styleModel.AltRowCount;
        IRenderer renderer;
        StyleInfo styleInfo = new StyleInfo();
        // list holds the values and destinationArray the model row of each, matched by position;
        // modelIndex counts the pairs.
        List<double> list = new List<double>();
        // Starts with room for 16 rows and doubles whenever it is full, so appending costs
        // amortized constant time.
        int[] destinationArray = new int[0x10];
        int modelIndex = 0;
        double num3 = 0.0;
        int num5 = startIndex - 1;
        bool flag2 = rows != null;
        int length = flag2 ? rows.Length : 0;
        int index = 0;
        while (true)
        {
            int modelRow;
            num5 = enumerationSupport.NextNonEmptyRow(num5);
            if ((num5 <= -1) || (num5 > endIndex))
            {
                break;
            }
            // Skips rows found in the sorted rows array, using the same shrinking window as
            // Filter.
            if (flag2)
            {
                modelRow = Array.BinarySearch(rows, index, length, num5);
                if (modelRow >= 0)
                {
                    index++;
                    length--;
                    if (length == 0)
                    {
                        flag2 = false;
                    }
                    continue;
                }
            }
            if (flag)
            {
                if (optimizedFilterModel is ICompositeStyleSource)
                {
                    renderer = ((ICompositeStyleSource)optimizedFilterModel).GetCompositeInfo(num5, col, (num5 % num), styleInfo, isSkipPreRenderer).Renderer;
                }
                else
                {
                    renderer = optimizedFilterModel.GetCompositeInfo(num5, col, (num5 % num), styleInfo).Renderer;
                }
            }
            else
            {
                renderer = styleModel.GetCompositeInfo(num5, col, (num5 % num), styleInfo).Renderer;
            }
            object obj2 = dataModel.GetValue(num5, col);
            // The masking result is ignored here; TryConvert alone decides whether the cell joins
            // the ranking.
            ConditionalFormattingUtils.TryMaskPasswordValue(ref obj2, renderer);
            if (CalcConvert.TryConvert(obj2, ref num3))
            {
                list.Add(num3);
                if (modelIndex == destinationArray.Length)
                {
                    Array.Resize<int>(ref destinationArray, (modelIndex << 1));
                }
                destinationArray[modelIndex] = num5;
                modelIndex++;
            }
        }
        if (modelIndex == 0)
        {
            return null;
        }
        // numArray2 is a permutation of positions into list. It is reordered by value while list
        // and destinationArray stay fixed.
        int[] numArray2 = new int[modelIndex];
        for (int i = 0; i < modelIndex; i++)
        {
            numArray2[i] = i;
        }
        // num8 is the number of rows to keep. Rank 5 over 3 values, or a percent giving a count of
        // at least modelIndex, takes the else branch that keeps everything.
        int num8 = this.IsPercent ? this.GetPercentCount(modelIndex) : this.Rank;
        int num9;
        int num10;
        int num11;
        if (num8 < modelIndex)
        {
            num9 = num8 - 1;
            num10 = 0;
            num11 = modelIndex - 1;
            // Target position in ascending order. A descending filter needs the first of the top
            // num8 values, and an ascending one the last of the bottom num8. For example, 5 values
            // with num8 = 2 give position 3 descending and 1 ascending.
            int num12 = this.IsDescending ? (modelIndex - num8) : (num8 - 1);
            while (true)
            {
                int num13 = num10;
                int num14 = num11;
                // Partitions the current window around its first element. The pivot slot is left
                // as a hole that the two scans fill from each side, and the pivot is dropped in
                // where they meet.
                int num15 = numArray2[num13];
                double key = list[num15];
                while (num13 < num14)
                {
                    // Values greater than or equal to the pivot stay on the right; the first
                    // smaller one found is moved into the left hole.
                    while ((num13 < num14) && (list[numArray2[num14]] >= key))
                    {
                        num14--;
                    }
                    if (num13 == num14)
                    {
                        break;
                    }
                    numArray2[num13] = numArray2[num14];
                    num13++;
                    // Values less than or equal to the pivot stay on the left; the first larger
                    // one found is moved into the right hole.
                    while ((num13 < num14) && (list[numArray2[num13]] <= key))
                    {
                        num13++;
                    }
                    if (num13 == num14)
                    {
                        break;
                    }
                    numArray2[num14] = numArray2[num13];
                    num14--;
                }
                // After this, every value left of num13 is no greater than the pivot and every
                // value right of it is no less.
                numArray2[num13] = num15;
                // The window narrows to the side holding the target position, as in quickselect,
                // and the loop ends once the pivot lands on or next to the target or the window
                // shrinks to one element.
                if (this.IsDescending)
                {
                    if (num13 >= num12)
                    {
                        if (num14 < num12)
                        {
                            break;
                        }
                        num11 = num13 - 1;
                    }
                    else
                    {
                        num10 = num13 + 1;
                    }
                }
                else if (num13 > num12)
                {
                    num11 = num13 - 1;
                }
                else
                {
                    if (num13 >= num12)
                    {
                        break;
                    }
                    num10 = num13 + 1;
                }
                if (num10 >= num11)
                {
                    break;
                }
            }
            // Descending: positions from Length - num8 to the end hold the top values. Values
            // equal to the cutoff may still sit further left, so they are gathered next to that
            // block and included.
            if (this.IsDescending)
            {
                int num16 = numArray2.Length - num8;
                double num17 = list[numArray2[num16]];
                num16--;
                // Steps left past the tied values that already sit next to the cutoff position.
                while ((num16 > 0) && (list[numArray2[num16]] == num17))
                {
                    num16--;
                }
                num10 = num16;
                // Moves every remaining cutoff-equal entry found further left into the slots just
                // before the block, so num10 ends at the first kept position.
                while (num16 >= 0)
                {
                    if (list[numArray2[num16]] == num17)
                    {
                        numArray2[num10] = numArray2[num16];
                        num10--;
                    }
                    num16--;
                }
                num10++;
                num11 = numArray2.Length - 1;
                this.baseValue = num17;
            }
            else
            {
                // Ascending: positions 0 to num8 - 1 hold the lowest values. Ties of the cutoff
                // found to the right are moved up to join them, and num11 ends at the last kept
                // position.
                double num18 = list[numArray2[num9]];
                num11 = num8;
                while ((num11 < numArray2.Length) && (list[numArray2[num11]] == num18))
                {
                    num11++;
                }
                int num19 = num11 + 1;
                while (num19 < numArray2.Length)
                {
                    if (list[numArray2[num19]] == num18)
                    {
                        numArray2[num11] = numArray2[num19];
                        num11++;
                    }
                    num19++;
                }
                num10 = 0;
                num11--;
                this.baseValue = num18;
            }
        }
        else
        {
            num10 = 0;
            num11 = modelIndex - 1;
            // Everything passes. The values are sorted only to read the cutoff: the smallest for a
            // descending filter and the largest for an ascending one.
            list.Sort();
            this.baseValue = this.IsDescending ? list[num10] : list[num11];
        }
        // Copies the kept range into view rows when HasHorizontalGridLines is set, or model rows
        // otherwise, then sorts them ascending.
        int[] numArray3 = new int[(num11 - num10) + 1];
        int num20 = num10;
        if (sheetView.HasHorizontalGridLines)
        {
            while (num20 <= num11)
            {
                numArray3[num20 - num10] = sheetView.GetViewRowFromModelRow(destinationArray[numArray2[num20]]);
                num20++;
            }
        }
        else
        {
            while (num20 <= num11)
            {
                numArray3[num20 - num10] = destinationArray[numArray2[num20]];
                num20++;
            }
        }
        Array.Sort(numArray3);
        return numArray3;
    }

    /// <summary>
    /// Number of rows kept by a percent filter, never below 1. Rank 33 over 10 rows gives
    /// floor(3.3) = 3, Rank 10 over 5 rows gives floor(0.5) = 0 raised to 1, and Rank 100 or more
    /// keeps all.
    /// </summary>
    private int GetPercentCount(int rowCount)
    {
        if (this.Rank < 100)
        {
            return (int)Math.Floor(Math.Max(((this.Rank / 100.0) * rowCount), 1.0));
        }
        return rowCount;
    }

    /// <summary>
    /// Keeps statisticsValues sorted best-first with statisticsModelRowIndexes in step, holding at
    /// most filterCount entries plus any that tie the last kept value.
    /// </summary>
    private void AddStatisticValue(object value, int modelRowIndex, List<double> statisticsValues, List<int> statisticsModelRowIndexes, int filterCount)
    {
        double item;
        // Dates become OLE Automation day numbers and time spans become fractional days, so they
        // rank on the same scale as plain numbers.
        if (value is DateTime)
        {
            item = ((DateTime)value).ToOADate();
        }
        else if (value is DateTimeOffset)
        {
            item = ((DateTimeOffset)value).DateTime.ToOADate();
        }
        else if (value is TimeSpan)
        {
            item = ((TimeSpan)value).TotalDays;
        }
        else
        {
            item = Convert.ToDouble(value);
        }
        // The comparer is created on first use and reused until IsDescending is set again. It is
        // also not serialized.
        if (comparer == null)
        {
            if (IsDescending)
            {
                comparer = new DescendingComparer();
            }
            else
            {
                comparer = new AscendingComparer();
            }
        }
        // A hit means an equal value already exists, so the new value is inserted among its ties
        // and always kept.
        int index = statisticsValues.BinarySearch(item, comparer);
        int count = statisticsValues.Count;
        if (index >= 0)
        {
            statisticsValues.Insert(index, item);
            statisticsModelRowIndexes.Insert(index, modelRowIndex);
        }
        else
        {
            // A miss gives the insertion point, which is the complement of the negative result. A
            // new value is kept if it lands inside the list, or at the end while the list is short
            // or when it equals the last value.
            index = (index < 0) ? ~index : index;
            if ((index < count) || ((index == count) && ((count < filterCount) || (item == statisticsValues[count - 1]))))
            {
                statisticsValues.Insert(index, item);
                statisticsModelRowIndexes.Insert(index, modelRowIndex);
            }
            else
            {
                return;
            }
        }
        count = statisticsValues.Count;
        // Over capacity: entries past the cutoff are dropped from the first value that differs
        // from it. For example, a descending count of 3 turns [9, 7, 5] plus 8 into [9, 8, 7],
        // while [9, 8, 7] plus 7 keeps all four entries.
        if (count > filterCount)
        {
            item = statisticsValues[filterCount - 1];
            if (item != statisticsValues[count - 1])
            {
                for (int i = filterCount; i < count; i++)
                {
                    if (item != statisticsValues[i])
                    {
                        statisticsValues.RemoveRange(i, (count - i));
                        statisticsModelRowIndexes.RemoveRange(i, (count - i));
                        return;
                    }
                }
            }
        }
    }

    /// <summary>
    /// The rule is offered in the drop-down for any column and row set.
    /// </summary>
    public override bool ShowInDropDown(int col, int[] rows)
    {
        return true;
    }

    /// <summary>
    /// Display label: the "top" resource text when IsDescending is set, otherwise the "bottom"
    /// text.
    /// </summary>
    public string Label
    {
        get
        {
            if (this.IsDescending)
            {
                return ResourceStrings3.GetString("Top10Filter.byTop");
            }
            return ResourceStrings3.GetString("Top10Filter.byBottom");
        }
    }

    /// <summary>
    /// Rank as editable text. A numeric value or numeric string above zero becomes the new Rank,
    /// and any other input leaves Rank unchanged without throwing.
    /// </summary>
    public object ObjectValue
    {
        get
        {
            return this.Rank.ToString();
        }
        set
        {
            int num = 0;
            if (CalcConvert.IsNumber(value))
            {
                num = CalcConvert.ToInt(value);
                if (num > 0)
                {
                    this.Rank = num;
                    return;
                }
            }
            if ((value is string) &&
                int.TryParse(value.ToString(), out num) &&
                num > 0)
            {
                this.Rank = num;
            }

        }
    }

    public bool IsObjectValueEditable
    {
        get
        {
            return true;
        }
    }

    /// <summary>
    /// Returns a Top10FilterItem rather than this type, carrying the same order, rank, percent flag
    /// and last cutoff value.
    /// </summary>
    public object Clone()
    {
        Top10FilterItem item = new Top10FilterItem(IsDescending, Rank, IsPercent);
        item.Top10BaseValue = baseValue;
        return item;
    }

    /// <summary>
    /// Defaults used by the parameterless constructor: the top 10 values.
    /// </summary>
    private bool isDescending = true;
    private int rank = 10;

    private Top10FilterRule()
    {
    }

    /// <summary>
    /// Rank goes through its setter, so a rank of zero or below throws ArgumentOutOfRangeException
    /// here.
    /// </summary>
    public Top10FilterRule(bool isDescending, int num, bool isPercent)
    {
        this.IsDescending = isDescending;
        this.Rank = num;
        this.IsPercent = isPercent;
    }

    public bool IsDescending
    {
        get
        {
            return this.isDescending;
        }
        set
        {
            this.isDescending = value;
            this.comparer = null;
        }
    }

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

    public int Rank
    {
        get
        {
            return this.rank;
        }
        set
        {
            // Zero and negative ranks are rejected, which keeps the count-minus-one indexes in the
            // ranking code at zero or above.
            if (value <= 0)
            {
                throw new ArgumentOutOfRangeException();
            }
            this.rank = value;
        }
    }

    /// <summary>
    /// Marks this rule as a custom filter for the base class.
    /// </summary>
    internal override bool IsCustomFilter()
    {
        return true;
    }

    /// <summary>
    /// Natural numeric order, used when the filter keeps the lowest values.
    /// </summary>
    private class AscendingComparer : DescendingComparer
    {
        internal override int CompareValues(double x, double y)
        {
            return x.CompareTo(y);
        }
    }

    private class DescendingComparer : IComparer<double>
    {
        public static readonly DescendingComparer Instance;

        static DescendingComparer()
        {
            Instance = new DescendingComparer();
        }

        public int Compare(double item1, double item2)
        {
            return this.CompareValues(item1, item2);
        }

        /// <summary>
        /// Reversed comparison, so larger values sort first; this is the order used when
        /// IsDescending is set.
        /// </summary>
        internal virtual int CompareValues(double x, double y)
        {
            return y.CompareTo(x);
        }
    }
}
#endregion

#region FilterValueEntry
/// <summary>
/// A filter-list entry pairing a cell value with its display text. Equality is driven by the text,
/// and dates order among themselves while all non-dates compare equal.
/// </summary>
internal class FilterValueEntry : IComparable<FilterValueEntry>, IEquatable<FilterValueEntry>
{
    #region Fields
    public string Text;
    public object Value;
    #endregion

    #region Constructors
    public FilterValueEntry(object obj, string s)
    {
        this.Value = obj;
        this.Text = s;
    }
    #endregion

    #region Methods
    public override string ToString()
    {
        return this.Text;
    }

    public override bool Equals(object value)
    {
        if (value is FilterValueEntry)
        {
            FilterValueEntry item = value as FilterValueEntry;
            if (this.Text == item.Text)
            {
                if (this.Value.GetType() == item.Value.GetType() || ((this.Value is DateTime || this.Value is DateTimeOffset) && (item.Value is DateTime || item.Value is DateTimeOffset)))
                {
                    if (this.Value is DateTime || this.Value is DateTimeOffset)
                    {
                        return CalcConvert.ToDouble(this.Value) == CalcConvert.ToDouble(item.Value);
                    }
                    return object.Equals(this.Value, item.Value);
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Built from Text alone, which is consistent with Equals because equal entries always share
    /// their text.
    /// </summary>
    public override int GetHashCode()
    {
        return this.Text.GetHashCode();
    }
    #endregion

    #region IComparable<FilterValueEntry> Members
    /// <summary>
    /// A date sorts after a non-date, and two non-dates return 0. Two dates from different years
    /// sort later year first: a year one later gives -1.
    /// </summary>
    int IComparable<FilterValueEntry>.CompareTo(FilterValueEntry other)
    {
        bool isDateTime = this.Value is DateTime || this.Value is DateTimeOffset;
        bool otherIsDateTime = other.Value is DateTime || other.Value is DateTimeOffset;
        if (isDateTime)
        {
            if (!otherIsDateTime)
            {
                return 1;
            }

            DateTime date = CalcConvert.ToDateTime(this.Value);
            DateTime otherDate = CalcConvert.ToDateTime(other.Value);
            if (date.Year == otherDate.Year)
            {
                // Within a year, the difference is in whole days, truncated toward zero. A gap
                // under one day therefore falls through to a case-insensitive comparison of the
                // display text.
                int diff = (int)(date.ToOADate() - otherDate.ToOADate());
                if (diff == 0)
                {
                    return String.Compare(this.Text, other.Text, StringComparison.CurrentCultureIgnoreCase);
                }
                return diff;
            }

            return otherDate.Year - date.Year; 
        }
        else if (otherIsDateTime)
        {
            return -1;
        }

        return 0;
    }
    #endregion

    #region IEquatable<FilterValueEntry> Members

    /// <summary>
    /// Shares the logic of the object-based Equals.
    /// </summary>
    bool IEquatable<FilterValueEntry>.Equals(FilterValueEntry other)
    {
        return this.Equals(other);
    }
    #endregion
}
#endregion

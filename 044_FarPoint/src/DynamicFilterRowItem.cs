  /*
   * Implements a column filter that picks rows by a date relative to the current range, by
   * calendar month or quarter, or by being above or below the column's average. All Filter
   * overloads funnel into the four-argument IIntFilter4.Filter, which first has UpdateBounds turn
   * the filter type into a lower and upper bound, then walks the column's model rows, skipping
   * rows the sheet's row filter lists as unfiltered and, when frozen rows are not filtered, the
   * frozen ones. For the date kinds each value goes through ResolveCellFormat, which composes the
   * cell style into the shared styleInfo buffer so the cell type and formatter can tell whether a
   * number is a date; the average kinds take two passes, one to sum and one to compare. Matches
   * come back as view rows, or null when nothing matches. The type, display flag and bounds are
   * written to and read back from XML.
   */
  using System;
  using System.Globalization;
  using System.Xml;
  using FarPoint.CalcEngine;
  using FarPoint.Win;
  using FarPoint.Win.Spread;
  using FarPoint.Win.Spread.CellType;
  using FarPoint.Win.Spread.Model;

  /// <summary>
  /// Binary serialization covers the type, bounds and display flag; styleInfo is excluded and is
  /// only created by the private constructor.
  /// </summary>
  [Serializable]
  internal class DynamicFilterRowItem : BaseFilterItem, IListFilterItem, IFilterItem, ICloneable, IIntFilter3, IIntFilter4
  {
    /// <summary>
    /// Backs DisplayAtTopOfList and is persisted as the displayAtTopOfList element.
    /// </summary>
    private bool displayAtTopOfList;

    /// <summary>
    /// Passed to every GetCompositeInfo call and, in ResolveCellFormat, replaced by the result, so
    /// it only reflects the last cell resolved.
    /// </summary>
    [NonSerialized]
    private StyleInfo styleInfo;

    /// <summary>
    /// Meaning depends on filterType: exclusive end of an OLE Automation date range for the
    /// relative-date kinds, exclusive end month for quarters (Q1 gives 4), zero for kinds that fall
    /// to the default in UpdateBounds, and left as is for month kinds. Saved as maxValue.
    /// </summary>
    internal double upperBound = 0.0;
    /// <summary>
    /// Inclusive start of the date or month range, the single month number for M1 to M12 (M3 gives
    /// 3), or, after an average filter runs, the computed average. Saved as baseValue.
    /// </summary>
    internal double lowerBound = 0.0;
    /// <summary>
    /// Selects which matching strategy Filter applies; also exposed as HasWorksheetData and
    /// settable through ObjectValue.
    /// </summary>
    private DynamicFilterType filterType;

    /// <summary>
    /// Requires obj to be a DynamicFilterRowItem with equal base data, then the same filter type;
    /// bounds and the display flag are not compared.
    /// </summary>
    public override bool Equals(object obj)
    {
      if (!(obj is DynamicFilterRowItem) || !base.Equals(obj))
        return false;
      return this.filterType == ((DynamicFilterRowItem) obj).filterType;
    }

    /// <summary>
    /// Uses only the base hash, so items differing only in filter type share a hash code.
    /// </summary>
    public override int GetHashCode()
    {
      return base.GetHashCode();
    }

    /// <summary>
    /// Reads the DynamicFilter element written by Serialize after the base data, and stops early
    /// when the base read fails or the current element is empty.
    /// </summary>
    public override bool Deserialize(XmlNodeReader reader)
    {
      bool result = base.Deserialize(reader);
      if (!result || reader.IsEmptyElement)
        return result;
      // Flags track which element the reader is inside, since text nodes carry no element name of
      // their own.
      bool inDynamicFilter  = false;
      bool inDisplayAtTop   = false;
      bool inBaseValue      = false;
      bool inMaxValue       = false;
      bool inFilterType     = false;
      bool done             = false;
      do
      {
        // Running out of input ends the loop even if the closing DynamicFilter tag was never seen.
        if (!reader.Read())
          break;
        switch (reader.NodeType)
        {
          case XmlNodeType.Element:
            if (reader.Name.Equals("DynamicFilter"))
              inDynamicFilter = true;
            else if (reader.Name.Equals("displayAtTopOfList"))
              inDisplayAtTop = true;
            else if (reader.Name.Equals("baseValue"))
              inBaseValue = true;
            else if (reader.Name.Equals("maxValue"))
              inMaxValue = true;
            else if (reader.Name.Equals("dynamicFilterType"))
              inFilterType = true;
            break;
          // The inDynamicFilter test comes last because that flag stays set for the whole element;
          // text inside dynamicFilterType, or inside any child without its own flag, falls through
          // to it and is parsed as the enum. XmlConvert.ToBoolean accepts only lower-case true and
          // false, while bool.ToString writes True and False, hence the ToLower.
          case XmlNodeType.Text:
            if (inDisplayAtTop)
              this.displayAtTopOfList = XmlConvert.ToBoolean(reader.Value.ToLower(CultureInfo.InvariantCulture));
            else if (inBaseValue)
              this.lowerBound = XmlConvert.ToDouble(reader.Value.ToLower(CultureInfo.InvariantCulture));
            else if (inMaxValue)
              this.upperBound = XmlConvert.ToDouble(reader.Value.ToLower(CultureInfo.InvariantCulture));
            else if (inDynamicFilter)
              this.filterType = (DynamicFilterType) Serializer.DeserializeEnumValue(reader.Value, typeof (DynamicFilterType));
            break;
          // Clearing each flag on its own end tag keeps a later text node from landing in the
          // wrong field; the closing DynamicFilter tag ends the read.
          case XmlNodeType.EndElement:
            if (inDynamicFilter && reader.Name.Equals("DynamicFilter"))
              done = true;
            else if (inDisplayAtTop && reader.Name.Equals("displayAtTopOfList"))
              inDisplayAtTop = false;
            else if (inBaseValue && reader.Name.Equals("baseValue"))
              inBaseValue = false;
            else if (inMaxValue && reader.Name.Equals("maxValue"))
              inMaxValue = false;
            else if (inFilterType && reader.Name.Equals("dynamicFilterType"))
              inFilterType = false;
            break;
        }
      }
      while (!done);
      return result;
    }

    /// <summary>
    /// Writes the base data first and returns false without writing anything more if that fails.
    /// Values use the invariant culture, and lowerBound goes out as baseValue and upperBound as
    /// maxValue, the names Deserialize looks for.
    /// </summary>
    public override bool Serialize(XmlTextWriter writer)
    {
      if (!base.Serialize(writer))
        return false;
      writer.WriteStartElement("DynamicFilter");
      writer.WriteElementString("displayAtTopOfList", this.displayAtTopOfList.ToString(CultureInfo.InvariantCulture));
      writer.WriteElementString("baseValue", this.lowerBound.ToString(CultureInfo.InvariantCulture));
      writer.WriteElementString("maxValue", this.upperBound.ToString(CultureInfo.InvariantCulture));
      Serializer.SerializeEnum(this.filterType, "dynamicFilterType", writer);
      writer.WriteEndElement();
      return true;
    }

    /// <summary>
    /// One localized caption shared by every dynamic filter item; Label gives the per-type text.
    /// </summary>
    public override string DisplayName
    {
      get
      {
        return LocalizedStrings.GetString("DisplayName.DynamicFilter");
      }
    }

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
    /// Filters the whole column: -1 for both limits later becomes row 0 and the last row.
    /// </summary>
    public override int[] Filter(int columnIndex)
    {
      return ((IIntFilter3) this).Filter(columnIndex, -1, -1);
    }

    /// <summary>
    /// Passes false for noAltRows, so alternating-row styles are taken into account.
    /// </summary>
    int[] IIntFilter3.Filter(int columnIndex, int startRow, int endRow)
    {
      return ((IIntFilter4) this).Filter(columnIndex, startRow, endRow, false);
    }

    /// <summary>
    /// Returns matching view rows, sorted when rows are mapped, or null for no owner sheet, an
    /// empty or inverted range, or no match. Bounds are recomputed on every call, so relative-date
    /// ranges are recalculated each time.
    /// </summary>
    int[] IIntFilter4.Filter(int columnIndex, int startRow, int endRow, bool noAltRows)
    {
      if (this.OwnerSheet == null)
        return (int[]) null;
      this.UpdateBounds();
      System.Collections.Generic.List<int> rows = new System.Collections.Generic.List<int>();
      object value = (object) null;
      // Optimized row enumeration is only used when the sheet has no data source, and
      // IOptimizedEnumerationSupport2 is preferred over IOptimizedEnumerationSupport.
      bool hasDataSource = this.OwnerSheet.DataSource != null;
      ISheetDataModel dataModel = this.OwnerSheet.DataModel;
      IOptimizedEnumerationSupport2 enumeration2 = (IOptimizedEnumerationSupport2) null;
      IOptimizedEnumerationSupport enumeration1 = (IOptimizedEnumerationSupport) null;
      bool useEnumeration2 = !hasDataSource && dataModel is IOptimizedEnumerationSupport2;
      bool useEnumeration1 = !hasDataSource && dataModel is IOptimizedEnumerationSupport;
      if (useEnumeration2)
        enumeration2 = (IOptimizedEnumerationSupport2) dataModel;
      else if (useEnumeration1)
        enumeration1 = (IOptimizedEnumerationSupport) dataModel;
      ISheetStyleModel styleModel = this.OwnerSheet.StyleModel;
      IOptimizedFilterStyleModel filterStyleModel = styleModel as IOptimizedFilterStyleModel;
      bool hasFilterStyleModel = filterStyleModel != null;
      // Conditional formatting is skipped for grouping data models; otherwise pre-paint rules on
      // this column are looked up once, so per-row rule evaluation only happens when some exist.
      IConditionalFormattingModel cfModel = this.OwnerSheet.DataModel is IGroupSupport ? (IConditionalFormattingModel) null : this.OwnerSheet.ConditionalFormatting;
      int viewColumn = this.OwnerSheet.GetViewColumnFromModelColumn(columnIndex);
      ConditionalFormatting[] formattings = (ConditionalFormatting[]) null;
      bool hasPrePaintRules;
      if (cfModel != null)
      {
        formattings = cfModel.Find(-1, viewColumn, -1, ConditionalFormattingTypes.PrePaintCellConditionalFormatting);
        hasPrePaintRules = formattings != null && formattings.Length > 0;
      }
      else
        hasPrePaintRules = false;
      IRowFilter rowFilter = this.OwnerSheet.RowFilter;
      // Frozen rows join the excluded set only when the row filter reports its frozen-row setting,
      // that setting says frozen rows are not filtered, and the sheet has leading or trailing
      // frozen rows.
      bool includeFrozenRows = rowFilter != null && rowFilter is IRowFilterFrozenSupport && (!((IRowFilterFrozenSupport) rowFilter).FilterFrozenRows && (this.OwnerSheet.FrozenRowCount > 0 || this.OwnerSheet.FrozenTrailingRowCount > 0));
      int[] unfilteredRows = rowFilter.UnfilteredRows ?? new int[0];
      // Negative limits mean open-ended: start at row 0 or end at the last row. With RowCount 0
      // the end becomes -1 and null is returned.
      if (startRow < 0)
        startRow = 0;
      if (endRow < 0)
        endRow = this.OwnerSheet.RowCount - 1;
      if (endRow < 0 || endRow < startRow)
        return (int[]) null;
      // Rows in this set never appear in the result; the flag lets the loops skip the binary
      // search when the set is empty.
      bool hasExcludedRows = includeFrozenRows || rowFilter != null && unfilteredRows != null && unfilteredRows.Length != 0;
      if (includeFrozenRows)
      {
        // SortedIntSets.Union is given two ascending arrays, so the unfiltered rows are sorted
        // first and the frozen list is built in ascending order. Example: RowCount 10, one leading
        // and one trailing frozen row, range 0 to 9 adds rows 0 and 9.
        Array.Sort<int>(unfilteredRows);
        System.Collections.Generic.List<int> frozenRows = new System.Collections.Generic.List<int>();
        int frozenCount = this.OwnerSheet.FrozenRowCount;
        for (int frozenRow = startRow; frozenRow < frozenCount; ++frozenRow)
          frozenRows.Add(frozenRow);
        int trailingStart = this.OwnerSheet.RowCount - this.OwnerSheet.FrozenTrailingRowCount;
        int trailingEnd = endRow + 1;
        for (int trailingRow = trailingStart; trailingRow < trailingEnd; ++trailingRow)
          frozenRows.Add(trailingRow);
        unfilteredRows = SortedIntSets.Union(unfilteredRows, frozenRows.ToArray());
      }
      // The excluded rows are view rows but the loops walk model rows, so they are mapped when
      // rows are mapped and copied as is otherwise. BlockCopy counts bytes, hence the length
      // shifted left by two (four bytes per int): 5 rows copy 20 bytes.
      int[] excludedRows = new int[unfilteredRows.Length];
      if (this.OwnerSheet.HasMappedRow)
      {
        for (int index = 0; index < excludedRows.Length; ++index)
          excludedRows[index] = this.OwnerSheet.GetModelRowFromViewRow(unfilteredRows[index]);
      }
      else
        Buffer.BlockCopy(unfilteredRows, 0, excludedRows, 0, excludedRows.Length << 2);
      // Mapping can break the order, and BinarySearch needs the array sorted.
      Array.Sort<int>(excludedRows);
      // Binary-search window over excludedRows; each hit drops one entry from its front, and once
      // it is empty the lookups stop. row starts one before startRow because every loop advances
      // it before use.
      int searchStart  = 0;
      int searchLength = excludedRows.Length;
      int row          = startRow - 1;
      int rowLimit     = endRow + 1;
      // Every kind except the two average ones is decided one row at a time in a single pass.
      if (this.filterType != DynamicFilterType.AboveAverage && this.filterType != DynamicFilterType.BelowAverage)
      {
        bool isDate = false;
        ICellType cellType = (ICellType) null;
        IFormatter formatter = (IFormatter) null;
        switch (this.filterType)
        {
          case DynamicFilterType.LastMonth:
          case DynamicFilterType.LastQuarter:
          case DynamicFilterType.LastWeek:
          case DynamicFilterType.LastYear:
          case DynamicFilterType.NextMonth:
          case DynamicFilterType.NextQuarter:
          case DynamicFilterType.NextWeek:
          case DynamicFilterType.NextYear:
          case DynamicFilterType.ThisMonth:
          case DynamicFilterType.ThisQuarter:
          case DynamicFilterType.ThisWeek:
          case DynamicFilterType.ThisYear:
          case DynamicFilterType.Today:
          case DynamicFilterType.Tomorrow:
          case DynamicFilterType.YearToDate:
          case DynamicFilterType.Yesterday:
            // Each loop advances row in one of three ways: ask the enumerator for the next
            // non-empty row, where -1 means none and ends the scan; step and skip rows the
            // enumerator reports unused; or just step. The same stepping and exclusion check
            // repeat in every loop below.
            while (true)
            {
              if (useEnumeration2)
              {
                row = enumeration2.NextNonEmptyRow(row);
                if (row == -1)
                  row = rowLimit;
              }
              else if (useEnumeration1)
              {
                ++row;
                if (row < rowLimit && !enumeration1.IsRowUsed(row))
                  continue;
              }
              else
                ++row;
              if (row >= rowLimit)
                break;
              if (hasExcludedRows && Array.BinarySearch<int>(excludedRows, searchStart, searchLength, row) >= 0)
              {
                ++searchStart;
                --searchLength;
                if (searchLength == 0)
                  hasExcludedRows = false;
                continue;
              }
              value = dataModel.GetValue(row, columnIndex);
              // Only numeric values are considered; a number counts as a date by its own type or
              // by a date cell type or date format from the resolved style.
              if (value != null && CalcConvert.IsNumber(value))
              {
                this.ResolveCellFormat(row, columnIndex, viewColumn, hasPrePaintRules, ref value, styleModel, filterStyleModel, cfModel, out cellType, out formatter, noAltRows);
                isDate = value is DateTime || value is DateTimeOffset || cellType is GeneralCellType && ((GeneralCellType) cellType).IsDateFormat || (cellType is DateTimeCellType || formatter is GeneralFormatter && ((GeneralFormatter) formatter).IsDateFormat);
                if (isDate)
                {
                  double number = CalcConvert.ToDouble(value);
                  // The range is half-open on OLE Automation date numbers: with bounds 45000 and
                  // 45001, 45000.5 matches and 45001 does not.
                  if (number >= this.lowerBound && number < this.upperBound)
                    rows.Add(this.OwnerSheet.GetViewRowFromModelRow(row));
                }
              }
            }
            break;
          case DynamicFilterType.M1:
          case DynamicFilterType.M2:
          case DynamicFilterType.M3:
          case DynamicFilterType.M4:
          case DynamicFilterType.M5:
          case DynamicFilterType.M6:
          case DynamicFilterType.M7:
          case DynamicFilterType.M8:
          case DynamicFilterType.M9:
          case DynamicFilterType.M10:
          case DynamicFilterType.M11:
          case DynamicFilterType.M12:
            // Month kinds take DateTime and DateTimeOffset values as well as numbers shown with a
            // date format; only the month is compared with lowerBound, so M3 keeps March dates of
            // any year.
            while (true)
            {
              if (useEnumeration2)
              {
                row = enumeration2.NextNonEmptyRow(row);
                if (row == -1)
                  row = rowLimit;
              }
              else if (useEnumeration1)
              {
                ++row;
                if (row < rowLimit && !enumeration1.IsRowUsed(row))
                  continue;
              }
              else
                ++row;
              if (row >= rowLimit)
                break;
              if (hasExcludedRows && Array.BinarySearch<int>(excludedRows, searchStart, searchLength, row) >= 0)
              {
                ++searchStart;
                --searchLength;
                if (searchLength == 0)
                  hasExcludedRows = false;
                continue;
              }
              value = dataModel.GetValue(row, columnIndex);
              if (value != null)
              {
                this.ResolveCellFormat(row, columnIndex, viewColumn, hasPrePaintRules, ref value, styleModel, filterStyleModel, cfModel, out cellType, out formatter, noAltRows);
                // DateTimeOffset is reduced to its DateTime so the month test below handles both.
                if (value is DateTimeOffset)
                {
                  DateTimeOffset offset = (DateTimeOffset) value;
                  value = (object) offset.DateTime;
                }
                isDate = value is DateTime || cellType is GeneralCellType && ((GeneralCellType) cellType).IsDateFormat || (cellType is DateTimeCellType || formatter is GeneralFormatter && ((GeneralFormatter) formatter).IsDateFormat);
                if (isDate)
                {
                  if (value is DateTime)
                  {
                    DateTime date = (DateTime) value;
                    if (this.lowerBound == date.Month)
                      rows.Add(this.OwnerSheet.GetViewRowFromModelRow(row));
                  }
                  else if (CalcConvert.IsNumber(value))
                  {
                    DateTime date = CalcConvert.ToDateTime(value);
                    if (this.lowerBound == date.Month)
                      rows.Add(this.OwnerSheet.GetViewRowFromModelRow(row));
                  }
                }
              }
            }
            break;
          case DynamicFilterType.Q1:
          case DynamicFilterType.Q2:
          case DynamicFilterType.Q3:
          case DynamicFilterType.Q4:
            // Quarters test the month against the half-open range set in UpdateBounds: Q2 is 4 up
            // to 7, so April to June match and July falls to Q3.
            while (true)
            {
              if (useEnumeration2)
              {
                row = enumeration2.NextNonEmptyRow(row);
                if (row == -1)
                  row = rowLimit;
              }
              else if (useEnumeration1)
              {
                ++row;
                if (row < rowLimit && !enumeration1.IsRowUsed(row))
                  continue;
              }
              else
                ++row;
              if (row >= rowLimit)
                break;
              if (hasExcludedRows && Array.BinarySearch<int>(excludedRows, searchStart, searchLength, row) >= 0)
              {
                ++searchStart;
                --searchLength;
                if (searchLength == 0)
                  hasExcludedRows = false;
                continue;
              }
              value = dataModel.GetValue(row, columnIndex);
              if (value != null)
              {
                this.ResolveCellFormat(row, columnIndex, viewColumn, hasPrePaintRules, ref value, styleModel, filterStyleModel, cfModel, out cellType, out formatter, noAltRows);
                if (value is DateTimeOffset)
                {
                  DateTimeOffset offset = (DateTimeOffset) value;
                  value = (object) offset.DateTime;
                }
                isDate = value is DateTime || cellType is GeneralCellType && ((GeneralCellType) cellType).IsDateFormat || (cellType is DateTimeCellType || formatter is GeneralFormatter && ((GeneralFormatter) formatter).IsDateFormat);
                if (isDate)
                {
                  if (value is DateTime)
                  {
                    DateTime date = (DateTime) value;
                    double month = (double) date.Month;
                    if (month >= this.lowerBound && month < this.upperBound)
                      rows.Add(this.OwnerSheet.GetViewRowFromModelRow(row));
                  }
                  else if (CalcConvert.IsNumber(value))
                  {
                    DateTime date = CalcConvert.ToDateTime(value);
                    double month = (double) date.Month;
                    if (month >= this.lowerBound && month < this.upperBound)
                      rows.Add(this.OwnerSheet.GetViewRowFromModelRow(row));
                  }
                }
              }
            }
            break;
        }
        // Results are view rows added in model order; when rows are mapped that order can differ
        // from view order, so the array is sorted.
        if (rows.Count > 0)
        {
          int[] result = rows.ToArray();
          if (this.OwnerSheet.HasMappedRow)
            Array.Sort<int>(result);
          return result;
        }
        return (int[]) null;
      }
      // With alternating rows turned off, the alternating-row count is 1, so every row uses index 0.
      int altRowCount       = noAltRows ? 1 : styleModel.AltRowCount;
      // Whole-number and fractional values are summed separately and combined only after the scan.
      double integralSum    = 0.0;
      double fractionalSum  = 0.0;
      while (true)
      {
        if (useEnumeration2)
        {
          row = enumeration2.NextNonEmptyRow(row);
          if (row == -1)
            row = rowLimit;
        }
        else if (useEnumeration1)
        {
          ++row;
          if (row < rowLimit && !enumeration1.IsRowUsed(row))
            continue;
        }
        else
          ++row;
        if (row >= rowLimit)
          break;
        if (hasExcludedRows && Array.BinarySearch<int>(excludedRows, searchStart, searchLength, row) >= 0)
        {
          ++searchStart;
          --searchLength;
          if (searchLength == 0)
            hasExcludedRows = false;
          continue;
        }
        value = dataModel.GetValue(row, columnIndex);
        // The average pass collects model rows of numeric cells; a password-style renderer may
        // replace the value, and the row is skipped only when masking did not apply and the value
        // is no longer a number.
        if (value != null && CalcConvert.IsNumber(value))
        {
          IRenderer renderer;
          if (hasFilterStyleModel)
          {
            // The IStyleCompositor form takes noAltRows itself and is given alternating index 0;
            // other models get the row modulo the alternating-row count.
            if (filterStyleModel is IStyleCompositor)
              renderer = ((IStyleCompositor) filterStyleModel).GetCompositeInfo(row, columnIndex, 0, this.styleInfo, noAltRows).Renderer;
            else
              renderer = filterStyleModel.GetCompositeInfo(row, columnIndex, row % altRowCount, this.styleInfo).Renderer;
          }
          else
            renderer = styleModel.GetCompositeInfo(row, columnIndex, row % altRowCount, this.styleInfo).Renderer;
          if (!ConditionalFormattingUtils.TryMaskPasswordValue(ref value, renderer) && !CalcConvert.IsNumber(value))
            continue;
          double number = CalcConvert.ToDouble(value);
          if (Math.Floor(number) == number)
            integralSum += number;
          else
            fractionalSum += number;
          rows.Add(row);
        }
      }
      // Example: values 2, 4 and 9 sum to 15, average 5; AboveAverage keeps 9, BelowAverage keeps
      // 2 and 4, and a value equal to the average is never kept.
      integralSum += fractionalSum;
      int count = rows.Count;
      if (count > 0)
      {
        double average = integralSum / (double) count;
        // The average is kept in lowerBound, where Serialize also writes it out.
        this.lowerBound = average;
        int matchCount = 0;
        if (this.filterType == DynamicFilterType.AboveAverage)
        {
          // Values are read again from the data model rather than taken from the possibly masked
          // first pass. Matches are packed to the front of rows, which works because matchCount
          // never passes index, and are converted to view rows on the way.
          for (int index = 0; index < count; ++index)
          {
            double number = CalcConvert.ToDouble(this.OwnerSheet.DataModel.GetValue(rows[index], columnIndex));
            if (number > average)
            {
              rows[matchCount] = this.OwnerSheet.GetViewRowFromModelRow(rows[index]);
              ++matchCount;
            }
          }
        }
        else
        {
          for (int index = 0; index < count; ++index)
          {
            double number = CalcConvert.ToDouble(this.OwnerSheet.DataModel.GetValue(rows[index], columnIndex));
            if (number < average)
            {
              rows[matchCount] = this.OwnerSheet.GetViewRowFromModelRow(rows[index]);
              ++matchCount;
            }
          }
        }
        // Null when no row falls strictly on the chosen side, for example when all values are
        // equal.
        if (matchCount > 0)
        {
          int[] result = new int[matchCount];
          rows.CopyTo(0, result, 0, matchCount);
          if (this.OwnerSheet.HasMappedRow)
            Array.Sort<int>(result);
          return result;
        }
      }
      return (int[]) null;
    }

    /// <summary>
    /// Turns filterType into bounds: relative-date kinds get an OLE Automation date range from
    /// LocalizedStrings, month kinds put the month in lowerBound only, quarter kinds get a month
    /// range, and any other kind, such as the average ones, zeroes both.
    /// </summary>
    private void UpdateBounds()
    {
      DateTime start;
      DateTime end;
      switch (this.filterType)
      {
        case DynamicFilterType.LastMonth:
          LocalizedStrings.GetLastMonthRange(out start, out end);
          this.lowerBound = start.ToOADate();
          this.upperBound = end.ToOADate();
          break;
        case DynamicFilterType.LastQuarter:
          LocalizedStrings.GetLastQuarterRange(out start, out end);
          this.lowerBound = start.ToOADate();
          this.upperBound = end.ToOADate();
          break;
        case DynamicFilterType.LastWeek:
          LocalizedStrings.GetLastWeekRange(out start, out end);
          this.lowerBound = start.ToOADate();
          this.upperBound = end.ToOADate();
          break;
        case DynamicFilterType.LastYear:
          LocalizedStrings.GetLastYearRange(out start, out end);
          this.lowerBound = start.ToOADate();
          this.upperBound = end.ToOADate();
          break;
        // upperBound is left as it was for months, since the month test compares lowerBound only.
        case DynamicFilterType.M1:
          this.lowerBound = 1.0;
          break;
        case DynamicFilterType.M2:
          this.lowerBound = 2.0;
          break;
        case DynamicFilterType.M3:
          this.lowerBound = 3.0;
          break;
        case DynamicFilterType.M4:
          this.lowerBound = 4.0;
          break;
        case DynamicFilterType.M5:
          this.lowerBound = 5.0;
          break;
        case DynamicFilterType.M6:
          this.lowerBound = 6.0;
          break;
        case DynamicFilterType.M7:
          this.lowerBound = 7.0;
          break;
        case DynamicFilterType.M8:
          this.lowerBound = 8.0;
          break;
        case DynamicFilterType.M9:
          this.lowerBound = 9.0;
          break;
        case DynamicFilterType.M10:
          this.lowerBound = 10.0;
          break;
        case DynamicFilterType.M11:
          this.lowerBound = 11.0;
          break;
        case DynamicFilterType.M12:
          this.lowerBound = 12.0;
          break;
        case DynamicFilterType.NextMonth:
          LocalizedStrings.GetNextMonthRange(out start, out end);
          this.lowerBound = start.ToOADate();
          this.upperBound = end.ToOADate();
          break;
        case DynamicFilterType.NextQuarter:
          LocalizedStrings.GetNextQuarterRange(out start, out end);
          this.lowerBound = start.ToOADate();
          this.upperBound = end.ToOADate();
          break;
        case DynamicFilterType.NextWeek:
          LocalizedStrings.GetNextWeekRange(out start, out end);
          this.lowerBound = start.ToOADate();
          this.upperBound = end.ToOADate();
          break;
        case DynamicFilterType.NextYear:
          LocalizedStrings.GetNextYearRange(out start, out end);
          this.lowerBound = start.ToOADate();
          this.upperBound = end.ToOADate();
          break;
        // Quarter ranges end one month past their last month because Filter tests month below
        // upperBound; Q4 ends at 13.
        case DynamicFilterType.Q1:
          this.lowerBound = 1.0;
          this.upperBound = 4.0;
          break;
        case DynamicFilterType.Q2:
          this.lowerBound = 4.0;
          this.upperBound = 7.0;
          break;
        case DynamicFilterType.Q3:
          this.lowerBound = 7.0;
          this.upperBound = 10.0;
          break;
        case DynamicFilterType.Q4:
          this.lowerBound = 10.0;
          this.upperBound = 13.0;
          break;
        case DynamicFilterType.ThisMonth:
          LocalizedStrings.GetThisMonthRange(out start, out end);
          this.lowerBound = start.ToOADate();
          this.upperBound = end.ToOADate();
          break;
        case DynamicFilterType.ThisQuarter:
          LocalizedStrings.GetThisQuarterRange(out start, out end);
          this.lowerBound = start.ToOADate();
          this.upperBound = end.ToOADate();
          break;
        case DynamicFilterType.ThisWeek:
          LocalizedStrings.GetThisWeekRange(out start, out end);
          this.lowerBound = start.ToOADate();
          this.upperBound = end.ToOADate();
          break;
        case DynamicFilterType.ThisYear:
          LocalizedStrings.GetThisYearRange(out start, out end);
          this.lowerBound = start.ToOADate();
          this.upperBound = end.ToOADate();
          break;
        case DynamicFilterType.Today:
          LocalizedStrings.GetTodayRange(out start, out end);
          this.lowerBound = start.ToOADate();
          this.upperBound = end.ToOADate();
          break;
        case DynamicFilterType.Tomorrow:
          LocalizedStrings.GetTomorrowRange(out start, out end);
          this.lowerBound = start.ToOADate();
          this.upperBound = end.ToOADate();
          break;
        case DynamicFilterType.YearToDate:
          LocalizedStrings.GetYearToDateRange(out start, out end);
          this.lowerBound = start.ToOADate();
          this.upperBound = end.ToOADate();
          break;
        case DynamicFilterType.Yesterday:
          LocalizedStrings.GetYesterdayRange(out start, out end);
          this.lowerBound = start.ToOADate();
          this.upperBound = end.ToOADate();
          break;
        default:
          this.lowerBound = 0.0;
          this.upperBound = 0.0;
          break;
      }
    }

    /// <summary>
    /// Composes the cell's style into styleInfo, returns its cell type and formatter, lets a
    /// password renderer mask value in place, and lets a successful pre-paint conditional rule with
    /// a formatter override that formatter. The return value reports whether masking happened.
    /// </summary>
    private bool ResolveCellFormat(int modelRow, int modelColumn, int viewColumn, bool hasPrePaintRules, ref object value, ISheetStyleModel styleModel, IOptimizedFilterStyleModel filterStyleModel, IConditionalFormattingModel cfModel, out ICellType cellType, out IFormatter formatter, bool noAltRows)
    {
      cellType = (ICellType) null;
      formatter = (IFormatter) null;
      if (filterStyleModel != null)
      {
        // The compositor form handles noAltRows itself and is given index 0; other models get
        // modelRow modulo AltRowCount, so row 7 with 3 alternating styles uses index 1.
        this.styleInfo = !(filterStyleModel is IStyleCompositor) ? filterStyleModel.GetCompositeInfo(modelRow, modelColumn, modelRow % styleModel.AltRowCount, this.styleInfo) : ((IStyleCompositor) filterStyleModel).GetCompositeInfo(modelRow, modelColumn, 0, this.styleInfo, noAltRows);
      }
      else
      {
        int altRowCount = styleModel.AltRowCount;
        this.styleInfo = styleModel.GetCompositeInfo(modelRow, modelColumn, modelRow % altRowCount, this.styleInfo);
      }
      cellType = this.styleInfo.CellType;
      formatter = this.styleInfo.Formatter;
      bool masked = ConditionalFormattingUtils.TryMaskPasswordValue(ref value, this.styleInfo.Renderer);
      // Conditional rules are keyed by view coordinates, so the model row is mapped first.
      int viewRow = this.OwnerSheet.GetViewRowFromModelRow(modelRow);
      if (hasPrePaintRules)
      {
        IPrePaintConditionalFormattingRule conditionalFormattingRule;
        IPrePaintTextConditionalFormattingRule conditionalFormattingRule1;
        this.OwnerSheet.GetPrePaintRules(viewRow, viewColumn, out conditionalFormattingRule, out conditionalFormattingRule1, true, false);
        if (conditionalFormattingRule != null)
        {
          PrePaintResult prePaintResult = conditionalFormattingRule.Execute(viewRow, viewColumn, value);
          if (prePaintResult.Success && prePaintResult.Style != null && prePaintResult.Style.Formatter != null)
            formatter = prePaintResult.Style.Formatter;
        }
      }
      return masked;
    }

    /// <summary>
    /// The item is offered in the drop-down for any column and any rows.
    /// </summary>
    public override bool ShowInDropDown(int column, int[] rows)
    {
      return true;
    }

    /// <summary>
    /// Localized per-type text, looked up by the key DynamicFilter. followed by the enum name, such
    /// as DynamicFilter.ThisWeek.
    /// </summary>
    public string Label
    {
      get
      {
        return LocalizedStrings.GetString("DynamicFilter." + this.filterType.ToString());
      }
    }

    /// <summary>
    /// Reading always returns null. Setting accepts a DynamicFilterType, or a name or underlying
    /// value that Enum.IsDefined recognizes, which is then parsed from its string form; values it
    /// reports undefined leave the type unchanged.
    /// </summary>
    public object ObjectValue
    {
      get
      {
        return (object) null;
      }
      set
      {
        if (value is DynamicFilterType)
        {
          this.filterType = (DynamicFilterType) value;
        }
        else
        {
          if (!Enum.IsDefined(typeof (DynamicFilterType), value))
            return;
          this.filterType = (DynamicFilterType) Enum.Parse(typeof (DynamicFilterType), value.ToString());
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
    /// Produces a DynamicFilterItem, a different type, built from the current filter type with the
    /// bounds copied into BaseValueStored and MaxValue.
    /// </summary>
    public object Clone()
    {
      return (object) new DynamicFilterItem(this.HasWorksheetData)
      {
        BaseValueStored = this.lowerBound,
        MaxValue = this.upperBound
      };
    }

    /// <summary>
    /// Gets and sets the filter type under this name; the public constructor sets the type through
    /// it.
    /// </summary>
    public DynamicFilterType HasWorksheetData
    {
      get
      {
        return this.filterType;
      }
      set
      {
        this.filterType = value;
      }
    }

    /// <summary>
    /// The only place styleInfo is created; the public constructor chains here.
    /// </summary>
    private DynamicFilterRowItem()
    {
      this.styleInfo = new StyleInfo();
    }

    public DynamicFilterRowItem(DynamicFilterType type) : this()
    {
      this.HasWorksheetData = type;
    }

    internal override bool IsSpecialItem()
    {
      return true;
    }
  }

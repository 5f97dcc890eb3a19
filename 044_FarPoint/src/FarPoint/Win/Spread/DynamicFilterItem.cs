/*
 * Filters a list column by a dynamic rule such as above or below average, a relative date period,
 * a month or a quarter. The filter type lives either in the local dynamicFilterType field or, when
 * IsUseSpreadCommonData is set, in the CommonFilter object, and Type and BaseValue read from
 * whichever is active. The actual row selection is handed off: Filter goes through IIntFilter3 to
 * IIntFilter4, which builds a DynamicFilterRowItem bound to OwnerSheet, and EvaluateRow passes the
 * row bitmap to the sheet's DefaultRowFilter. GetAverageValue scans the column's model rows to
 * produce the average used by the average types. State persists through versioned binary
 * serialization with fallback keys and through a DynamicFilter XML element.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Runtime.Serialization;
using System.Xml;
using System.Globalization;
using CalcConvert = FarPoint.CalcEngine.CalcConvert;

namespace FarPoint.Win.Spread
{
   /// <summary>
   /// Filters values based on the dynamic properties, such as values above or below the average.
   /// </summary>
   [Serializable()]
   public class DynamicFilterItem : BaseFilterItem, IListFilterItem, IFilterItem, ICloneable, IIntFilter3, IIntFilter4
   {
      /// <summary>
      /// Upper bound paired with BaseValueStored. GetRange sets it to an OA date for period types,
      /// or to an exclusive month bound for quarters (Q1 gives 1 to 4). It is written to and read
      /// from XML and copied by Clone.
      /// </summary>
      internal double MaxValue = 0;

      /// <summary>
      /// Local value that BaseValue reports when no common filter is in use. For M1 to M12 it is
      /// the month number, and for period types it is the start date as an OA date.
      /// </summary>
      internal double BaseValueStored = 0;
      /// <summary>
      /// Backing store for Type only while IsUseSpreadCommonData is false. The copy constructor,
      /// serialization constructor and XML Deserialize write it directly and bypass the Type
      /// setter.
      /// </summary>
      private DynamicFilterType dynamicFilterType;
      /// <summary>
      /// Default style passed to GetCompositeInfo in GetAverageValue. It is excluded from binary
      /// serialization and is created only by the parameterless constructor and the public
      /// constructor chained to it.
      /// </summary>
      [NonSerialized]
      StyleInfo _defaultStyleInfo;

      /// <summary>
      /// DynamicFilterItem
      /// </summary>
      internal DynamicFilterItem()
      {
         _defaultStyleInfo = new StyleInfo();
      }

      /// <summary>
      /// DynamicFilterItem
      /// </summary>
      /// <param name="dynamicFilterType">指定过滤类型</param>
      public DynamicFilterItem(DynamicFilterType dynamicFilterType) : this()
      {
         // Goes through the Type setter, so the value lands in the common filter when one is in
         // use rather than in the field.
         Type = dynamicFilterType;
      }

      /// <summary>
      /// DynamicFilterItem
      /// </summary>
      /// <param name="item"></param>
      /// <remarks>only internal use</remarks>
      internal DynamicFilterItem(DynamicFilterItem item)
      {
         // Copies only the display flag and the type. Reading item.Type means a source backed by a
         // common filter contributes that filter's type, which is then stored in this item's
         // field.
         displayAtTopOfList = item.DisplayAtTopOfList;
         this.dynamicFilterType = item.Type;
      }

      /// <summary>
      /// Written under DynamicFilterItem_saveVersion. The serialization constructor reads the named
      /// keys for any stored version of 1 or higher.
      /// </summary>
      private const int DYNAMICFILTERITEM_SAVE_VERSION = 1;

      /// <summary>
      /// 获取对象区域化文本。
      /// </summary>
      public override string DisplayName
      {
         get { return LocalizedStrings.GetString("DisplayName.DynamicFilter"); }
      }
      bool displayAtTopOfList = false;
      /// <summary>
      /// 将控制的有无决定放置于列表的顶端。
      /// </summary>
      public override bool DisplayAtTopOfList
      {
         get { return displayAtTopOfList; }
         set { displayAtTopOfList = value; }
      }

      internal override bool HasCommonData()
      {
         return true;
      }

      /// <summary>
      ///  Spread的过滤器转换成GCSpreadSheetの过滤器
      /// </summary>
      /// <returns></returns>
      internal override GrapeCity.Spreadsheet.Filter CreateCommonFilter(SheetView sheet)
      {
         // The shared filter receives this item together with the current field type converted to
         // the shared enum, so both start out agreeing on the type.
         DynamicItemFilter gcFilter = new DynamicItemFilter(this, FilterConverter.ToGrapeCityDynamicFilterType(dynamicFilterType));
         return gcFilter;
      }

      internal override void OnReset()
      {
         // Clearing CommonFilter would discard the type it holds, so the type is captured first
         // and reapplied through the Type setter afterward.
         if (IsUseSpreadCommonData)
         {
            DynamicFilterType t = Type;
            CommonFilter = null;
            Type = t;
         }
      }

      /// <summary>
      /// Negative range bounds are widened: a start of -1 becomes 0, and an end of -1 becomes the
      /// last sheet row (on a 10-row sheet, -1..-1 becomes 0..9). An empty sheet or an inverted
      /// range returns with isFilteredHiddenRow false. The flag becomes true only when the sheet's
      /// row filter is a DefaultRowFilter, which then applies itself to rowList.
      /// </summary>
      internal override void EvaluateRow(int columnIndex, GrapeCity.Spreadsheet.IndexBitmap rowList, GrapeCity.Spreadsheet.AutoFilter group, out bool isFilteredHiddenRow)
      {
         isFilteredHiddenRow = false;
         if (OwnerSheet == null) return;
         int startRow = group.Range.Row;
         int endRow = group.Range.Row2;
         if (startRow < 0) startRow = 0;
         if (endRow < 0) endRow = OwnerSheet.RowCount - 1;
         if ((endRow < 0) || (endRow < startRow)) return;

         if (OwnerSheet.RowFilter != null)
         {
            DefaultRowFilter f = OwnerSheet.RowFilter as DefaultRowFilter;
            if (f != null)
            {
               isFilteredHiddenRow = true;
               f.ApplyFilter(rowList);
            }
         }
      }

      #region Filter Logic

      /// <summary>
      /// Returns false for non-average types, a missing sheet or an empty range. Otherwise it
      /// returns true, with result set to the mean of the numeric cells in the column over model
      /// rows startRow..endRow. Rows in the filter's unfiltered set are left out of the mean. When
      /// no numeric cell is found, result stays 0 and the method still returns true.
      /// </summary>
      internal bool GetAverageValue(int columnIndex, int startRow, int endRow, out double result)
      {
         result = 0.0;

         if ((OwnerSheet == null) || (dynamicFilterType != DynamicFilterType.AboveAverage && dynamicFilterType != DynamicFilterType.BelowAverage))
         {
            return false;
         }

         // Only the Count of this list is used, as the divisor of the mean.
         List<int> extraValueRowlist = new List<int>();
         bool hasDataSource = false;
         hasDataSource = (OwnerSheet.DataSource != null);
         FarPoint.Win.Spread.Model.ISheetDataModel dataModel = OwnerSheet.DataModel;

         Model.IOptimizedEnumerationSupport2 opEnum2 = null;
         Model.IOptimizedEnumerationSupport opEnum = null;

         // A bound data source disables both enumeration shortcuts. IOptimizedEnumerationSupport2
         // is preferred because it jumps straight to the next non-empty row.
         // IOptimizedEnumerationSupport only lets unused rows be skipped one at a time. With
         // neither, every row in the range is visited.
         bool hasOpEnum2 = !hasDataSource && (dataModel is Model.IOptimizedEnumerationSupport2);
         bool hasOpEnum = !hasDataSource && (!hasOpEnum2) && (dataModel is Model.IOptimizedEnumerationSupport);
         if (hasOpEnum2)
         {
            opEnum2 = (Model.IOptimizedEnumerationSupport2)dataModel;
         }
         else if (hasOpEnum)
         {
            opEnum = (Model.IOptimizedEnumerationSupport)dataModel;
         }

         Model.ISheetStyleModel sheetStyleModel = OwnerSheet.StyleModel;
         IOptimizedFilterStyleModel optimizedStyleModel = sheetStyleModel as IOptimizedFilterStyleModel;
         bool hasOptimizedStyleModel = optimizedStyleModel != null;

         IConditionalFormattingModel cfModel = (OwnerSheet.DataModel is Model.IGroupSupport) ? null : OwnerSheet.ConditionalFormatting;

         double model_value;
         FarPoint.Win.Spread.CellType.IRenderer dci;
         IRowFilter filter = OwnerSheet.RowFilter;

         // Determine if filtering is already being applied to the rows
         bool ignoreSearchHiddenRow = (filter != null && filter is IRowFilterFrozenSupport &&
            !((IRowFilterFrozenSupport)filter).FilterFrozenRows &&
            (OwnerSheet.FrozenRowCount > 0 || OwnerSheet.FrozenTrailingRowCount > 0));

         // These are view row indexes and are converted to model rows below.
         int[] unfilteredRows = null;
         if (filter != null)
         {
            unfilteredRows = filter.UnfilteredRows;
         }

         // Same normalization as EvaluateRow: a negative start becomes 0, and a negative end
         // becomes the last sheet row.
         if (startRow < 0) startRow = 0;
         if (endRow < 0) endRow = OwnerSheet.RowCount - 1;
         if ((endRow < 0) || (endRow < startRow)) return false;

         // True when frozen rows must be added to the set even though the filter reported no
         // unfiltered rows.
         bool hasUnfilteredRows = ignoreSearchHiddenRow || (filter != null && unfilteredRows != null && unfilteredRows.Length > 0);
         int[] model_rows = null;
         if (hasUnfilteredRows)
         {
            // we need to track filtered rows, we will ignore hidden rows after
            if (ignoreSearchHiddenRow)
            {
               // The filter leaves frozen rows alone, so leading frozen rows from startRow up to
               // FrozenRowCount and trailing frozen rows from RowCount - FrozenTrailingRowCount
               // through endRow are merged into the set. For example, with RowCount 20,
               // FrozenRowCount 2, FrozenTrailingRowCount 1 and range 0..19, rows 0, 1 and 19 are
               // added. The array is sorted first so both inputs to the union are ascending.
               if (unfilteredRows == null) unfilteredRows = new int[0];
               Array.Sort<int>(unfilteredRows);
               List<int> rangeToAdd = new List<int>();

               for (int start = startRow, loopEnd = OwnerSheet.FrozenRowCount; start < loopEnd; start++)
               {
                  rangeToAdd.Add(start);
               }

               int trailingStart = OwnerSheet.RowCount - OwnerSheet.FrozenTrailingRowCount;
               for (int start = trailingStart, loopEnd = endRow + 1; start < loopEnd; start++)
               {
                  rangeToAdd.Add(start);
               }

               unfilteredRows = SortedIntSets.Union(unfilteredRows, rangeToAdd.ToArray());
            }

            // View rows are mapped to model rows when the sheet has row mapping. Otherwise the
            // ints are copied byte for byte: the length shifted left by 2 is the byte count, so 5
            // rows copy 20 bytes. The result is sorted because mapping can reorder rows and
            // BinarySearch needs ascending order.
            model_rows = new int[unfilteredRows.Length];
            if (OwnerSheet.HasMappedRow)
            {
               for (int i = 0; i < model_rows.Length; i++)
               {
                  model_rows[i] = OwnerSheet.GetModelRowFromViewRow(unfilteredRows[i]);
               }
            }
            else
            {
               System.Buffer.BlockCopy(unfilteredRows, 0, model_rows, 0, model_rows.Length << 2);
            }
            Array.Sort<int>(model_rows);
         }
         // startModelIndex and modelRowsLength bound the part of model_rows still searched. Each
         // match drops one entry from the front, and once the window is empty the membership check
         // is switched off entirely.
         int startModelIndex = 0;
         int modelRowsLength = (model_rows != null) ? model_rows.Length : 0;

         // Starts one before startRow because each loop pass advances first, so a startRow of 0
         // yields -1 and the first row visited is 0. model_endrowPlus is an exclusive end.
         int model_startrow = startRow - 1;
         int model_endrowPlus = endRow + 1;

         // The alternating row index passed to GetCompositeInfo is the model row modulo this
         // count.
         int altRowCount = sheetStyleModel.AltRowCount;

         double rollingSum = 0, fractionSum = 0;

         while (true)
         {
            if (hasOpEnum2)
            {
               model_startrow = opEnum2.NextNonEmptyRow(model_startrow);
               // A result of -1 means no further non-empty row exists, so it is mapped to the end
               // to stop the loop.
               if (model_startrow == -1)
                  model_startrow = model_endrowPlus;
            }
            else if (hasOpEnum)
            {
               ++model_startrow;
               // Unused rows are skipped without reading a value, and continue returns to the
               // advance step.
               if (model_startrow < model_endrowPlus && !opEnum.IsRowUsed(model_startrow))
               {
                  continue;
               }
            }
            else
            {
               ++model_startrow;
            }

            if (model_startrow >= model_endrowPlus)
               break;

            if (hasUnfilteredRows)
            {
               int bsResult;
               // A model row found in the unfiltered set is excluded from the average and shrinks
               // the search window.
               if ((bsResult = Array.BinarySearch<int>(model_rows, 
                     startModelIndex, modelRowsLength, model_startrow)) >= 0)
               {
                  // found model row, don't check filter for that model row
                  ++startModelIndex;
                  --modelRowsLength;
                  if (modelRowsLength == 0) hasUnfilteredRows = false;
                  continue;
               }
            }

            object o = dataModel.GetValue(model_startrow, columnIndex);
            if (o != null)
            {
               if (CalcConvert.IsNumber(o))
               {
                  if (hasOptimizedStyleModel)
                  {
                     dci = optimizedStyleModel.GetCompositeInfo(model_startrow, columnIndex, model_startrow % altRowCount, this._defaultStyleInfo).Renderer;
                  }
                  else
                  {
                     dci = sheetStyleModel.GetCompositeInfo(model_startrow, columnIndex, model_startrow % altRowCount, _defaultStyleInfo).Renderer;
                  }
                  
                  // format/convert the value for total calculation
                  if (!ConditionalFormattingUtils.TryMaskPasswordValue(ref o, dci))
                  {
                     if (!CalcConvert.IsNumber(o))
                     {
                        continue;
                     }
                  }

                  model_value = CalcConvert.ToDouble(o);

                  // The goal here is to avoid the floating point error
                  if (Math.Floor(model_value) == model_value)
                  {
                     rollingSum += model_value;
                  }
                  else
                  {
                     fractionSum += model_value;
                  }  

                  extraValueRowlist.Add(model_startrow);
               }
            }
         }

         // With no numeric rows the sum is 0 and no division happens, so result is 0.
         result = rollingSum + fractionSum;
         int count = extraValueRowlist.Count;
         if (count > 0)
         {
            result = (double)(result / count);
         }
         return true;
      }


      /// <summary>
      /// 利用过滤方式过滤所指定的行。
      /// </summary>
      /// <param name="columnIndex">过滤方式适用的列。</param>
      /// <returns>返回值为整数数组，为列表将顯示的数值的清单。</returns>
      public override int[] Filter(int columnIndex)
      {
         // Passes -1 for both bounds, the sentinel that this class elsewhere widens to the whole
         // sheet.
         return ((IIntFilter3)this).Filter(columnIndex, -1, -1);
      }


      int[] IIntFilter3.Filter(int col, int startRow, int endRow)
      {
         // Not view-based: the rows are treated as the default non-view case.
         return ((IIntFilter4)this).Filter(col, startRow, endRow, false);
      }

      int[] IIntFilter4.Filter(int columnIndex, int startRow, int endRow, bool isView)
      {
         // Returns null when HasWorksheetData is set. Otherwise a new DynamicFilterRowItem
         // carrying only the current Type and OwnerSheet computes the rows, and this item's stored
         // base and max values are not passed to it.
         if (HasWorksheetData) return null;

         DynamicFilterRowItem gcFilter = new DynamicFilterRowItem(Type);
         gcFilter.SheetView = OwnerSheet;
         return ((IIntFilter4)gcFilter).Filter(columnIndex, startRow, endRow, isView);
      }

      /// <summary>
      /// Fills BaseValueStored and MaxValue from the filter type. Period types take a start and end
      /// date from LocalizedStrings converted to OA dates. M1 to M12 set only the base to the month
      /// number and leave MaxValue as it was. Q1 to Q4 set a month range with an exclusive upper
      /// bound, so Q2 gives 4..7, meaning months 4 to 6. Any other type, including the average
      /// types, resets both values to 0.
      /// </summary>
      private void GetRange()
      {
         System.DateTime baseDate, maxDate;
         switch (dynamicFilterType)
         {
            case DynamicFilterType.LastMonth:
               LocalizedStrings.GetLastMonth(out baseDate, out maxDate);
               this.BaseValueStored = baseDate.ToOADate();
               this.MaxValue = maxDate.ToOADate();
               break;

            case DynamicFilterType.LastQuarter:
               LocalizedStrings.GetLastQuarter(out baseDate, out maxDate);
               this.BaseValueStored = baseDate.ToOADate();
               this.MaxValue = maxDate.ToOADate();
               break;

            case DynamicFilterType.LastWeek:
               LocalizedStrings.GetLastWeek(out baseDate, out maxDate);
               this.BaseValueStored = baseDate.ToOADate();
               this.MaxValue = maxDate.ToOADate();
               break;

            case DynamicFilterType.LastYear:
               LocalizedStrings.GetLastYear(out baseDate, out maxDate);
               this.BaseValueStored = baseDate.ToOADate();
               this.MaxValue = maxDate.ToOADate();
               break;

            case DynamicFilterType.M1:
               this.BaseValueStored = 1;
               break;

            case DynamicFilterType.M2:
               this.BaseValueStored = 2;
               break;

            case DynamicFilterType.M3:
               this.BaseValueStored = 3;
               break;

            case DynamicFilterType.M4:
               this.BaseValueStored = 4;
               break;

            case DynamicFilterType.M5:
               this.BaseValueStored = 5;
               break;

            case DynamicFilterType.M6:
               this.BaseValueStored = 6;
               break;

            case DynamicFilterType.M7:
               this.BaseValueStored = 7;
               break;

            case DynamicFilterType.M8:
               this.BaseValueStored = 8;
               break;

            case DynamicFilterType.M9:
               this.BaseValueStored = 9;
               break;

            case DynamicFilterType.M10:
               this.BaseValueStored = 10;
               break;

            case DynamicFilterType.M11:
               this.BaseValueStored = 11;
               break;

            case DynamicFilterType.M12:
               this.BaseValueStored = 12;
               break;

            case DynamicFilterType.NextMonth:
               LocalizedStrings.GetNextMonth(out baseDate, out maxDate);
               this.BaseValueStored = baseDate.ToOADate();
               this.MaxValue = maxDate.ToOADate();
               break;

            case DynamicFilterType.NextQuarter:
               LocalizedStrings.GetNextQuarter(out baseDate, out maxDate);
               this.BaseValueStored = baseDate.ToOADate();
               this.MaxValue = maxDate.ToOADate();
               break;

            case DynamicFilterType.NextWeek:
               LocalizedStrings.GetNextWeek(out baseDate, out maxDate);
               this.BaseValueStored = baseDate.ToOADate();
               this.MaxValue = maxDate.ToOADate();
               break;

            case DynamicFilterType.NextYear:
               LocalizedStrings.GetNextYear(out baseDate, out maxDate);
               this.BaseValueStored = baseDate.ToOADate();
               this.MaxValue = maxDate.ToOADate();
               break;

            case DynamicFilterType.Q1:
               this.BaseValueStored = 1;
               this.MaxValue = 4;
               break;

            case DynamicFilterType.Q2:
               this.BaseValueStored = 4;
               this.MaxValue = 7;
               break;

            case DynamicFilterType.Q3:
               this.BaseValueStored = 7;
               this.MaxValue = 10;
               break;

            case DynamicFilterType.Q4:
               this.BaseValueStored = 10;
               this.MaxValue = 13;
               break;

            case DynamicFilterType.ThisMonth:
               LocalizedStrings.GetThisMonth(out baseDate, out maxDate);
               this.BaseValueStored = baseDate.ToOADate();
               this.MaxValue = maxDate.ToOADate();
               break;

            case DynamicFilterType.ThisQuarter:
               LocalizedStrings.GetThisQuarter(out baseDate, out maxDate);
               this.BaseValueStored = baseDate.ToOADate();
               this.MaxValue = maxDate.ToOADate();
               break;

            case DynamicFilterType.ThisWeek:
               LocalizedStrings.GetThisWeek(out baseDate, out maxDate);
               this.BaseValueStored = baseDate.ToOADate();
               this.MaxValue = maxDate.ToOADate();
               break;

            case DynamicFilterType.ThisYear:
               LocalizedStrings.GetThisYear(out baseDate, out maxDate);
               this.BaseValueStored = baseDate.ToOADate();
               this.MaxValue = maxDate.ToOADate();
               break;

            case DynamicFilterType.Today:
               LocalizedStrings.GetToday(out baseDate, out maxDate);
               this.BaseValueStored = baseDate.ToOADate();
               this.MaxValue = maxDate.ToOADate();
               break;

            case DynamicFilterType.Tomorrow:
               LocalizedStrings.GetTomorrow(out baseDate, out maxDate);
               this.BaseValueStored = baseDate.ToOADate();
               this.MaxValue = maxDate.ToOADate();
               break;

            case DynamicFilterType.YearToDate:
               LocalizedStrings.GetYearToDate(out baseDate, out maxDate);
               this.BaseValueStored = baseDate.ToOADate();
               this.MaxValue = maxDate.ToOADate();
               break;

            case DynamicFilterType.Yesterday:
               LocalizedStrings.GetYesterday(out baseDate, out maxDate);
               this.BaseValueStored = baseDate.ToOADate();
               this.MaxValue = maxDate.ToOADate();
               break;

            default:
               this.BaseValueStored = 0;
               this.MaxValue = 0;
               break;
         }
      }
      #endregion

      /// <summary>
      /// 利用过滤方式，过滤指定的行。
      /// </summary>
      /// <param name="columnIndex">过滤方式适用的列。</param>
      /// <param name="filteredInRowList">过滤后的内容。</param>
      /// <returns>如果返回值为 true，则指定的列将会出现于列表中；否则不会出现。</returns>
      public override bool ShowInDropDown(int columnIndex, int[] filteredInRowList)
      {
         // Every dynamic item is offered in the drop-down, whatever the column or the filtered
         // rows.
         return true;
      }

      /// <summary>
      /// 获取过滤器的名称。
      /// </summary>
      public string Label
      {
         // The resource key is built from the enum name, so Today looks up "DynamicFilter.Today".
         get { return LocalizedStrings.GetString("DynamicFilter." + dynamicFilterType.ToString()); }
      }

      /// <summary>
      /// 利用动态属性，以对象的形式返回过滤器的类型。
      /// </summary>
      public object ObjectValue
      {
         get { return null; }
         // Accepts a DynamicFilterType directly or any value Enum.IsDefined recognizes, which is
         // then parsed from its ToString text: "Q1" becomes Q1. Any other value keeps the current
         // type. The result is applied through the Type setter.
         set
         {
            DynamicFilterType t = Type;
            if (value is DynamicFilterType)
            {
               t = (DynamicFilterType)value;
            }
            else if (Enum.IsDefined(typeof(DynamicFilterType), value))
            {
               t = (DynamicFilterType)Enum.Parse(typeof(DynamicFilterType), value.ToString());
            }
            Type = t;
         }
      }
      /// <summary>
      /// 启用或禁用对象编辑。
      /// </summary>
      public bool IsObjectValueEditable
      {
         get { return false; }
      }

      /// <summary>
      /// 将目前的对象复制到新的对象。
      /// </summary>
      public object Clone()
      {
         // Built through the public constructor so the type passes through the Type setter, then
         // both numeric bounds are copied over.
         DynamicFilterItem o = new DynamicFilterItem(Type);

         o.BaseValueStored = this.BaseValueStored;
         o.MaxValue = this.MaxValue;

         return o;
      }

      /// <summary>
      /// Reads the versioned keys first, and a missing key throws SerializationException. On that
      /// exception it falls back to short keys when the stored type is exactly DynamicFilterItem,
      /// otherwise to fully qualified keys, and then to keys qualified only by the class name.
      /// Fields are set directly without going through Type.
      /// </summary>
      protected DynamicFilterItem(SerializationInfo info, StreamingContext context)
         : 
         base(info, context)
      {
         try
         {
            // GetValue throws SerializationException when no field is found.
            int version = info.GetInt32("DynamicFilterItem_saveVersion");
            if (version >= 1)
            {
               displayAtTopOfList = info.GetBoolean("displayAtTop");
               dynamicFilterType = (DynamicFilterType)info.GetValue("dynamicFilterType", typeof(DynamicFilterType));
            }
         }
         catch (SerializationException) 
         {
            if (info.ObjectType == typeof(DynamicFilterItem))
            {
               displayAtTopOfList = info.GetBoolean("a");
               dynamicFilterType = (DynamicFilterType)info.GetValue("f", typeof(DynamicFilterType));
            }
            else
            {
               try
               {
                  displayAtTopOfList = info.GetBoolean("FarPoint.Win.Spread.DynamicFilterItem+a");
                  dynamicFilterType = (DynamicFilterType)info.GetValue("FarPoint.Win.Spread.DynamicFilterItem+f", typeof(DynamicFilterType));
               }
               catch (SerializationException) { 
                  displayAtTopOfList = info.GetBoolean("DynamicFilterItem+a");
                  dynamicFilterType = (DynamicFilterType)info.GetValue("DynamicFilterItem+f", typeof(DynamicFilterType));
               }
            }
         }
      }

      public override void GetObjectData(SerializationInfo info, StreamingContext context)
      {
         // Writes the version and the two fields. Type is read through the property, so a common
         // filter's type is what gets saved.
         base.GetObjectData(info, context);
         info.AddValue("DynamicFilterItem_saveVersion", DYNAMICFILTERITEM_SAVE_VERSION);
         info.AddValue("displayAtTop", displayAtTopOfList);
         info.AddValue("dynamicFilterType", Type);
      }

      /// <summary>
      /// 确定指定的对像是否等于目前的对像。
      /// </summary>
      public override bool Equals(object obj)
      {
         // Equality requires base equality and the same Type, where Type may come from the common
         // filter.
         if ((obj is DynamicFilterItem) && (base.Equals(obj)))
         {
            DynamicFilterItem o = (DynamicFilterItem)obj;
            return (Type == o.Type);
         }
         return false;
      }

      /// <summary>
      /// 返回该指定实例的哈希代码。
      /// </summary>
      public override int GetHashCode()
      {
         // Uses only the base hash. Equals also requires base.Equals, so the Type check can only
         // narrow equality and never makes unequal base objects equal.
         return base.GetHashCode();
      }

      /// <summary>
      /// 从XmlNodeReader中将XML文字列取出。
      /// </summary>
      /// <param name="r">XmlNodeReader类型的目标序列化XML列。</param>
      public override bool Deserialize(XmlNodeReader r)
      {
         // After the base part, and unless the element is empty, it reads nodes while flags record
         // which child element is open, and routes each text node to the matching field. Type text
         // lands in the isDynamicFilterTag branch because that flag stays set for the whole
         // DynamicFilter element while the other flags are false. Text is lowercased because
         // Serialize writes "True" through ToString, which XmlConvert.ToBoolean accepts only as
         // "true". The loop ends at the DynamicFilter end tag or when the reader runs out.
         bool valid = base.Deserialize(r);
         if (valid && !r.IsEmptyElement)
         {
            bool doRead = true;
            bool isDynamicFilterTag = false;
            bool isDisplayAtTopOfList = false;
            bool isBaseValue = false;             
            bool isMaxValue = false;     
            bool isDynamicFilterType = false;    
            bool found = false;
            do 
            {
               if (doRead)
               {
                  if (!r.Read()) break;
               }
               else
               {
                  doRead = true;
               }

               switch (r.NodeType)
               {
                  case XmlNodeType.Element:
                     if(r.Name.Equals("DynamicFilter"))
                     {
                        isDynamicFilterTag=true;
                     }
                     else if(r.Name.Equals("displayAtTopOfList"))
                     {
                        isDisplayAtTopOfList=true;
                     }
                     else if(r.Name.Equals("baseValue"))
                     {
                        isBaseValue=true;
                     }
                     else if(r.Name.Equals("maxValue"))
                     {
                        isMaxValue=true;
                     }
                     else if(r.Name.Equals("dynamicFilterType"))
                     {
                        isDynamicFilterType=true;
                     }
                     break;

                  case XmlNodeType.Text:
                     if(isDisplayAtTopOfList)
                     {
                        displayAtTopOfList=XmlConvert.ToBoolean(r.Value.ToLower(CultureInfo.InvariantCulture));
                     }
                     else if(isBaseValue)
                     {
                        BaseValueStored=XmlConvert.ToDouble(r.Value.ToLower(CultureInfo.InvariantCulture));
                     }
                     else if(isMaxValue)
                     {
                        MaxValue=XmlConvert.ToDouble(r.Value.ToLower(CultureInfo.InvariantCulture));
                     }
                     else if(isDynamicFilterTag)
                     {
                        dynamicFilterType=(DynamicFilterType) Serializer.DeserializeEnumValue(r.Value, typeof(DynamicFilterType));
                     }
                     break;

                  case XmlNodeType.EndElement:
                     if((isDynamicFilterTag) && (r.Name.Equals("DynamicFilter")))
                     {
                        found=true;
                     }
                     else if((isDisplayAtTopOfList) && (r.Name.Equals("displayAtTopOfList")))
                     {
                        isDisplayAtTopOfList=false;
                     }
                     else if((isBaseValue) && (r.Name.Equals("baseValue")))
                     {
                        isBaseValue=false;
                     }
                     else if((isMaxValue) && (r.Name.Equals("maxValue")))
                     {
                        isMaxValue=false;
                     }
                     else if((isDynamicFilterType) && (r.Name.Equals("dynamicFilterType")))
                     {
                        isDynamicFilterType=false;
                     }
                     break;
               }
            }
            while (!(found));
         }
         return valid;
      }

      /// <summary>
      /// 将XmlTextReader写成XML字列。
      /// </summary>
      /// <param name="w">XmlTextReader目标类别，该类别写对XML的结果。</param>
      public override bool Serialize(XmlTextWriter w)
      {
         // Writes a DynamicFilter element with four children. baseValue comes from BaseValue, so
         // it reflects the common filter when one is active, and numbers use invariant culture so
         // Deserialize can parse them back.
         bool valid = base.Serialize(w);
         if (valid)
         {
            w.WriteStartElement("DynamicFilter");
            w.WriteElementString("displayAtTopOfList", displayAtTopOfList.ToString(CultureInfo.InvariantCulture));
            w.WriteElementString("baseValue", (BaseValue.ToString(CultureInfo.InvariantCulture)));
            w.WriteElementString("maxValue", MaxValue.ToString(CultureInfo.InvariantCulture));
            Serializer.SerializeEnum(Type, "dynamicFilterType", w);
            w.WriteEndElement();
         }
         return valid;
      }

      /// <summary>
      /// When backed by common data, the value is read from CommonFilter cast as DynamicItemFilter.
      /// Otherwise it is the locally stored value.
      /// </summary>
      internal double BaseValue
      {
         get
         {
            if (IsUseSpreadCommonData)
            {
               return (CommonFilter as DynamicItemFilter).Value;
            }
            else
            {
               return BaseValueStored;
            }
         }
      }

      /// <summary>
      /// 获取或设置目前的对像的过滤器类型。
      /// </summary>
      public DynamicFilterType Type
      {
         // Reads and writes go to the common filter, converting between the two enum types, while
         // IsUseSpreadCommonData is set. Otherwise they use the local field.
         get 
         {
            if (IsUseSpreadCommonData)
            {
               return FilterConverter.ToFarPointDynamicFilterType(((GrapeCity.Spreadsheet.DynamicFilter)CommonFilter).Type);  
            }
            return dynamicFilterType; 
         }
         set 
         { 
            if (IsUseSpreadCommonData)
            {
               ((GrapeCity.Spreadsheet.DynamicFilter)CommonFilter).Type = FilterConverter.ToGrapeCityDynamicFilterType(value); 
            }
            else       
            dynamicFilterType = value;
         }

      }

      internal override bool IsSpecialItem()
      {
         return true;
      }

   }
}

/*
 * Wraps each kind of spreadsheet auto-filter around a filter item, so that row filtering is done
 * by the item and the results are written into the worksheet's filter-out bitmap. Each wrapper
 * keeps its own filter item and exposes it through IFilterItemHolder. Most constructors create a
 * fresh item and point its CommonFilter back at the wrapper. Initialize passes the owner to the
 * base class and then to the item. ApplyInternal either defers to the base filter, when the item
 * reports HasWorksheetData, or marks the rows returned by FilterConverter.GetMissingIndexes. Rows
 * are mapped from view to model rows when the active view has mapped rows.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Win.AutoFilter;
using FarPoint.Win.Spread;

/// <summary>
/// Generic wrapper for any IFilterItem. Unlike the typed wrappers below, it overrides Apply and
/// clamps the row range itself.
/// </summary>
internal class ItemFilter : GrapeCity.Spreadsheet.Win.AutoFilter.BaseFilter, IFilterItemHolder
{
    #region Fields

    /// <summary>
    /// May be null; CanExportToExcel treats a null item as not exportable, and Dispose skips it
    /// because the type test fails.
    /// </summary>
    private IFilterItem filter;

    #endregion

    #region Constructors

    public ItemFilter(IFilterItem filter)
    {
        this.filter = filter;
    }

    #endregion

    #region Properties

    IFilterItem IFilterItemHolder.FilterItem { get { return filter; } }

    #endregion

    #region Methods

    /// <summary>
    /// Sets a bit in filterOutList for each row that the item's result leaves out of the range
    /// row..row2. A negative bound means "open": row -1 starts at 0, and row2 -1 runs to the last
    /// sheet row.
    /// </summary>
    protected internal override void Apply(GrapeCity.Spreadsheet.Worksheet worksheet, int column, int row, int row2, GrapeCity.Spreadsheet.IndexBitmap filterOutList)
    {
        // The range is only rejected as inverted when row2 is a real bound. For example, row 5 and
        // row2 3 returns at once, while row 5 and row2 -1 goes on.
        if (row2 >= 0 && row > row2)
            return;

        IIntFilter3 filterItem = filter as IIntFilter3;
        int[] rows = null;
        // Example: with 100 rows, row -1 and row2 -1 become 0 and 99.
        if (row < 0)
            row = 0;
        if (row2 < 0)
            row2 = ((WorksheetBase)worksheet).RowCount - 1;

        // Items that implement IIntFilter3 are asked only about the clamped range. Other items
        // evaluate the whole column.
        if (filterItem != null)
        {
            rows = filterItem.Filter(column, row, row2);
        }
        else
        {
            rows = this.filter.Filter(column);
        }
        // Given the rows the item returned, the range and the last row index, this yields the rows
        // to mark. Those rows are exactly what gets set in filterOutList below.
        int[] sortRows = FilterConverter.GetMissingIndexes(rows, row, row2, ((WorksheetBase)worksheet).RowCount - 1);
        if (sortRows != null && sortRows.Length != 0)
        {
            SpreadWorksheetAdapter view = worksheet as SpreadWorksheetAdapter;
            // The indexes so far are view rows, but the bitmap is filled with model rows when the
            // view maps rows. For example, if view row 3 shows model row 7, bit 7 is set. This
            // branch returns so that unmapped indexes are not also set.
            if (view.ActiveView.HasMappedRow)
            {
                for (int i = 0,
                    length = sortRows.Length;
                    i < length; i++)
                {
                    filterOutList.Set(view.GetModelRowFromViewRow(sortRows[i]));
                }
                return;
            }
            // No row mapping, so view and model indexes match and are set directly.
            for (int i = 0,
                length = sortRows.Length;
                i < length; i++)
            {
                filterOutList.Set(sortRows[i]);
            }
        }
    }

    /// <summary>
    /// Export is allowed only when the filter range has a real row, the item exists, and the item
    /// is a BaseFilterItem whose IsSpecialItem returns true.
    /// </summary>
    internal override bool CanExportToExcel(GrapeCity.Spreadsheet.AutoFilter autoFilter)
    {
        if (autoFilter != null)
        {
            if (autoFilter.Range.Row == -1)
                return false;
        }

        if (this.filter == null)
            return false;

        BaseFilterItem bfi = filter as BaseFilterItem;
        return bfi != null && bfi.IsSpecialItem() == true;
    }

    internal override void ExportExcel(XmlWriter xw, GrapeCity.Spreadsheet.IO.OpenXml.ExportContext context)
    {
    }
    /// <summary>
    /// The copy gets a cloned item when the item is ICloneable. Otherwise both filters share the
    /// same item instance.
    /// </summary>
    public override GrapeCity.Spreadsheet.Filter Clone()
    {
        IFilterItem fi = this.filter is ICloneable ? (IFilterItem)((ICloneable)this.filter).Clone() : this.filter;
        ItemFilter f = new ItemFilter(fi);
        // An ActiveFilterItem copy has its btk pointed at the new wrapper rather than the one
        // being cloned.
        if (fi is ActiveFilterItem)
            ((ActiveFilterItem)fi).btk = f;
        return f;
    }

    /// <summary>
    /// The base is disposed first, and m_a is called only when the item is an ActiveFilterItem.
    /// </summary>
    internal override void Dispose()
    {
        base.Dispose();
        if (this.filter is ActiveFilterItem)
        {
            ((ActiveFilterItem)this.filter).m_a();
        }
    }
    #endregion
}

/// <summary>
/// Dynamic filter wrapper. Its threshold comes from the item's GetAverageValue rather than from the
/// base computation.
/// </summary>
internal class DynamicItemFilter : SpreadDynamicFilter, IFilterItemHolder
{
    #region Fields

    private DynamicFilterItem filter;

    #endregion

    public DynamicItemFilter() : base()
    {
        this.filter = new DynamicFilterItem();
        this.filter.CommonFilter = this;
    }

    public DynamicItemFilter(DynamicFilterType type) : base(type)
    {
        this.filter = new DynamicFilterItem();
        this.filter.CommonFilter = this;
    }

    /// <summary>
    /// The supplied item is stored as is; CommonFilter is not set here, so the caller must link it
    /// to this wrapper.
    /// </summary>
    public DynamicItemFilter(DynamicFilterItem filter, DynamicFilterType type) : base(type)
    {
        this.filter = filter;
    }

    /// <summary>
    /// Only the base dynamic filter settings are copied; the item is new, so no item state carries
    /// over.
    /// </summary>
    public DynamicItemFilter(GrapeCity.Spreadsheet.DynamicFilter filter) : base(filter)
    {
        this.filter = new DynamicFilterItem();
        this.filter.CommonFilter = this;
    }

    /// <summary>
    /// Sealed so the item is always initialized with the same owner, right after the base.
    /// </summary>
    protected sealed override void Initialize(IAutoFilterOwner owner)
    {
        base.Initialize(owner);
        this.filter?.Initialize(owner);
    }

    /// <summary>
    /// Returns the item's result, and threshold is whatever the item writes out.
    /// </summary>
    internal override bool CalculateThreshold(WorksheetBase worksheet, int index, int row, int row2, out double threshold)
    {
        return this.filter.GetAverageValue(index, row, row2, out threshold);
    }

    IFilterItem IFilterItemHolder.FilterItem { get { return this.filter; } }

    /// <summary>
    /// Goes through the copy constructor, so the clone gets a fresh item linked to itself.
    /// </summary>
    public override GrapeCity.Spreadsheet.Filter Clone()
    {
        return new DynamicItemFilter((GrapeCity.Spreadsheet.DynamicFilter)this);
    }
    #region Private Methods

    /// <summary>
    /// Unlike ItemFilter.Apply, row and row2 are passed on as given, with no clamping.
    /// </summary>
    internal override void ApplyInternal(GrapeCity.Spreadsheet.Worksheet worksheet, int column, int row, int row2, GrapeCity.Spreadsheet.IndexBitmap filterOutList)
    {
        int[] rows = ((IIntFilter3)this.filter).Filter(column, row, row2);
        // When the item has worksheet data, the base implementation does the filtering and the
        // rows computed above are not used.
        if (this.filter.HasWorksheetData)
        {
            base.ApplyInternal(worksheet, column, row, row2, filterOutList);
            return;
        }
        // The rows to mark are built the same way as in ItemFilter.Apply, including the mapped-row
        // translation.
        int[] sortRows = FilterConverter.GetMissingIndexes(rows, row, row2, ((WorksheetBase)worksheet).RowCount - 1);
        if (sortRows != null && sortRows.Length != 0)
        {
            SpreadWorksheetAdapter view = worksheet as SpreadWorksheetAdapter;
            if (view.ActiveView.HasMappedRow)
            {
                for (int i = 0,
                    length = sortRows.Length;
                    i < length; i++)
                {
                    filterOutList.Set(view.GetModelRowFromViewRow(sortRows[i]));
                }
                return;
            }
            for (int i = 0,
                length = sortRows.Length;
                i < length; i++)
            {
                filterOutList.Set(sortRows[i]);
            }
        }
    }
    #endregion
    internal override void Dispose()
    {
        base.Dispose();
        ((ActiveFilterItem)this.filter).m_a();
    }
}

/// <summary>
/// Top-10 wrapper. Its threshold and row selection come from the item's ComputeTopRows.
/// </summary>
internal class Top10ItemFilter : SpreadTop10Filter, IFilterItemHolder
{
    #region Fields

    private Top10FilterItem filter;

    #endregion

    public Top10ItemFilter() : base()
    {
        this.filter = new Top10FilterItem();
        this.filter.CommonFilter = this;
    }

    public Top10ItemFilter(bool top, int value, bool percent) : base(top, value, percent)
    {
        this.filter = new Top10FilterItem();
        this.filter.CommonFilter = this;
    }

    /// <summary>
    /// Also takes the already computed FilterValue, which the copy constructor below does not pass.
    /// CommonFilter is left for the caller to set.
    /// </summary>
    public Top10ItemFilter(Top10FilterItem filter, bool top, int value, bool percent, double filterValue) : base(top, value, percent, filterValue)
    {
        this.filter = filter;
    }

    /// <summary>
    /// Copies the top order, value and percent flag only.
    /// </summary>
    public Top10ItemFilter(GrapeCity.Spreadsheet.Top10Filter filter) : base(filter.TopOrder, filter.Value, filter.FilterByPercent)
    {
        this.filter = new Top10FilterItem();
        this.filter.CommonFilter = this;
    }

    protected sealed override void Initialize(IAutoFilterOwner owner)
    {
        base.Initialize(owner);
        this.filter?.Initialize(owner);
    }
    internal override bool CalculateThreshold(GrapeCity.Spreadsheet.Worksheet worksheet, int index, int row, int row2, out double threshold, out bool isGrapeCityExtension)
    {
        // Both trailing flags are passed as false; the threshold and the extension flag come
        // straight from the item.
        return this.filter.ComputeTopRows(index, row, row2, out threshold, out isGrapeCityExtension, false, false);
    }
    IFilterItem IFilterItemHolder.FilterItem { get { return this.filter; } }

    /// <summary>
    /// Uses the constructor that keeps FilterValue, so the clone does not need to recompute the
    /// threshold.
    /// </summary>
    public override GrapeCity.Spreadsheet.Filter Clone()
    {
        Top10FilterItem filter = new Top10FilterItem();
        Top10ItemFilter f = new Top10ItemFilter(filter, base.TopOrder, base.Value, base.FilterByPercent, base.FilterValue);
        // Needed because that constructor does not link the item back to its wrapper.
        filter.CommonFilter = f;
        return f;
    }
    #region Private Methods
    /// <summary>
    /// Same flow as the other wrappers: the item's rows are used only when it has no worksheet
    /// data.
    /// </summary>
    internal override void ApplyInternal(GrapeCity.Spreadsheet.Worksheet worksheet, int column, int row, int row2, GrapeCity.Spreadsheet.IndexBitmap filterOutList)
    {
        int[] rows = ((IIntFilter3)this.filter).Filter(column, row, row2);
        if (this.filter.HasWorksheetData)
        {
            base.ApplyInternal(worksheet, column, row, row2, filterOutList);
            return;
        }
        int[] sortRows = FilterConverter.GetMissingIndexes(rows, row, row2, ((WorksheetBase)worksheet).RowCount - 1);
        if (sortRows != null && sortRows.Length != 0)
        {
            SpreadWorksheetAdapter view = worksheet as SpreadWorksheetAdapter;
            if (view.ActiveView.HasMappedRow)
            {
                for (int i = 0,
                    length = sortRows.Length;
                    i < length; i++)
                {
                    filterOutList.Set(view.GetModelRowFromViewRow(sortRows[i]));
                }
                return;
            }
            for (int i = 0,
                length = sortRows.Length;
                i < length; i++)
            {
                filterOutList.Set(sortRows[i]);
            }
        }
    }
    #endregion
    internal override void Dispose()
    {
        base.Dispose();
        ((ActiveFilterItem)this.filter).m_a();
    }
}

/// <summary>
/// Custom criteria wrapper, holding up to two criteria joined by the and flag.
/// </summary>
internal class CustomItemFilter : SpreadCustomFilter, IFilterItemHolder
{
    #region Fields

    private CustomFilterItem filter;

    #endregion

    public CustomItemFilter() : base()
    {
        this.filter = new CustomFilterItem();
        this.filter.CommonFilter = this;
    }

    public CustomItemFilter(GrapeCity.Spreadsheet.CustomFilterCriteria criteria1, GrapeCity.Spreadsheet.CustomFilterCriteria criteria2, bool and) : base(criteria1, criteria2, and)
    {
        this.filter = new CustomFilterItem();
        this.filter.CommonFilter = this;
    }

    public CustomItemFilter(GrapeCity.Spreadsheet.CustomFilterCriteria criteria) : base(criteria)
    {
        this.filter = new CustomFilterItem();
        this.filter.CommonFilter = this;
    }

    /// <summary>
    /// The supplied item is stored without setting its CommonFilter.
    /// </summary>
    public CustomItemFilter(CustomFilterItem filter, GrapeCity.Spreadsheet.CustomFilterCriteria criteria1, GrapeCity.Spreadsheet.CustomFilterCriteria criteria2, bool and) : base(criteria1, criteria2, and)
    {
        this.filter = filter;
    }

    public CustomItemFilter(GrapeCity.Spreadsheet.CustomFilter filter) : base(filter.Criteria1, filter.Criteria2, filter.And)
    {
        this.filter = new CustomFilterItem();
        this.filter.CommonFilter = this;
    }

    protected sealed override void Initialize(IAutoFilterOwner owner)
    {
        base.Initialize(owner);
        this.filter?.Initialize(owner);
    }

    IFilterItem IFilterItemHolder.FilterItem { get { return this.filter; } }

    /// <summary>
    /// The clone keeps both criteria and the join flag, but gets a new item.
    /// </summary>
    public override GrapeCity.Spreadsheet.Filter Clone()
    {
        return new CustomItemFilter((GrapeCity.Spreadsheet.CustomFilter)this);
    }

    #region Private Methods

    /// <summary>
    /// Checks HasWorksheetData before asking the item for rows, so the item's Filter is not called
    /// when the base handles the range.
    /// </summary>
    internal override void ApplyInternal(GrapeCity.Spreadsheet.Worksheet worksheet, int column, int row, int row2, GrapeCity.Spreadsheet.IndexBitmap filterOutList)
    {
        if (this.filter.HasWorksheetData)
        {
            base.ApplyInternal(worksheet, column, row, row2, filterOutList);
            return;
        }

        int[] rows = ((IIntFilter3)this.filter).Filter(column, row, row2);
        int[] sortRows = FilterConverter.GetMissingIndexes(rows, row, row2, ((WorksheetBase)worksheet).RowCount - 1);
        if (sortRows != null && sortRows.Length != 0)
        {
            SpreadWorksheetAdapter view = worksheet as SpreadWorksheetAdapter;
            if (view.ActiveView.HasMappedRow)
            {
                for (int i = 0,
                    length = sortRows.Length;
                    i < length; i++)
                {
                    filterOutList.Set(view.GetModelRowFromViewRow(sortRows[i]));
                }
                return;
            }
            for (int i = 0,
                length = sortRows.Length;
                i < length; i++)
            {
                filterOutList.Set(sortRows[i]);
            }
        }
    }
    #endregion
    internal override void Dispose()
    {
        base.Dispose();
        ((ActiveFilterItem)this.filter).m_a();
    }
}

/// <summary>
/// Icon filter wrapper, keyed by a single conditional-format icon.
/// </summary>
internal class IconItemFilter : SpreadIconFilter, IFilterItemHolder
{
    #region Fields

    private IconFilterItem filter;

    #endregion

    public IconItemFilter() : base()
    {
        this.filter = new IconFilterItem();
        this.filter.CommonFilter = this;
    }

    public IconItemFilter(GrapeCity.Spreadsheet.CfIcon icon) : base(icon)
    {
        this.filter = new IconFilterItem();
        this.filter.CommonFilter = this;
    }

    /// <summary>
    /// Keeps the given item without linking it back to this wrapper.
    /// </summary>
    public IconItemFilter(IconFilterItem filter, GrapeCity.Spreadsheet.CfIcon icon) : base(icon)
    {
        this.filter = filter;
    }

    public IconItemFilter(GrapeCity.Spreadsheet.IconFilter filter) : base(filter.Icon)
    {
        this.filter = new IconFilterItem();
        this.filter.CommonFilter = this;
    }

    protected sealed override void Initialize(IAutoFilterOwner owner)
    {
        base.Initialize(owner);
        this.filter?.Initialize(owner);
    }

    IFilterItem IFilterItemHolder.FilterItem { get { return this.filter; } }

    /// <summary>
    /// Only the icon carries over; the item is new.
    /// </summary>
    public override GrapeCity.Spreadsheet.Filter Clone()
    {
        return new IconItemFilter((GrapeCity.Spreadsheet.IconFilter)this);
    }

    #region Private Methods
    /// <summary>
    /// Takes row and row2 unclamped and marks rows just as the dynamic and top-10 wrappers do.
    /// </summary>
    internal override void ApplyInternal(GrapeCity.Spreadsheet.Worksheet worksheet, int column, int row, int row2, GrapeCity.Spreadsheet.IndexBitmap filterOutList)
    {
        int[] rows = ((IIntFilter3)this.filter).Filter(column, row, row2);
        if (this.filter.HasWorksheetData)
        {
            base.ApplyInternal(worksheet, column, row, row2, filterOutList);
            return;
        }
        int[] sortRows = FilterConverter.GetMissingIndexes(rows, row, row2, ((WorksheetBase)worksheet).RowCount - 1);
        if (sortRows != null && sortRows.Length != 0)
        {
            SpreadWorksheetAdapter view = worksheet as SpreadWorksheetAdapter;
            if (view.ActiveView.HasMappedRow)
            {
                for (int i = 0,
                    length = sortRows.Length;
                    i < length; i++)
                {
                    filterOutList.Set(view.GetModelRowFromViewRow(sortRows[i]));
                }
                return;
            }
            for (int i = 0,
                length = sortRows.Length;
                i < length; i++)
            {
                filterOutList.Set(sortRows[i]);
            }
        }
    }
    #endregion
    internal override void Dispose()
    {
        base.Dispose();
        ((ActiveFilterItem)this.filter).m_a();
    }
}

/// <summary>
/// Wrapper for a set of text and date-group values, with helpers that convert to and from
/// FilterItemValue.
/// </summary>
internal class MultiValuesItemFilter : SpreadMultiValuesFilter, IFilterItemHolder
{
    #region Fields

    private MultiValuesFilterItem filter;

    #endregion

    public MultiValuesItemFilter() : base()
    {
        this.filter = new MultiValuesFilterItem();
        this.filter.CommonFilter = this;
    }

    /// <summary>
    /// Starts with no values, and the given item's CommonFilter is not set here.
    /// </summary>
    public MultiValuesItemFilter(MultiValuesFilterItem filter) : base()
    {
        this.filter = filter;
    }

    /// <summary>
    /// Copies the date-group items, then the text items, then FilterByBlank from the source. The
    /// item is linked to this wrapper only after those values are added.
    /// </summary>
    public MultiValuesItemFilter(GrapeCity.Spreadsheet.MultiValuesFilter filter) : base()
    {
        this.filter = new MultiValuesFilterItem();
        for (int i = 0; i < filter.DateGroupItemCount; i++)
        {
            this.Add(filter.GetDateGroupItem(i));
        }
        for (int i = 0; i < filter.TextItemCount; i++)
        {
            this.Add(filter.GetTextItem(i));
        }
        this.FilterByBlank = filter.FilterByBlank;
        this.filter.CommonFilter = this;
    }

    protected sealed override void Initialize(IAutoFilterOwner owner)
    {
        base.Initialize(owner);
        this.filter?.Initialize(owner);
    }

    IFilterItem IFilterItemHolder.FilterItem { get { return this.filter; } }

    public override GrapeCity.Spreadsheet.Filter Clone()
    {
        return new MultiValuesItemFilter((GrapeCity.Spreadsheet.MultiValuesFilter)this);
    }

    /// <summary>
    /// DateTime values are tested as date-group items. Every other value type is tested by its
    /// stringValue.
    /// </summary>
    internal bool ContainsValue(FilterItemValue value)
    {
        if (value.valueType == FilterItemValue.ValueType.DateTime)
        {
            return this.Contains(value.ToDateGroupItem());
        }
        return this.Contains(value.stringValue);
    }

    /// <summary>
    /// Only String and DateTime values are added; a value of any other type is ignored.
    /// </summary>
    internal void AddValue(FilterItemValue value)
    {
        if (value.valueType == FilterItemValue.ValueType.String)
        {
            this.Add(value.stringValue);
            return;
        }

        if (value.valueType == FilterItemValue.ValueType.DateTime)
        {
            GrapeCity.Spreadsheet.DateGroupItem dgi = value.ToDateGroupItem();
            this.Add(dgi);
            return;
        }
    }

    /// <summary>
    /// Lists all date-group items first, then all text items, in index order.
    /// </summary>
    internal List<FilterItemValue> ToValueList()
    {
        // The capacity is the exact final count, for example 3 dates plus 2 texts gives 5.
        List<FilterItemValue> filterValues = new List<FilterItemValue>(this.DateGroupItemCount + this.TextItemCount);
        for (int i = 0; i < this.DateGroupItemCount; i++)
        {
            GrapeCity.Spreadsheet.DateGroupItem dateGroupItem = this.GetDateGroupItem(i);
            // Each date-group item becomes a DateTime, read with this filter's calendar, together
            // with its grouping converted to a DateTimeGrouping type.
            filterValues.Add(new FilterItemValue(AutoFilterExtensions.ToDateTime(dateGroupItem, AutoFilterExtensions.GetCalendar(this)), FilterConverter.ToDateTimeGroupingType(AutoFilterExtensions.GetDateTimeGrouping(dateGroupItem))));
        }

        for (int i = 0; i < this.TextItemCount; i++)
        {
            filterValues.Add(new FilterItemValue(this.GetTextItem(i)));
        }
        return filterValues;
    }
    #region Private Methods
    /// <summary>
    /// Same flow as the other wrappers: when the item has worksheet data, the base filter runs
    /// instead.
    /// </summary>
    internal override void ApplyInternal(GrapeCity.Spreadsheet.Worksheet worksheet, int column, int row, int row2, GrapeCity.Spreadsheet.IndexBitmap filterOutList)
    {
        int[] rows = ((IIntFilter3)this.filter).Filter(column, row, row2);
        if (this.filter.HasWorksheetData)
        {
            base.ApplyInternal(worksheet, column, row, row2, filterOutList);
            return;
        }
        int[] sortRows = FilterConverter.GetMissingIndexes(rows, row, row2, ((WorksheetBase)worksheet).RowCount - 1);
        if (sortRows != null && sortRows.Length != 0)
        {
            SpreadWorksheetAdapter view = worksheet as SpreadWorksheetAdapter;
            if (view.ActiveView.HasMappedRow)
            {
                for (int i = 0,
                    length = sortRows.Length;
                    i < length; i++)
                {
                    filterOutList.Set(view.GetModelRowFromViewRow(sortRows[i]));
                }
                return;
            }
            for (int i = 0,
                length = sortRows.Length;
                i < length; i++)
            {
                filterOutList.Set(sortRows[i]);
            }
        }
    }
    #endregion
    internal override void Dispose()
    {
        base.Dispose();
        ((ActiveFilterItem)this.filter).m_a();
    }
}

/// <summary>
/// Filters by fill or font color. It tracks a customize-composing flag, which the constructors set
/// and Clone carries over.
/// </summary>
internal class ColorItemFilter : SpreadColorFilter, IFilterItemHolder
{
    #region Fields

    private ColorFilterItem filter;

    #endregion

    public ColorItemFilter() : base()
    {
        this.filter = new ColorFilterItem();
        this.filter.CommonFilter = this;
    }

    /// <summary>
    /// Builds the base from fontColor and async only, and the customize-composing flag is always
    /// set to true. CommonFilter is not set on the supplied item.
    /// </summary>
    public ColorItemFilter(ColorFilterItem filter, FarPoint.Win.Spread.SheetView w, GrapeCity.Spreadsheet.Color fontColor, bool async) : base(fontColor, async)
    {
        this.filter = filter;
        this.SetCustomizeComposing(true);
    }

    /// <summary>
    /// A fill-based filter; the workbook is passed to the base together with the fill.
    /// </summary>
    public ColorItemFilter(GrapeCity.Spreadsheet.IWorkbook w, GrapeCity.Spreadsheet.Fill fill) : base(w, fill)
    {
        this.filter = new ColorFilterItem();
        this.filter.CommonFilter = this;
        this.SetCustomizeComposing(true);
    }

    /// <summary>
    /// The base always receives false as its second argument, and customizeComposing is taken from
    /// the caller.
    /// </summary>
    public ColorItemFilter(GrapeCity.Spreadsheet.Color w, bool isFontColor, bool customizeComposing) : base(w, false)
    {
        this.filter = new ColorFilterItem();
        this.filter.CommonFilter = this;
        this.SetCustomizeComposing(customizeComposing);
    }

    protected sealed override void Initialize(IAutoFilterOwner owner)
    {
        base.Initialize(owner);
        this.filter?.Initialize(owner);
    }

    IFilterItem IFilterItemHolder.FilterItem { get { return this.filter; } }

    /// <summary>
    /// Always reports false and leaves filterOutList unchanged.
    /// </summary>
    internal override bool ApplyFilteringAboveRow(GrapeCity.Spreadsheet.Worksheet worksheet, int column, int row, int row2, bool and, bool ignoreUserHiddenRows, GrapeCity.Spreadsheet.IndexBitmap filterOutList)
    {
        return false;
    }

    /// <summary>
    /// Rebuilds the clone from either the fill or the font color, picked by ByFillColor.
    /// </summary>
    public override GrapeCity.Spreadsheet.Filter Clone()
    {
        if (this.ByFillColor)
        {
            // The workbook comes from the item's owner sheet. If the item or its OwnerSheet is
            // null, null is passed as the workbook.
            return new ColorItemFilter((GrapeCity.Spreadsheet.IWorkbook)this.filter?.OwnerSheet?.Worksheet.SpreadBook, this.Fill);
        }
        // A font-color clone keeps the current customize-composing setting.
        return new ColorItemFilter(this.FontColor, false, this.GetCustomizeComposing());
    }
    #region Private Methods
    /// <summary>
    /// Asks the item for rows first, then hands off to the base when the item has worksheet data.
    /// </summary>
    internal override void ApplyInternal(GrapeCity.Spreadsheet.Worksheet worksheet, int column, int row, int row2, GrapeCity.Spreadsheet.IndexBitmap filterOutList)
    {
        int[] rows = ((IIntFilter3)this.filter).Filter(column, row, row2);
        if (this.filter.HasWorksheetData)
        {
            base.ApplyInternal(worksheet, column, row, row2, filterOutList); 
                return;
        }

        // Marks the left-out rows, translating view rows to model rows when the active view maps
        // rows.
        int[] sortRows = FilterConverter.GetMissingIndexes(rows, row, row2, ((WorksheetBase)worksheet).RowCount - 1);
        if (sortRows != null && sortRows.Length != 0)
        {
            SpreadWorksheetAdapter view = worksheet as SpreadWorksheetAdapter;
            if (view.ActiveView.HasMappedRow)
            {
                for (int i = 0,
                    length = sortRows.Length;
                    i < length; i++)
                {
                    filterOutList.Set(view.GetModelRowFromViewRow(sortRows[i]));
                }
                return;
            }
            for (int i = 0,
                length = sortRows.Length;
                i < length; i++)
            {
                filterOutList.Set(sortRows[i]);
            }
        }
    }
    #endregion
    /// <summary>
    /// The base is disposed before m_a is called on the item.
    /// </summary>
    internal override void Dispose()
    {
        base.Dispose();
        ((ActiveFilterItem)this.filter).m_a();
    }
}

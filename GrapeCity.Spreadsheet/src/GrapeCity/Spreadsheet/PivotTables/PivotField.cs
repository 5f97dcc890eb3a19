using System;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.Spreadsheet.PivotTables
{
    /// <summary>A field of a <see cref="PivotTable"/>: a column of its cache placed on the rows, columns, pages or data, or the "Values" field.</summary>
    public sealed class PivotField : IPivotField
    {
        /// <summary>The index of the "Values" field, as files write it.</summary>
        public const int DataPivotFieldIndex = -2;

        private readonly PivotTable owner;
        private PivotFieldOrientation orientation;
        private object currentPage;
        private string name;
        private ConsolidationFunction function;
        private ConsolidationFunction subtotals = ConsolidationFunction.Automatic;
        private FieldSortType autoSortOrder = FieldSortType.Ascending;
        private string autoSortField;
        private PivotFieldCalculation calculation;
        private string numberFormat;
        private readonly HashSet<object> hidden = new HashSet<object>(KeyComparer.Instance);
        private readonly HashSet<object> collapsed = new HashSet<object>(KeyComparer.Instance);
        private readonly List<PivotFilter> filters = new List<PivotFilter>();
        private HashSet<object> filterKeep;

        /// <summary>How the field groups its items, or null.</summary>
        internal PivotFieldGrouping Grouping { get; set; }

        internal PivotField(PivotTable owner, int sourceIndex, string sourceName)
        {
            this.owner = owner;
            SourceIndex = sourceIndex;
            SourceName = sourceName;
            name = sourceName;
        }

        /// <summary>The column of the cache this field reads (-2 for the "Values" field).</summary>
        internal int SourceIndex { get; }

        /// <summary>True for a field made by AddDataField (a data field of the table, not one of its source fields).</summary>
        internal bool IsDataField { get; set; }

        /// <summary>The order the field was placed in; orders fields of one orientation.</summary>
        internal int Order { get; set; }

        public string SourceName { get; }

        public string Name
        {
            get => name;
            set { name = value; owner.Refresh(); }
        }

        public string Caption
        {
            get => Name;
            set => Name = value;
        }

        public int Index => SourceIndex;

        public IPivotTable PivotTable => owner;

        public PivotFieldOrientation Orientation
        {
            get => orientation;
            set
            {
                if (orientation == value) return;
                orientation = value;
                Order = owner.NextOrder();
                owner.Refresh();
            }
        }

        /// <summary>Marks a data field without refreshing (the table lists it first).</summary>
        internal void PlaceAsData() { orientation = PivotFieldOrientation.Data; }

        /// <summary>Sets where the "Values" field is without refreshing.</summary>
        internal void Place(PivotFieldOrientation value) { orientation = value; }

        public int Position
        {
            get => owner.PositionOf(this);
            set { owner.Move(this, value); }
        }

        public ConsolidationFunction Function
        {
            get => function;
            set { function = value; owner.Refresh(); }
        }

        public object CurrentPage
        {
            get => currentPage;
            set { currentPage = value; owner.Refresh(); }
        }

        public FieldSortType AutoSortOrder => autoSortOrder;

        public string AutoSortField => autoSortField ?? Name;

        public void AutoSort(FieldSortType order, string field)
        {
            autoSortOrder = order;
            autoSortField = string.IsNullOrEmpty(field) || string.Equals(field, Name, StringComparison.OrdinalIgnoreCase) ? null : field;
            owner.Refresh();
        }

        public IPivotField BaseField { get; internal set; }

        public IPivotItem BaseItem { get; internal set; }

        /// <summary>Sets what a "show values as" calculation compares with.</summary>
        public void SetBase(IPivotField baseField, IPivotItem baseItem)
        {
            BaseField = baseField;
            BaseItem = baseItem;
            owner.Refresh();
        }

        public PivotFieldCalculation Calculation
        {
            get => calculation;
            set { calculation = value; owner.Refresh(); }
        }

        public PivotFieldDataType DataType
        {
            get
            {
                if (SourceIndex < 0) return PivotFieldDataType.Number;
                bool any = false;
                foreach (var r in owner.Cache.Records)
                {
                    var v = r[SourceIndex];
                    if (v == null) continue;
                    if (v is string) return PivotFieldDataType.Text;
                    if (!(v is DateTime)) return PivotFieldDataType.Number;
                    any = true;
                }
                return any ? PivotFieldDataType.Date : PivotFieldDataType.Number;
            }
        }

        public bool IsCalculated => false;

        public string NumberFormat
        {
            get => numberFormat;
            set { numberFormat = value; owner.Refresh(); }
        }

        public ConsolidationFunction Subtotals
        {
            get => subtotals;
            set { subtotals = value; owner.Refresh(); }
        }

        public bool ShowAllItems { get; set; }

        public bool RepeatLabels { get; set; }

        public bool LayoutCompactRow { get; set; }

        public bool LayoutBlankLine { get; set; }

        public LayoutFormType LayoutForm { get; set; } = LayoutFormType.Tabular;

        public SubtotalLocationType LayoutSubtotalLocation { get; set; }

        public bool IncludeNewItemsInFilter { get; set; }

        public bool EnableMultiplePageItems { get; set; }

        /// <summary>The distinct values of the field's source column, ordered as the table shows them.</summary>
        /// <summary>True when the item <paramref name="value"/> shows collapsed: one line, the fields after it not broken out.</summary>
        public bool IsCollapsed(object value) => collapsed.Contains(value);

        /// <summary>Collapses or expands the item <paramref name="value"/> (the table lays itself out again on refresh).</summary>
        internal void SetCollapsed(object value, bool collapse)
        {
            if (collapse) collapsed.Add(value);
            else collapsed.Remove(value);
        }

        internal List<object> Values()
        {
            if (SourceIndex < 0)
                return owner.DataFieldList.Select(f => (object)f.Name).ToList();
            var values = owner.Cache.Records.Select(r => r[SourceIndex]).Distinct(KeyComparer.Instance).ToList();
            values.Sort(KeyComparer.Instance);
            if (autoSortOrder == FieldSortType.Descending) values.Reverse();
            return values;
        }

        public IPivotItems PivotItems => new PivotItems(Values().Select(v => new PivotItem(this, v)).ToList());

        public IPivotItems HiddenItems => new PivotItems(Values().Where(v => hidden.Contains(v)).Select(v => new PivotItem(this, v)).ToList());

        public IPivotItems CalculatedItems => new PivotItems(new List<PivotItem>());

        public IPivotFilters PivotFilters => new PivotFilters(filters);

        /// <summary>Keeps a label, date or value filter on the field (replacing the one of its kind) and lays the table out again.</summary>
        internal void SetFilter(PivotFilter filter)
        {
            filters.RemoveAll(f => f.IsValueFilter == filter.IsValueFilter);
            filters.Add(filter);
            owner.Refresh();
        }

        /// <summary>Drops one filter of the field (every one with null).</summary>
        internal void ClearFilter(IPivotFilter filter)
        {
            if (filter == null) filters.Clear();
            else filters.Remove(filter as PivotFilter);
        }

        /// <summary>Finds the items the field's filters let through, over the items and totals the cache holds now.</summary>
        internal void ApplyFilters()
        {
            filterKeep = null;
            foreach (var f in filters)
            {
                var data = f.DataField as PivotField;
                if (data == null || !owner.DataFieldList.Contains(data)) data = owner.DataFieldList.FirstOrDefault();
                var totals = data != null ? owner.TotalsBy(this, data, owner.Cache.Records) : new Dictionary<object, double>(KeyComparer.Instance);
                var keep = Commands.PivotTables.PivotFilterRules.Keep(f.FilterType, Values(), totals, f.Value1, f.Value2, f.WholeDayFilter);
                if (filterKeep == null) filterKeep = keep;
                else filterKeep.IntersectWith(keep);
            }
        }

        /// <summary>The field's settings, to put back with <see cref="RestoreState"/>.</summary>
        internal object[] SaveState() => new object[]
        {
            orientation, Order, currentPage, name, function, subtotals, autoSortOrder, autoSortField, calculation, numberFormat,
            new List<object>(hidden), BaseField, BaseItem, ShowAllItems, RepeatLabels, LayoutCompactRow, LayoutBlankLine, LayoutForm,
            LayoutSubtotalLocation, IncludeNewItemsInFilter, EnableMultiplePageItems, new List<object>(collapsed), Grouping,
            new List<PivotFilter>(filters),
        };

        internal void RestoreState(object[] s)
        {
            orientation = (PivotFieldOrientation)s[0];
            Order = (int)s[1];
            currentPage = s[2];
            name = (string)s[3];
            function = (ConsolidationFunction)s[4];
            subtotals = (ConsolidationFunction)s[5];
            autoSortOrder = (FieldSortType)s[6];
            autoSortField = (string)s[7];
            calculation = (PivotFieldCalculation)s[8];
            numberFormat = (string)s[9];
            hidden.Clear();
            foreach (var v in (List<object>)s[10]) hidden.Add(v);
            BaseField = (IPivotField)s[11];
            BaseItem = (IPivotItem)s[12];
            ShowAllItems = (bool)s[13];
            RepeatLabels = (bool)s[14];
            LayoutCompactRow = (bool)s[15];
            LayoutBlankLine = (bool)s[16];
            LayoutForm = (LayoutFormType)s[17];
            LayoutSubtotalLocation = (SubtotalLocationType)s[18];
            IncludeNewItemsInFilter = (bool)s[19];
            EnableMultiplePageItems = (bool)s[20];
            collapsed.Clear();
            if (s.Length > 21) foreach (var v in (List<object>)s[21]) collapsed.Add(v);
            Grouping = s.Length > 22 ? (PivotFieldGrouping)s[22] : null;
            filters.Clear();
            if (s.Length > 23) filters.AddRange((List<PivotFilter>)s[23]);
        }

        /// <summary>Hides exactly the items whose indexes (in <see cref="Values"/>) are set in <paramref name="hiddenItems"/>.</summary>
        internal void SetHiddenItems(IndexBitmap hiddenItems)
        {
            hidden.Clear();
            var values = Values();
            for (int i = 0; i < values.Count; i++)
                if (hiddenItems != null && hiddenItems.Get(i)) hidden.Add(values[i]);
            owner.Refresh();
        }

        internal void SetHiddenValues(IEnumerable<object> values)
        {
            hidden.Clear();
            foreach (var v in values) hidden.Add(v);
            owner.Refresh();
        }

        /// <summary>Sets the name without computing the table again.</summary>
        internal void SetNameQuiet(string value) => name = value;

        internal void SetSubtotalsQuiet(ConsolidationFunction value) => subtotals = value;

        internal void SetNumberFormatQuiet(string value) => numberFormat = value;

        internal void SetFunctionQuiet(ConsolidationFunction value) => function = value;

        internal void SetCalculationQuiet(PivotFieldCalculation value) => calculation = value;

        internal void SetOrientationQuiet(PivotFieldOrientation value, int order)
        {
            orientation = value;
            Order = order;
        }

        internal void SetCurrentPageQuiet(object value) => currentPage = value;

        /// <summary>True when the table leaves out records whose value of this field is <paramref name="value"/> (hidden, or filtered out).</summary>
        internal bool Hides(object value) => (hidden.Count > 0 && hidden.Contains(value)) || (filterKeep != null && !filterKeep.Contains(value));

        internal bool IsItemVisible(object value) => !hidden.Contains(value);

        internal void SetItemVisible(object value, bool visible)
        {
            if (visible ? hidden.Remove(value) : hidden.Add(value)) owner.Refresh();
        }

        /// <summary>Shows every item again.</summary>
        public void ClearHiddenItems()
        {
            if (hidden.Count == 0) return;
            hidden.Clear();
            owner.Refresh();
        }

        /// <summary>The distinct values of the field's source column as filter items; <paramref name="hiddenItems"/> gets the items the field hides.</summary>
        internal FilterData GetFilterData(IndexBitmap hiddenItems)
        {
            var values = owner.Cache.Records.Select(r => r[SourceIndex]).Distinct(KeyComparer.Instance).ToList();
            values.Sort(KeyComparer.Instance);
            for (int i = 0; i < values.Count; i++)
                if ((orientation == PivotFieldOrientation.Page && currentPage != null && !KeyComparer.Instance.Equals(values[i], currentPage)) || hidden.Contains(values[i]))
                    hiddenItems.Set(i);
            return FilterData.FromValues(values);
        }

        public override string ToString() => Name;
    }
}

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

        public IPivotFilters PivotFilters => new PivotFilters();

        /// <summary>True when the table leaves out records whose value of this field is <paramref name="value"/>.</summary>
        internal bool Hides(object value) => hidden.Count > 0 && hidden.Contains(value);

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

using System.Linq;

namespace GrapeCity.Spreadsheet.PivotTables
{
    /// <summary>A field of a <see cref="PivotTable"/>.</summary>
    public sealed class PivotField : IPivotField
    {
        private readonly PivotTable owner;
        private PivotFieldOrientation orientation;
        private object currentPage;
        private string name;
        private ConsolidationFunction function;

        internal PivotField(PivotTable owner, int sourceIndex, string sourceName)
        {
            this.owner = owner;
            SourceIndex = sourceIndex;
            SourceName = sourceName;
            name = sourceName;
        }

        /// <summary>The column of the cache this field reads.</summary>
        internal int SourceIndex { get; }

        /// <summary>The order the field was placed in; orders fields of one orientation.</summary>
        internal int Order { get; set; }

        public string SourceName { get; }

        public string Name
        {
            get => name;
            set { name = value; owner.Refresh(); }
        }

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

        /// <summary>The distinct values of the field's source column as filter items; <paramref name="hidden"/> gets the items the field's page filter hides.</summary>
        internal FilterData GetFilterData(IndexBitmap hidden)
        {
            var values = owner.Cache.Records.Select(r => r[SourceIndex]).Distinct(KeyComparer.Instance).ToList();
            values.Sort(KeyComparer.Instance);
            if (orientation == PivotFieldOrientation.Page && currentPage != null)
                for (int i = 0; i < values.Count; i++)
                    if (!KeyComparer.Instance.Equals(values[i], currentPage)) hidden.Set(i);
            return FilterData.FromValues(values);
        }

        public override string ToString() => Name;
    }
}

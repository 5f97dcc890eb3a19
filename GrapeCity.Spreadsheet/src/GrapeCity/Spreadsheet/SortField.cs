namespace GrapeCity.Spreadsheet
{
    /// <summary>One key of a <see cref="Sort"/>.</summary>
    public class SortField : ISortField
    {
        internal SortField(int index, SortOn sortOn, SortOrder order, SortDataOption dataOption)
        {
            Index = index;
            SortOn = sortOn;
            Order = order;
            DataOption = dataOption;
        }

        /// <summary>The column (row) of the key within the sorted range.</summary>
        public int Index { get; }

        public Reference Key => new Reference(0, Index);

        public SortOn SortOn { get; }

        public SortOrder Order { get; set; }

        public SortDataOption DataOption { get; set; }

        public object SortOnValue { get; set; }

        public string CustomOrder { get; set; }
    }
}

namespace GrapeCity.Spreadsheet
{
    /// <summary>The keys of a sort, first key first.</summary>
    public interface ISortFields
    {
        int Count { get; }

        ISortField this[int index] { get; }

        /// <summary>Adds a key on the index-th column (row) of the range.</summary>
        ISortField Add(int index, SortOn sortOn, SortOrder order, SortDataOption dataOption);

        void Clear();
    }
}

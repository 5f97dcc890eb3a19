namespace FarPoint.Win.Spread.Model
{
    /// <summary>
    /// Provides optimized methods to <see cref="DefaultSheetAxisModel"/>.
    /// </summary>
    public interface IOptimizedSheetAxisModelSupport
    {
        /// <summary>
        /// Gets the count of visible rows or columns, with the count include hidden rows or column indexes.
        /// </summary>
        /// <param name="totalCount">An integer that represents the end of range of rows or columns, including hidden rows or columns,
        /// that should be checked through this function to know which rows or columns are visible and number of them.
        /// </param>
        /// <returns>The visible rows or columns count.</returns>
        int GetVisibleCount(int totalCount);

    }

    /// <summary>
    /// Provides optimized methods to <see cref="DefaultSheetAxisModel"/> to handle special case.
    /// </summary>
    public interface IOptimizedSheetAxisModelSupport2 : IOptimizedSheetAxisModelSupport
    {
        /// <summary>
        /// The indexes are dirty when the returned value from <see cref="IOptimizedSheetAxisModelSupport.GetVisibleCount"/> is the same afterwards.
        /// Use this function to force set dirty indexes, when inconsistency occurs by any reason. The reason is this class has index cache inside and it 
        /// doesn't see really dirty changed.
        /// </summary>
        void SetDirty();
    }

    /// <summary>
    /// Provides optimized methods to SheetView to seek visible rows or columns without walking all the rows/columns, when SheetView.RowVisibleCount 
    /// or other APIs such as SheetView.FindRowsHeightNoneOne are called with walking all the rows/columns.
    /// </summary>
    public interface IOptimizedSheetAxisModelSupport3 : IOptimizedSheetAxisModelSupport2, IOptimizedSheetAxisModelSupport
    {
        /// <summary>
        /// For any visible row index calculating <see cref="IOptimizedSheetAxisModelSupport2.SetDirty"/>, searching and reordering 
        /// the internal table of visible rows indexing.
        /// </summary>
        /// <param name="index">The first row index that is visible and bigger than it.</param>
        /// <returns>The row index that is visible and bigger than the index.</returns>
        int NextRowVisible(int index);
    }

    /// <summary>
    /// Provides optimized methods to rows/columns range selection of SheetView to increase the performance, especially in the wide area selection.
    /// </summary>
    public interface IOptimizedSheetAxisModelSupport4 : IOptimizedSheetAxisModelSupport3, IOptimizedSheetAxisModelSupport2, IOptimizedSheetAxisModelSupport
    {
        /// <summary>
        /// <para>Gets the next non empty row or column index in the specified row or column index.</para>
        /// <para>Because this API is being used in wide range select, but it will be more logical if being used in all situations.</para> 
        /// <para>Current implementation is to use derived class instance of <see cref="FarPoint.Win.Spread.Model.DefaultSheetAxisModel"/> 
        /// when an object is created after sheet created, e.g. Sheet.RowHeader.Model.  If SheetView.DataModel.ColumnHeader/RowHeaderModel 
        /// is explicitly set/changed, in this case, the model is not derived class of DefaultSheetAxisModel. At this time, SheetView don't call
        /// this API, for the third-party plug-ins compatibility.
        /// </para>
        /// </summary>
        /// <param name="index">
        /// <para>The row or column index that is empty.</para>
        /// <para>This parameter is not required to be an empty row or column index.  In that case, the return value doesn't matter.</para>
        /// </param>
        /// <returns>A row or column index, of 0-based, that is not empty.</returns>
        int NextNonEmptyIndex(int index);
    }
}

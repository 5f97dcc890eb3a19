namespace GrapeCity.CalcEngine
{
    /// <summary>A sheet that holds pivot tables, as GETPIVOTDATA reads them.</summary>
    public interface IPivotDataSource
    {
        /// <summary>
        /// The value the pivot table over the cell (row, column) shows for <paramref name="dataField"/> (its name or its
        /// source field's) where each of <paramref name="fields"/> is at the item of <paramref name="items"/> in the same
        /// place; #REF! when no pivot table is there or it shows no such value.
        /// </summary>
        object GetPivotData(int row, int column, string dataField, string[] fields, object[] items);
    }
}

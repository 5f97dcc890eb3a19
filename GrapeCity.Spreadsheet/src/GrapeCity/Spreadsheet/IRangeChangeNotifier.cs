namespace GrapeCity.Spreadsheet
{
    /// <summary>Told when cells change.</summary>
    public interface IRangeChangeNotifier
    {
        /// <summary>Called after cells from (row, column) changed.</summary>
        void OnRangeChanged(int row, int column);
    }
}

namespace FarPoint.Win.Spread.Data
{
    /// <summary>
    /// Reads and writes the value of a data view column in a sheet cell.
    /// </summary>
    public interface ISpreadDataViewDataFormatter
    {
        object GetCellValue(Cell cell);

        void SetCellValue(Cell cell, object value);
    }
}

/*
 * Defines getting and setting a cell's value through a formatter.
 */
namespace FarPoint.Web.Spread.Data
{
    public interface ISpreadDataViewDataFormatter
    {
        object GetCellValue(Cell cell);
        void SetCellValue(Cell cell, object value);
    }
}

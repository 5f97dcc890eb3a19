using System.ComponentModel;

namespace FarPoint.Win.Spread.Data
{
    /// <summary>
    /// Maps the rows and columns of a data view onto the cells of a sheet (the range the view
    /// shows) and keeps the mapping in step when the sheet or the bound list adds or removes rows.
    /// </summary>
    public interface ISpreadDataViewMapper : INotifyPropertyChanged
    {
        int DataViewColumnCount { get; }

        int DataViewRowCount { get; }

        int GetModelColumnFromDataViewColumn(int dataViewColumn);

        int GetModelRowFromDataViewRow(int dataViewRow);

        int GetDataViewColumnFromModelColumn(int modelColumn);

        int GetDataViewRowFromModelRow(int modelRow);

        /// <summary>
        /// The data view row of the model row while a new row is being added.
        /// </summary>
        int GetDataViewRowFromModelRowWhenAddNew(int modelRow);

        void OnDataRowAdded(int newIndex, int oldIndex, PropertyDescriptor propertyDescriptor);

        void OnDataRowDeleted(int newIndex, int oldIndex, PropertyDescriptor propertyDescriptor);

        void OnDataModelRowInserted(int index);

        void OnDataModelRowRemoved(int index);

        /// <summary>
        /// Whether the mapped range fits the sheet.
        /// </summary>
        bool IsValid(SheetView sheetView);
    }
}

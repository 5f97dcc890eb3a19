/*
 * Declares a two-way mapping between data view positions and model positions for rows and columns,
 * plus the data view's row and column counts. Callers report list changes through the OnData
 * methods, each of which takes a new index, an old index and a PropertyDescriptor. Model row
 * inserts and removals are reported by index. Property change notice comes from
 * INotifyPropertyChanged.
 */
using System.ComponentModel;

namespace FarPoint.Web.Spread.Data
{
    public interface ISpreadDataViewMapper : INotifyPropertyChanged
    {
        int DataViewColumnCount { get; }
        int DataViewRowCount { get; }
        
        int GetModelColumnFromDataViewColumn(int dataViewColumn);
        int GetModelRowFromDataViewRow(int dataViewRow);
        int GetDataViewColumnFromModelColumn(int modelColumn);
        int GetDataViewRowFromModelRow(int modelRow);
        /// <summary>
        /// A separate lookup from model row to data view row for the add-new case, beside the plain
        /// one above.
        /// </summary>
        int GetDataViewRowFromModelRowWhenAddNew(int modelRow);

        void OnDataRowAdded(int newIndex, int oldIndex, PropertyDescriptor propertyDescriptor);
        void OnDataRowChanged(int newIndex, int oldIndex, PropertyDescriptor propertyDescriptor);
        void OnDataRowDeleted(int newIndex, int oldIndex, PropertyDescriptor propertyDescriptor);
        void OnDataRowMoved(int newIndex, int oldIndex, PropertyDescriptor propertyDescriptor);
        void OnDataReset(int newIndex, int oldIndex, PropertyDescriptor propertyDescriptor);

        bool IsValid(SheetView sheetView);

        void OnDataModelRowInserted(int index);
        void OnDataModelRowRemoved(int index);
    }
}

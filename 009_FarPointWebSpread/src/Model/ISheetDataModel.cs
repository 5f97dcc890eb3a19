/*
 * Sheet cell storage: row and column counts, a value, note and tag for each cell, an editability
 * check, emptiness tests for a row or for the whole model, and a Changed event carrying
 * SheetDataModelEventArgs.
 */
using System;

namespace FarPoint.Web.Spread.Model
{
    [Serializable]
    public delegate void SheetDataModelEventHandler(object sender, SheetDataModelEventArgs e);

    public interface ISheetDataModel
    {
        int ColumnCount { get; set; }
        int RowCount { get; set; }

        bool IsRowUsed(int row);
        bool IsEmpty();
        
        bool IsEditable(int row, int column);
        object GetValue(int row, int column);
        void SetValue(int row, int column, object value);

        string GetNote(int row, int column);
        void SetNote(int row, int column, string value);

        object GetTag(int row, int column);
        void SetTag(int row, int column, object value);

        event SheetDataModelEventHandler Changed;
    }
}

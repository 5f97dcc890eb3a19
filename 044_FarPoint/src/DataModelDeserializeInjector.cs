/*
 * Replaces sheet data models during deserialization with models bound to the given worksheet
 * adapter. Preprocess receives each deserialized object. When the mode is still 255, a
 * WorksheetDataModel or an object whose type is exactly DefaultSheetDataModel is replaced by a new
 * WorksheetDataModel over the adapter. Otherwise, an object whose type is exactly
 * SubDefaultSheetDataModel is rebuilt with a size taken from the part of the worksheet that the
 * mode selects. Every other object is returned unchanged.
 */
using System;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Windows.Forms;
using FarPoint.Win.Spread.Model;

internal class DataModelDeserializeInjector : FarPoint.Win.IDeserializeInjector
{
    private SpreadWorksheetAdapter worksheet;
    /// <summary>
    /// The one-argument constructor leaves this at 255. Preprocess compares against that same value
    /// to decide whether whole-sheet models are replaced.
    /// </summary>
    private SelectionMode2 mode = (SelectionMode2)255;

    public DataModelDeserializeInjector(SpreadWorksheetAdapter worksheet)
    {
        this.worksheet = worksheet;
    }

    public DataModelDeserializeInjector(SpreadWorksheetAdapter worksheet, SelectionMode2 mode)
    {
        this.worksheet = worksheet;
        this.mode = mode;
    }

    public object Preprocess(object obj)
    {
        Type type = obj.GetType();
        // Only an exact DefaultSheetDataModel type matches the right-hand test. Other subclasses
        // pass through, unless they are WorksheetDataModel instances.
        if ((this.mode == (SelectionMode2)255) && ((obj is WorksheetDataModel) || (type == typeof(DefaultSheetDataModel))))
        {
            obj = new WorksheetDataModel(this.worksheet);
        }
        else if (type == typeof(SubDefaultSheetDataModel))
        {
            int rowCount;
            int columnCount;
            // Mode None sizes the model from column header rows × sheet columns. Mode Multiple
            // uses sheet rows × row header columns. Any other mode, 255 included, uses column
            // footer rows × sheet columns.
            switch (this.mode)
            {
                case SelectionMode2.None:
                    rowCount = this.worksheet.ColumnHeaderSheet.RowCount;
                    columnCount = this.worksheet.ColumnCount;
                    break;

                case SelectionMode2.Multiple:
                    rowCount = this.worksheet.RowCount;
                    columnCount = this.worksheet.RowHeaderSheet.ColumnCount;
                    break;
                default:
                    rowCount = this.worksheet.ColumnFooterSheet.RowCount;
                    columnCount = this.worksheet.ColumnCount;
                    break;
            }
            obj = new SubDefaultSheetDataModel(rowCount, columnCount, this.worksheet, this.mode);
        }
        return obj;
    }
}

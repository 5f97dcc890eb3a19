using System;
using FarPoint.CalcEngine;

namespace FarPoint.Win.Spread.Model
{
    /// <summary>
    /// Represents a conceptual model for the cell data.
    /// </summary>
    public interface ISheetDataModel
    {
        //General 
        /// <summary>
        /// Gets or sets the ISheetDataModel's column count.
        /// </summary>
        /// <value>A System.Int32 that indicates the supported column count.</value>
        int ColumnCount { get; set; }

        /// <summary>
        /// Gets or sets the ISheetDataModel's row count.
        /// </summary>
        /// <value>A System.Int32 that indicates the supported row count.</value>
        int RowCount { get; set; }
        //End General

        //General 
        /// <summary>
        /// Returns whether there are not any values that are not the default value.
        /// </summary>
        /// <returns>A System.Boolean that indicates whether this model is empty.</returns>
        bool IsEmpty();
        //End General

        //General 
        /// <summary>
        /// Determines whether the specified row is used.
        /// </summary>
        /// <param name="row">The row index of the ISheetDataModel to inquire about.</param>
        /// <returns>true if the specified row is used; otherwise, false.</returns>
        bool IsRowUsed(int row);
        //End General

        //General: Cell
        /// <summary>
        /// Gets whether the value in the specified row and column index value is editable.
        /// </summary>
        /// <param name="row">The row index of the ISheetDataModel to inquire about.</param>
        /// <param name="column">The column index of the ISheetDataModel to inquire about.</param>
        /// <returns>true if the cell at the specified row and column is editable; otherwise, false.</returns>
        bool IsEditable(int row, int column);
        //End General: Cell

        //General: Cell
        /// <summary>
        /// Gets the value of the specified cell.
        /// </summary>
        /// <param name="row">The row index of the value to get.</param>
        /// <param name="column">The column index of the value to get.</param>
        /// <returns>The value of the specified cell.</returns>
        object GetValue(int row, int column);

        /// <summary>
        /// Sets the value of the specified cell.
        /// </summary>
        /// <param name="row">The row index of the value to set</param>
        /// <param name="column">The column index of the value to set.</param>
        /// <param name="value">The value to set to the cell.</param>
        void SetValue(int row, int column, object value);
        //End General: Cell

        //General: Cell Note
        /// <summary>
        /// Gets the text value that represents the note attached to the cell.
        /// </summary>
        /// <param name="row">The row index of the cell to get.</param>
        /// <param name="column">The column index of the cell to get.</param>
        /// <returns>The note of cell.</returns>
        string GetNote(int row, int column);

        /// <summary>
        /// Sets the text value that represents the note attached to the cell.
        /// </summary>
        /// <param name="row">The row index of the cell to set.</param>
        /// <param name="column">The column index of the cell to set.</param>
        /// <param name="value">The note of cell to set.</param>
        void SetNote(int row, int column, string value);
        //End General: Cell Note

        //General: Cell Tag
        /// <summary>
        /// Gets the data object that contains any extra for the cell.
        /// </summary>
        /// <param name="row">The row index of the cell to get.</param>
        /// <param name="column">The column index of the cell to get.</param>
        /// <returns>The extra of cell.</returns>
        object GetTag(int row, int column);

        /// <summary>
        /// Sets the data object that contains any extra for the cell.
        /// </summary>
        /// <param name="row">The row index of the cell to set.</param>
        /// <param name="column">The column index of the cell to set.</param>
        /// <param name="value">The extra of cell to set.</param>
        void SetTag(int row, int column, object value);
        //End General: Cell Tag

        //General: Event
        /// <summary>
        /// Occurs when a change occurs in this ISheetDataModel. The Changed happens by the SetValue, SetNote, SetTag method is called.
        /// </summary>
        event SheetDataModelEventHandler Changed;
        //End General: Event
    }
}

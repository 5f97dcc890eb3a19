using System.Collections;
using System.Collections.Generic;

namespace FarPoint.Win.Spread.Model
{
    #region ISheetSpanModel
    /// <summary>
    /// Represents a conceptual model for span ranges on a model.
    /// </summary>        
    public interface ISheetSpanModel
    {       
        /// <summary>
        /// Determines whether the model contains any data in its span range. 
        /// </summary>
        /// <returns>true if the model does not contain anything in its span range; otherwise false.</returns>
        bool IsEmpty();
       
        //General: XxxSpanModel
        /// <summary>
        /// Returns an enumerator that can iterate through a collection.
        /// </summary>
        /// <param name="row">The first row index of range to look for spans.</param>
        /// <param name="column">The first column index of range to look for spans.</param>
        /// <param name="rowCount">The row count of range to look for spans.</param>
        /// <param name="columnCount">The column count of range to look for spans.</param>
        /// <returns>An object that can be used to iterate through a collection containing cell spans.</returns>
        IEnumerator GetEnumerator(int row, int column, int rowCount, int columnCount);
       
        /// <summary>
        /// Adds a cell span to the model.
        /// </summary>
        /// <param name="row">The starting row index of cell span.</param>
        /// <param name="column">The starting column index of cell span.</param>
        /// <param name="rowCount">The rows count of cell span.</param>
        /// <param name="columnCount">The columns count of cell span.</param>
        /// <returns> This member returns ture when is added correctly, or false when is overlaid.</returns>
        bool Add(int row, int column, int rowCount, int columnCount);

        /// <summary>
        /// Removes a cell span specified.
        /// </summary>
        /// <param name="row">The starting row index of cell span to remove.</param>     
        /// <param name="column">The starting column index of the cell span to remove.</param> 
        void Remove(int row, int column);
       
        /// <summary>
        /// Searches for a range that contains the specified row and column indexes.
        /// </summary>
        /// <param name="row">The row index of the spanned range to find.</param>
        /// <param name="column">The column index of the spanned range to find.</param>
        /// <returns>If a range containing the speciefed row and column index is found, this member returns a CellRange structure that contains information about the spanned range that was found; otherwise, this member returns a CellRange structure that contains default values. </returns>
        CellRange Find(int row, int column);

        /// <summary>
        /// Remove all the cell spans from the model.
        /// </summary>
        void Clear();
        //End General: XxxSpanModel
       
        //General: Event:SpanModel
        /// <summary>
        /// Occurs when a change occurs in this ISheetSpanModel such as adding or removing a range.
        /// </summary>
        event SheetSpanModelEventHandler Changed;       
        //End General: Event:SpanModel
    }

    /// <summary>
    /// Provides the event for control of add and delete feature to span model.
    /// </summary>
    public interface ISheetSpanModelChangingEventSupport : ISheetSpanModel
    {
        /// <summary>
        /// When the event is fired, users can control adding and deleting action to span model.
        /// </summary>
        event SheetSpanModelChangingEventHandler Changing;
    }

    #endregion
}

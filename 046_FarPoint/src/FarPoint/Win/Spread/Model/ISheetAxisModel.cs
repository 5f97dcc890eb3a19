using System;

namespace FarPoint.Win.Spread.Model
{
    /// <summary>
    /// Represents a conceptual model for the axis.
    /// </summary>
    public interface ISheetAxisModel
    {
        /// <summary>
        /// Returns whether there are not any values that are not the default value.
        /// </summary>
        /// <returns>A Boolean that indicates whether this model is empty.</returns>
        bool IsEmpty();


        //General
        /// <summary>
        /// Gets the size of the specified value.
        /// </summary>
        /// <param name="index">The zero-based index of the value for which to get the size.</param>
        /// <returns>Size value.</returns>
        int GetSize(int index);

        /// <summary>
        /// Sets the size of the specified value.
        /// </summary>        
        /// <param name="index">The zero-based index of the value for which to set the size.</param>
        /// <param name="value">The size to set to specified value.</param>
        void SetSize(int index, int value);
        //End General

        //General
        /// <summary>
        /// Gets the value indicating whether or not the specified value is visible.
        /// </summary>
        /// <param name="index">The zero-based index of the value for which to determine the visibility.</param>
        /// <returns>true if the specified value is visible; false if the specified value is not visible.</returns>
        bool GetVisible(int index);

        /// <summary>
        /// Sets the value indicating whether or not the specified value is visible.
        /// </summary>
        /// <param name="index">The zero-based index of the value for which to determine the visibility.</param>
        /// <param name="value">The value indicating whether or not the specified value is visible.</param>
        void SetVisible(int index, bool value);
        //End General

        //General
        /// <summary>
        /// Gets the value indicating whether or not the specified value is resizable.
        /// </summary>
        /// <param name="index">The zero-based index of the value for which to determine resizability.</param>
        /// <returns>true if the specified value is resizable; false if the specified value is not resizable.</returns>
        bool GetResizable(int index);

        /// <summary>
        /// Sets the value indicating whether or not the specified value is resizable.
        /// </summary>        
        /// <param name="index">The zero-based index of the value for which to set resizability.</param>       
        /// <param name="value">The value indicating whether or not the specified value is resizable.</param>
        void SetResizable(int index, bool value);
        //End General

        //General
        /// <summary>
        /// Gets the value indicating whether or not the specified value has a page break.
        /// </summary>
        /// <param name="index">The zero-based index of the value for which to determine the page break.</param>
        /// <returns>A Boolean indicating whether or not the specified value has a page break.</returns> 
        bool GetPageBreak(int index);

        /// <summary>
        ///  Sets the value indicating whether or not the specified value has a page break.
        /// </summary>
        /// <param name="index">The zero-based index of the value for which to set the page break.</param>
        /// <param name="value">A Boolean indicating whether or not the specified value has a page break.</param>
        void SetPageBreak(int index, bool value);
        //End General

        //General
        /// <summary>
        /// Gets policy on merging cells in a range.
        /// </summary>
        /// <param name="index">The zero-based index of the value for which to get merge policy.</param>
        /// <returns>The MergePolicy that indicates policy on merging cells.</returns> 
        MergePolicy GetMergePolicy(int index);

        /// <summary>
        /// Sets a value indicating policy on merging cells in a range.
        /// </summary>
        /// <param name="index">The zero-based index of the value for which to set the merging policy.</param>
        /// <param name="value">The MergePolicy that indicates policy on merging cells.</param>
        void SetMergePolicy(int index, MergePolicy value);
        //End General

        //General
        /// <summary>
        /// Gets the data object that contains additional information for the value at the specified index. 
        /// </summary>
        /// <param name="index">The zero-based index of the value for which to get the additional information.</param>
        /// <returns>The additional information of the value for the given index.</returns>
        object GetTag(int index);

        /// <summary>
        /// Sets the data object that contains additional information for the value at the specified index. 
        /// </summary>
        /// <param name="index">The zero-based index of the value for which to set the additional information.</param>
        /// <param name="value">The additional information of the value for the given index to set.</param>
        void SetTag(int index, object value);
        //End General

        //General
        /// <summary>
        /// Gets the sort indicator for a column.
        /// </summary>
        /// <param name="index">The zero-based index of the value for which to get the sort indicator.</param>
        /// <returns>The sort indicator of the value for the given index.</returns>
        SortIndicator GetSortIndicator(int index);

        /// <summary>
        /// Sets the sort indicator for a column.
        /// </summary>
        /// <param name="index">The zero-based index of the value for which to set the sort indicator.</param>
        /// <param name="value">The sort indicator of the value for the given index to set.</param>
        void SetSortIndicator(int index, SortIndicator value);
        //End General

        //General
        /// <summary>
        /// Gets whether or not the specified property is set on a column.
        /// </summary>
        /// <param name="index">The zero-based index of the value for which to query the property state.</param>
        /// <param name="prop">The Property for which to query the state.</param>
        /// <returns>true if the specified property has been set; otherwise, false. </returns>
        bool IsPropertySet(int index, SheetAxisProperty prop);

        /// <summary>
        /// Sets a specified property to its default value.
        /// </summary>
        /// <param name="index">The zero-based index of the value for which to reset the property.</param>
        /// <param name="prop">The Property to set to its default value.</param>
        void ResetProperty(int index, SheetAxisProperty prop);
        //End General

        //General
        /// <summary>
        /// Occurs when a change occurs in this ISheetAxisModel .
        /// </summary>
        event SheetAxisModelEventHandler Changed;
        //End General
    }

    /// <summary>
    /// Provides the notification before a change occurs in an axis model.
    /// </summary>
    public interface INotifySheetAxisModelChanging
    {
        /// <summary>
        /// Occurs when the axis model is changing.
        /// </summary>
        event SheetAxisModelChangingEventHandler Changing;
    }
}

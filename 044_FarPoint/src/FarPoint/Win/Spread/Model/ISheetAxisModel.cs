namespace FarPoint.Win.Spread.Model
{
    /// <summary>
    /// Represents a HorizontalSheetAxisModel or VerticalSheetAxisModel.
    /// </summary>
	public interface ISheetAxisModel
    {
        ///<summary>
        /// Checks whether the element on the <see cref="T:FarPoint.Win.Spread.Model.ISheetAxisModel"/>
        /// is empty; that is, none of the properties of the element is changed or set.
        ///</summary>
        bool IsEmpty();

        ///<summary>Gets the size of this element of the <see cref="T:FarPoint.Win.Spread.Model.ISheetAxisModel"/>.</summary>
        int GetSize(int index);
        ///<summary>Sets the <paramref name="value"/> to the index of the ISheetAxisModel class.</summary>
        void SetSize(int index, int value);

        ///<summary>Gets the value at the <paramref name="index"/> of the ISheetAxisModel class.</summary>
        bool GetVisible(int index);
        ///<summary>Sets the <paramref name="value"/> to the index of the ISheetAxisModel class.</summary>
        void SetVisible(int index, bool value);

        ///<summary>Gets the value at the <paramref name="index"/> of the ISheetAxisModel class.</summary>
        bool GetResizable(int index);
        ///<summary>Sets the <paramref name="value"/> to the index of the ISheetAxisModel class.</summary>
        void SetResizable(int index, bool value);

        ///<summary>Gets the value at the <paramref name="index"/> of the ISheetAxisModel class.</summary>
        bool GetPageBreak(int index);
        ///<summary>Sets the <paramref name="value"/> to the index of the ISheetAxisModel class.</summary>
        void SetPageBreak(int index, bool value);

        ///<summary>Gets the value at the <paramref name="index"/> of the ISheetAxisModel class.</summary>
        MergePolicy GetMergePolicy(int index);
        ///<summary>Sets the <paramref name="value"/> to the index of the ISheetAxisModel class.</summary>
        void SetMergePolicy(int index, MergePolicy value);

        ///<summary>Gets the user-defined value at the <paramref name="index"/>.</summary>
        object GetTag(int index);
        ///<summary>Sets the user-defined <paramref name="value"/> at the <paramref name="index"/>.</summary>
        void SetTag(int index, object value);

        ///<summary>Gets the value at the <paramref name="index"/> of the ISheetAxisModel class.</summary>
        SortIndicator GetSortIndicator(int index);
        ///<summary>Sets the <paramref name="value"/> to the index of the ISheetAxisModel class.</summary>
        void SetSortIndicator(int index, SortIndicator value);

        ///<summary>Gets a value indicating whether a specified <see cref="T:FarPoint.Win.Spread.Model.SheetAxisProperty"/>
        ///is available for an item of the ISheetAxisModel class.</summary>
        bool IsPropertySet(int index, SheetAxisProperty prop);
        ///<summary>Resets the specifid <paramref name="prop"/> of an axis model.</summary>
        void ResetProperty(int index, SheetAxisProperty prop);

        /// <summary>
        /// Occurs when the <see cref="T:FarPoint.Win.Spread.Model.ISheetAxisModel"/> has changed in some way.
        /// </summary>
        event SheetAxisModelEventHandler Changed;
	}
}

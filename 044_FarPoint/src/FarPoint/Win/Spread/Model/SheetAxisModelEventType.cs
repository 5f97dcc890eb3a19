namespace FarPoint.Win.Spread.Model
{
    ///<summary>Specifies the event type of the <see cref="SheetAxisModelEventArgs"/> object.</summary>
	public enum SheetAxisModelEventType
    {
        ///<summary>Occurs when the model is updated, for example, when the size of a row or 
        ///column changes.</summary>
        LayoutItemsUpdated = 0,
        ///<summary>Occurs when the model is updated, for example, when color is added to the 
        ///font used in a row or column.</summary>
        AppearanceItemsUpdated = 1,
        ///<summary>Occurs when rows or columns are inserted.</summary>
        ItemsAdded = 2,
        ///<summary>Occurs when rows or columns are removed.</summary>
        ItemsRemoved = 3,
        ///<summary>Occurs when a large number of rows or columns are changed.</summary>
        ModelUpdated = 4,
    }
}

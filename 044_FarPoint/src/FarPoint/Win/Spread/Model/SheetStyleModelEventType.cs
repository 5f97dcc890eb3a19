namespace FarPoint.Win.Spread.Model
{
    ///<summary>Specifies the event type of the <see cref="SheetStyleModelEventArgs"/> object.</summary>
	public enum SheetStyleModelEventType
    {
        ///<summary>Occurs when one or more cell styles are updated.</summary>
        CellsUpdated = 0,
        ///<summary>Occurs when rows are inserted.</summary>
        RowsAdded = 1,
        ///<summary>Occurs when rows are removed.</summary>
        RowsRemoved = 2,
        ///<summary>Occurs when columns are inserted.</summary>
        ColumnsAdded = 3,
        ///<summary>Occurs when columns are removed.</summary>
        ColumnsRemoved = 4,
        ///<summary>Occurs when the sheet style model is entirely changed.</summary>
        ModelUpdated = 5,
    }
}

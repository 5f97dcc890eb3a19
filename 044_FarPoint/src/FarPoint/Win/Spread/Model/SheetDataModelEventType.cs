namespace FarPoint.Win.Spread.Model
{
    ///<summary>Specifies the event type of the <see cref="SheetDataModelEventArgs"/> object.</summary>
	public enum SheetDataModelEventType
    {
        ///<summary>Occurs when one or more cells are updated.</summary>
        CellsUpdated = 0,
        ///<summary>Occurs when rows are inserted.</summary>
        RowsAdded = 1,
        ///<summary>Occurs when rows are removed.</summary>
        RowsRemoved = 2,
        ///<summary>Occurs when columns are inserted.</summary>
        ColumnsAdded = 3,
        ///<summary>Occurs when columns are removed.</summary>
        ColumnsRemoved = 4,
        ///<summary>Occurs when the sheet data model is entirely changed.</summary>
        ModelUpdated = 5,
        /// <summary>
        /// No explicit value is given, so this member takes the value after ModelUpdated, which is
        /// 6. Any value persisted or compared numerically depends on it staying last.
        /// </summary>
        AggregationUpdate,
    }
}

namespace FarPoint.Win.Spread.Model
{
    ///<summary>Specifies the selection unit of the <see cref="ISheetSelectionModel"/> object.</summary>
	public enum SelectionUnit
    {
        ///<summary>Selects cells.</summary>
        Cell = 0,
        ///<summary>Selects the whole row.</summary>
        Row = 1,
        ///<summary>Selects the whole column.</summary>
        Column = 2,
    }
}

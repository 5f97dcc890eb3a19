namespace FarPoint.Win.Spread.Model
{
    ///<summary>Specifies the orientation of the <see cref="ISheetAxisModel"/> object.</summary>
	public enum SheetAxisOrientation
    {
        ///<summary>Specifies a horizontal axis (row header).</summary>
        Horizontal = 0,
        ///<summary>Specifies a vertical axis (column header).</summary>
        Vertical = 1,
    }
}

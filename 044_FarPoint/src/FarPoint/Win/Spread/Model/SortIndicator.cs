namespace FarPoint.Win.Spread.Model
{
    ///<summary>Specifies the state of the sort icon, for example, whether it is ascending or descending.</summary>
	public enum SortIndicator
    {
        ///<summary>Do not display a sort icon.</summary>
        None = 0,
        ///<summary>Shows that the sort is in ascending order.</summary>
        Ascending = 1,
        ///<summary>Shows that the sort is in descending order.</summary>
        Descending = 2,
    }
}

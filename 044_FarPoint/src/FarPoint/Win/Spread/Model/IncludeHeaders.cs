namespace FarPoint.Win.Spread.Model
{
    /// <summary>Specifies whether a header is included in the index.</summary>
	public enum IncludeHeaders
    {
        ///<summary>Do not include the index of any header.</summary>
        None = 0,
        ///<summary>Includes only the index of the custom columns.</summary>
        ColumnHeadersCustomOnly = 1,
        ///<summary>Includes only the index of the custom rows.</summary>
        RowHeadersCustomOnly = 2,
        ///<summary>Includes all the indices of the custom rows and columns.</summary>
        BothCustomOnly = 3,
    }
}

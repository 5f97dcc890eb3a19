namespace FarPoint.Win.Spread
{
	/// <summary>
	/// The columns of the name manager's table of names: the five shown columns in their default
	/// order, then the hidden ones (error flag, the sheet a name belongs to, the row key, table flag).
	/// The member names are the column names of the table and the keys of the list columns.
	/// </summary>
	internal enum tblNameManager
	{
		Name,
		Value,
		RefersTo,
		Scope,
		Comment,
		IsError,
		Source,
		Key,
		isTable
	}
}

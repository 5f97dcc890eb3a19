namespace FarPoint.Web.Spread
{
	/// <summary>
	/// How the user interacts with a sheet: editing, selection only, or read only.
	/// </summary>
	public enum OperationMode
	{
		Normal,
		ReadOnly,
		RowMode,
		SingleSelect,
		MultiSelect,
		ExtendedSelect
	}
}

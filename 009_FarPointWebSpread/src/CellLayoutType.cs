namespace FarPoint.Web.Spread
{
	/// <summary>
	/// What a cell layout stands for: a span stored in the sheet, or cells the sheet's merge
	/// policy joins because they hold the same value.
	/// </summary>
	internal enum CellLayoutType
	{
		SpanCell = 0,
		MergeCell = 1
	}
}

/// <summary>
/// Common base type for scatter and area groups.
/// </summary>
internal class ChartGroupBase : ErrorBarHolder
{
	public ChartGroupBase()
	{
	}
}

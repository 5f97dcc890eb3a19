/// <summary>
/// Common base type for grouped chart geometry.
/// </summary>
internal class ChartGroup : ErrorBarHolder
{
	public ChartGroup()
	{
	}
}

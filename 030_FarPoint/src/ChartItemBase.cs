/// <summary>
/// Common base type for single scatter and area pieces.
/// </summary>
internal class ChartItemBase : LayoutNode
{
	public ChartItemBase()
	{
	}
}

/// <summary>
/// Common base type for per-series drawing items; it adds nothing to LayoutNode.
/// </summary>
internal class SeriesItem : LayoutNode
{
	public SeriesItem()
	{
	}
}

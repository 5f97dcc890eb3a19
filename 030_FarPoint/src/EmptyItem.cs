/// <summary>
/// Layout node that carries no geometry.
/// </summary>
internal class EmptyItem : LayoutNode
{
	public EmptyItem()
	{
	}
}

/// <summary>
/// Common base type for single label pieces.
/// </summary>
internal class LabelItemBase : LayoutNode
{
	public LabelItemBase()
	{
	}
}

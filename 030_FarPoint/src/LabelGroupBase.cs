/// <summary>
/// Common base type for label groups.
/// </summary>
internal class LabelGroupBase : ErrorBarHolder
{
	public LabelGroupBase()
	{
	}
}

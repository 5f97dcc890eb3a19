/// <summary>
/// Point and label slots for labels.
/// </summary>
internal class LabelGroup : LabelGroupBase
{
	private IndexedElement[] points;
	private PaddedTextElement[] labels;
	public LabelGroup(int count)
	{
		points = new IndexedElement[count];
		labels = new PaddedTextElement[count];
	}
	public IndexedElement[] Points
	{
		get
		{
			return points;
		}
	}
	public PaddedTextElement[] Labels
	{
		get
		{
			return labels;
		}
	}
}

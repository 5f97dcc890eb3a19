/// <summary>
/// One run of a <see cref="SegmentList"/>: Count items from StartIndex on, all of one size, ending at
/// the pixel EndOffset (measured from the start of the axis). The size of one item is the run's
/// extent divided by Count, the extent being EndOffset minus the previous run's EndOffset.
/// </summary>
internal struct SizeSegment
{
	private readonly int startIndex;
	private readonly int count;
	private readonly int endOffset;

	public SizeSegment(int startIndex, int count, int endOffset)
	{
		this.startIndex = startIndex;
		this.count = count;
		this.endOffset = endOffset;
	}

	public int StartIndex
	{
		get { return this.startIndex; }
	}

	public int Count
	{
		get { return this.count; }
	}

	public int EndOffset
	{
		get { return this.endOffset; }
	}
}

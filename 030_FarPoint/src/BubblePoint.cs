/// <summary>
/// Bubble bounds in drawing space, with the index of its data point.
/// </summary>
internal class BubblePoint : SeriesItem
{
	private float left;
	private float top;
	private float right;
	private float bottom;
	internal int PointIndex;
	public BubblePoint(float left, float top, float right, float bottom, int pointIndex)
	{
		this.left = left;
		this.top = top;
		this.right = right;
		this.bottom = bottom;
		PointIndex = pointIndex;
	}
	public float Left
	{
		get
		{
			return left;
		}
	}
	public float Top
	{
		get
		{
			return top;
		}
	}
	public float Right
	{
		get
		{
			return right;
		}
	}
	public float Bottom
	{
		get
		{
			return bottom;
		}
	}
}

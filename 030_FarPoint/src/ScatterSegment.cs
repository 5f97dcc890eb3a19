/// <summary>
/// Two corners of one drawn scatter piece.
/// </summary>
internal class ScatterSegment : ChartItemBase
{
	private float left;
	private float top;
	private float right;
	private float bottom;
	public ScatterSegment(float left, float top, float right, float bottom)
	{
		this.left = left;
		this.top = top;
		this.right = right;
		this.bottom = bottom;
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

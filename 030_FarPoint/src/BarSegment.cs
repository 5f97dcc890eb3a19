/// <summary>
/// Rectangle corners of one drawn bar piece.
/// </summary>
internal class BarSegment
{
	private float left;
	private float top;
	private float right;
	private float bottom;
	public BarSegment(float left, float top, float right, float bottom)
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

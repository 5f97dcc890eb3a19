/// <summary>
/// Box edges plus an integer that error bars use as an index into Y values.
/// </summary>
internal class PositionedItem : IProjectionAngles, ElementKey
{
	private float left;
	private float top;
	private float right;
	private float bottom;
	private int textDirectionValue;
	public int TextDirectionValue
	{
		get
		{
			return textDirectionValue;
		}
		set
		{
			textDirectionValue = value;
		}
	}
	public PositionedItem(float left, float top, float right, float bottom)
	{
		this.left = left;
		this.top = top;
		this.right = right;
		this.bottom = bottom;
	}
	public float LeftMargin
	{
		get
		{
			return left;
		}
	}
	public float TopMargin
	{
		get
		{
			return top;
		}
	}
	public float RightMargin
	{
		get
		{
			return right;
		}
	}
	public float BottomMargin
	{
		get
		{
			return bottom;
		}
	}
}

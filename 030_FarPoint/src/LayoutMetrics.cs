/// <summary>
/// Eight layout values, fixed after construction.
/// </summary>
internal class LayoutMetrics : LayoutNode
{
	private float firstValue;
	private float secondValue;
	private float thirdValue;
	private float fourthValue;
	private float fifthValue;
	private float sixthValue;
	private float seventhValue;
	private float eighthValue;
	public LayoutMetrics(float first, float second, float third, float fourth, float fifth, float sixth, float seventh, float eighth)
	{
		firstValue = first;
		secondValue = second;
		thirdValue = third;
		fourthValue = fourth;
		fifthValue = fifth;
		sixthValue = sixth;
		seventhValue = seventh;
		eighthValue = eighth;
	}
	public float FirstValue
	{
		get
		{
			return firstValue;
		}
	}
	public float SecondValue
	{
		get
		{
			return secondValue;
		}
	}
	public float ThirdValue
	{
		get
		{
			return thirdValue;
		}
	}
	public float FourthValue
	{
		get
		{
			return fourthValue;
		}
	}
	public float FifthValue
	{
		get
		{
			return fifthValue;
		}
	}
	public float SixthValue
	{
		get
		{
			return sixthValue;
		}
	}
	public float SeventhValue
	{
		get
		{
			return seventhValue;
		}
	}
	public float EighthValue
	{
		get
		{
			return eighthValue;
		}
	}
}

/// <summary>
/// Three corner points, stored as x,y pairs, for one area piece.
/// </summary>
internal class AreaSegment : ChartItemBase
{
	private float firstValue;
	private float secondValue;
	private float thirdValue;
	private float fourthValue;
	private float fifthValue;
	private float sixthValue;
	public AreaSegment(float first, float second, float third, float fourth, float fifth, float sixth)
	{
		firstValue = first;
		secondValue = second;
		thirdValue = third;
		fourthValue = fourth;
		fifthValue = fifth;
		sixthValue = sixth;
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
}

/// <summary>
/// Six layout values, held read-only after construction; the first one also backs the float Order
/// property shown here.
/// </summary>
internal class AxisLayout : OrderedItem
{
	private float orderValue;
	private float secondValue;
	private float thirdValue;
	private float fourthValue;
	private float fifthValue;
	private float sixthValue;
	public AxisLayout(float first, float second, float third, float fourth, float fifth, float sixth)
	{
		orderValue = first;
		secondValue = second;
		thirdValue = third;
		fourthValue = fourth;
		fifthValue = fifth;
		sixthValue = sixth;
	}
	/// <summary>
	/// The int order goes to the base OrderedItem, while the float Order property below hides it
	/// and returns the first value.
	/// </summary>
	public AxisLayout(float first, float second, float third, float fourth, float fifth, float sixth, int order)
		: this(first, second, third, fourth, fifth, sixth)
	{
		base.Order = order;
	}
	public float Order
	{
		get
		{
			return orderValue;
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

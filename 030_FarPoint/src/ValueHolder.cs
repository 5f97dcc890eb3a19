/// <summary>
/// Wraps an object so that it can be held and replaced by reference.
/// </summary>
internal class ValueHolder
{
	private object storedValue;
	public object Value
	{
		get
		{
			return storedValue;
		}
		set
		{
			storedValue = value;
		}
	}
	public ValueHolder(object value)
	{
		storedValue = value;
	}
}

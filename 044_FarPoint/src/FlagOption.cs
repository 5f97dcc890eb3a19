/// <summary>
/// IsSingleFlag is true for zero or a single set bit; Includes also requires every bit of Value to
/// be set in other.Value.
/// </summary>
internal class FlagOption
{
	public int Value;

	public string Label;

	public FlagOption(int value, string label)
	{
		this.Value = value;
		this.Label = label;
	}

	public override string ToString()
	{
		return this.Label;
	}

	public bool IsSingleFlag
	{
		get
		{
			return (this.Value & this.Value - 1) == 0;
		}
	}

	public bool Includes(FlagOption other)
	{
		return this.IsSingleFlag && (this.Value & other.Value) == this.Value;
	}
}

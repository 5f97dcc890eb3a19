/// <summary>
/// A component converter that offers no standard values.
/// </summary>
internal class NoStandardValuesConverter : System.ComponentModel.ComponentConverter
{
	/// <summary>
	/// The type is passed to the ComponentConverter base, which the TypeConverter attribute
	/// requires of a converter constructor taking a Type.
	/// </summary>
	public NoStandardValuesConverter(System.Type type) : base(type)
	{
	}

	/// <summary>
	/// Always returns false.
	/// </summary>
	public override bool GetStandardValuesSupported(System.ComponentModel.ITypeDescriptorContext context)
	{
		// False here keeps the property grid from offering a drop-down of standard values.
		return false;
	}
}

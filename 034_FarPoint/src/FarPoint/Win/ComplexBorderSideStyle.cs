namespace FarPoint.Win
{
	/// <summary>
	/// The named line styles of a side of a complex border, in the order of worksheet border
	/// line styles; UserDefined is a side built from its own width, dash and compound settings.
	/// </summary>
	public enum ComplexBorderSideStyle
	{
		None,
		ThinLine,
		MediumLine,
		Dashed,
		Dotted,
		ThickLine,
		DoubleLine,
		HairLine,
		MediumDashed,
		DashDot,
		MediumDashDot,
		DashDotDot,
		MediumDashDotDot,
		SlantedDashDot,
		UserDefined
	}
}

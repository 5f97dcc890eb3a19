namespace FarPoint.Web.Spread
{
	/// <summary>
	/// A setting of an Appearance; the value is its bit in the appearance's set of defined settings.
	/// </summary>
	public enum AppearanceProperty
	{
		BackColor,
		ForeColor,
		HorizontalAlign,
		VerticalAlign,
		Font
	}
}

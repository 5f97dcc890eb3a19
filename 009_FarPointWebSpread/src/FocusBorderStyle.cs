namespace FarPoint.Web.Spread
{
	/// <summary>
	/// Line style of the rectangle drawn around the active cell.
	/// </summary>
	public enum FocusBorderStyle
	{
		Solid
	}
}

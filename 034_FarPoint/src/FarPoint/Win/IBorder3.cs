namespace FarPoint.Win
{
	/// <summary>
	/// A border that paints through IBorderGraphics with fractional coordinates, so it can be
	/// drawn on any target that implements the interface, such as a printer or a PDF page.
	/// </summary>
	public interface IBorder3
	{
		void Paint(IBorderGraphics g, float x, float y, float width, float height, bool rightToLeft);
	}
}

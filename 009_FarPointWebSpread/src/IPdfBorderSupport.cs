using FarPoint.PDF;

namespace FarPoint.Web.Spread
{
	/// <summary>
	/// Implemented by borders that can paint themselves when a sheet is exported to PDF.
	/// </summary>
	public interface IPdfBorderSupport
	{
		void Paint(PdfGraphics g, float x, float y, float width, float height, bool rightToLeft);
	}
}

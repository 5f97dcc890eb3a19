using System.Drawing;
using FarPoint.PDF;

namespace FarPoint.Web.Spread
{
	/// <summary>
	/// Implemented by cell types that can measure and paint a cell when a sheet is exported to PDF.
	/// </summary>
	public interface IPdfSupport
	{
		Size GetPreferredSize(Graphics g, Size size, Appearance appearance, object value, float zoomFactor, bool fitColumn, bool fitRow);
		void PaintCell(PdfGraphics g, RectangleF r, Appearance appearance, object value, bool isSelected, bool isLocked, float zoomFactor);
	}
}

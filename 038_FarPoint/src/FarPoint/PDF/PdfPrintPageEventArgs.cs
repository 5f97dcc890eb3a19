using System;
using System.ComponentModel;

namespace FarPoint.PDF
{
	/// <summary>
	/// Passed to PrintPage for each page: the graphics of the page, and whether another page
	/// follows.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	internal class PdfPrintPageEventArgs : EventArgs
	{
		private PdfGraphics m_Graphics;
		private bool m_HasMorePages;

		internal PdfPrintPageEventArgs(PdfGraphics graphics)
		{
			m_Graphics = graphics;
		}

		public PdfGraphics Graphics
		{
			get { return m_Graphics; }
		}

		/// <summary>
		/// Must be set on every page that is to be followed by another; one page is printed when
		/// nothing sets it.
		/// </summary>
		public bool HasMorePages
		{
			get { return m_HasMorePages; }
			set { m_HasMorePages = value; }
		}
	}
}

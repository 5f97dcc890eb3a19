using System;
using System.ComponentModel;

namespace FarPoint.PDF
{
	/// <summary>
	/// Carries the page settings of the page about to be printed.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	internal class PdfQueryPageSettingsEventArgs : EventArgs
	{
		private PdfPageSettings m_PageSettings;

		internal PdfQueryPageSettingsEventArgs(PdfPageSettings pageSettings)
		{
			m_PageSettings = pageSettings;
		}

		public PdfPageSettings PageSettings
		{
			get { return m_PageSettings; }
		}
	}
}

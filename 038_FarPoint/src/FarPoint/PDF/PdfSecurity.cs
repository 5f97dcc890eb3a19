using System.ComponentModel;

namespace FarPoint.PDF
{
	/// <summary>
	/// The security settings handed to the writer with a document. No caller sets any of them, so
	/// the writer has nothing to apply and writes the document unencrypted.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class PdfSecurity
	{
	}
}

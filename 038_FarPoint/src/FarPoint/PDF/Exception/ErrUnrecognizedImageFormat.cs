using System.ComponentModel;

namespace FarPoint.PDF.Exception
{
	/// <summary>
	/// Raised when image data is not in a format the PDF can embed.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class ErrUnrecognizedImageFormat : System.Exception
	{
		public ErrUnrecognizedImageFormat(string message) : base(message)
		{
		}
	}
}

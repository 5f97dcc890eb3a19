/*
 * IOException type for errors in the Flate stream code, with an optional message.
 */
using System.ComponentModel;

namespace FarPoint.PDF.Streams.Flate
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class ZStreamException : System.IO.IOException
	{
		public ZStreamException()
		{
		}

		public ZStreamException(string s) : base(s)
		{
		}
	}
}

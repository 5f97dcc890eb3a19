using System.ComponentModel;

namespace FarPoint.PDF.Exception
{
	/// <summary>
	/// Raised when an object is used after it was already processed and released.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class ErrAlreadyProcess : System.Exception
	{
		public ErrAlreadyProcess() : base("The object has already been processed.")
		{
		}
	}
}

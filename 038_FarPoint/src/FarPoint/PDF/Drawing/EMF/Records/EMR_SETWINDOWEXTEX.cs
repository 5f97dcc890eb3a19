/*
 * Declares a record type that adds one SIZEL extent field to its base.
 */
using System.ComponentModel;

namespace FarPoint.PDF.Drawing.EMF.Records
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class EMR_SETWINDOWEXTEX : Record
	{
		public SIZEL szlExtent;
	}
}

/*
 * Declares a record type that adds one SIZEL extent to its base record.
 */
using System.ComponentModel;

namespace FarPoint.PDF.Drawing.EMF.Records
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class EMR_SETVIEWPORTEXTEX : Record
	{
		public SIZEL szlExtent;
	}
}

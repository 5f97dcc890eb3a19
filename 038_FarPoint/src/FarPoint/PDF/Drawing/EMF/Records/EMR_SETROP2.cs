/*
 * Declares a record type that adds one field, a ROP2 mode, to its base record.
 */
using System.ComponentModel;

namespace FarPoint.PDF.Drawing.EMF.Records
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class EMR_SETROP2 : Record
	{
		public ROP2 iMode;
	}
}

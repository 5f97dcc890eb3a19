/*
 * Declares a record type that adds one signed field, iRelative, to its base record.
 */
using System.ComponentModel;

namespace FarPoint.PDF.Drawing.EMF.Records
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class EMR_RESTOREDC : Record
	{
		public int iRelative;
	}
}

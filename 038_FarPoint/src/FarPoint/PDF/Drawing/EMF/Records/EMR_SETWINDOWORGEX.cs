/*
 * Declares a record type that adds one POINTL origin to its base record.
 */
using System.ComponentModel;

namespace FarPoint.PDF.Drawing.EMF.Records
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class EMR_SETWINDOWORGEX : Record
	{
		public POINTL ptlOrigin;
	}
}

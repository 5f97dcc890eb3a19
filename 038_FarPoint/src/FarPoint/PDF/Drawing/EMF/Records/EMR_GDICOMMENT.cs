/*
 * Declares a record type that carries no fields beyond its base record.
 */
using System.ComponentModel;

namespace FarPoint.PDF.Drawing.EMF.Records
{
	[EditorBrowsableAttribute(EditorBrowsableState.Never)]
	public class EMR_GDICOMMENT : Record
	{
	}
}

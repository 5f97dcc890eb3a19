/*
 * Declares a record type that adds one rectangle field, rclClip, to its base record.
 */
using System.ComponentModel;

namespace FarPoint.PDF.Drawing.EMF.Records
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class EMR_INTERSECTCLIPRECT : Record
	{
		public RECTL rclClip;
	}
}

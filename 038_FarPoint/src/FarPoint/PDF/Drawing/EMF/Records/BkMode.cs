/*
 * Defines the two background modes: transparent as 1 and opaque as 2.
 */
using System.ComponentModel;

namespace FarPoint.PDF.Drawing.EMF.Records
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public enum BkMode
	{
		TRANSPARENT = 1,
		OPAQUE = 2
	}
}

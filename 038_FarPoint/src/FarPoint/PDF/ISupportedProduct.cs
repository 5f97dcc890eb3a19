/*
 * Lets an implementing type read and change the SupportedProduct value it holds.
 */
using System.ComponentModel;

namespace FarPoint.PDF
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public interface ISupportedProduct
	{
		SupportedProduct Product { get; set; }
	}
}

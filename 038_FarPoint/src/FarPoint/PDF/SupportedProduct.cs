/*
 * Lists the two product values: SpreadWin as 0 and SpreadWeb as 1.
 */
using System.ComponentModel;

namespace FarPoint.PDF
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public enum SupportedProduct
	{
		SpreadWin,
		SpreadWeb
	}
}

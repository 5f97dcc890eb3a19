using System.ComponentModel;

namespace FarPoint.PDF.Drawing.EMF.Records
{
	/// <summary>
	/// A region as a header and the rectangles that make it up. Its length varies, so the fixed
	/// field reader of Record leaves it alone.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class RGNDATA
	{
		public uint dwSize;
		public uint iType;
		public uint nCount;
		public uint nRgnSize;
		public RECTL rcBound;
		public RECTL[] Buffer;
	}
}

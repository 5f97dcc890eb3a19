/*
 * Top-level hit test result: row and column viewport indexes, a HitTestType, and one slot for each
 * area-specific detail object. The slots are filled through internal fields and read through
 * public properties.
 */
namespace FarPoint.Win.Spread;

public class HitTestInformation
{
	internal int RowViewportIndex;

	internal int ColumnViewportIndex;

	internal HitTestType HitType;

	internal TabStripHitTestInformation TabStripHitInfo;

	internal ViewportHitTestInformation ViewportHitInfo;

	internal HeaderHitTestInformation HeaderHitInfo;

	internal FilterBarHitTestInformation FilterBarHitInfo;

	internal RangeGroupHitTestInformation RangeGroupHitInfo;

	internal TitlebarHitTestInformation TitleBarHitInfo;

	public int RowViewport => RowViewportIndex;

	public int ColumnViewport => ColumnViewportIndex;

	public HitTestType Type => HitType;

	public TabStripHitTestInformation TabStripInfo => TabStripHitInfo;

	public HeaderHitTestInformation HeaderInfo => HeaderHitInfo;

	public FilterBarHitTestInformation FilterBarInfo => FilterBarHitInfo;

	public ViewportHitTestInformation ViewportInfo => ViewportHitInfo;

	public RangeGroupHitTestInformation RangeGroupInfo => RangeGroupHitInfo;

	public TitlebarHitTestInformation TitleBarInfo => TitleBarHitInfo;

	/// <summary>
	/// Starts empty: the viewport indexes are -1, the type is HitTestType.Empty, and all six detail
	/// objects are null. A caller reading HeaderInfo or another detail on an unfilled instance
	/// therefore gets null and must check before use.
	/// </summary>
	public HitTestInformation()
	{
		RowViewportIndex = -1;
		ColumnViewportIndex = -1;
		HitType = HitTestType.Empty;
		TabStripHitInfo = null;
		HeaderHitInfo = null;
		FilterBarHitInfo = null;
		ViewportHitInfo = null;
		RangeGroupHitInfo = null;
		TitleBarHitInfo = null;
	}
}

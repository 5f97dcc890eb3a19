/*
 * Two hit flags, for title and subtitle, both false at construction and set only by code in this
 * assembly through internal fields.
 */
namespace FarPoint.Win.Spread;

public class TitlebarHitTestInformation
{
	internal bool InTitleArea;

	internal bool InSubtitleArea;

	public bool InTitle => InTitleArea;

	public bool InSubtitle => InSubtitleArea;

	public TitlebarHitTestInformation()
	{
		InTitleArea = false;
		InSubtitleArea = false;
	}
}

namespace FarPoint.Web.Spread
{
	/// <summary>
	/// How the pager offers the pages: next and previous links, page numbers, both, or a slider.
	/// </summary>
	public enum PagerMode
	{
		NextPrev,
		Number,
		Both,
		Slider
	}
}

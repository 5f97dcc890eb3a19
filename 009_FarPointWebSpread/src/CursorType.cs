namespace FarPoint.Web.Spread
{
	/// <summary>
	/// Mouse pointer shown over a part of the sheet; the names follow the CSS cursor values.
	/// </summary>
	public enum CursorType
	{
		Default,
		NotSet,
		Auto,
		CrossHair,
		Pointer,
		Hand,
		Move,
		Text,
		Wait,
		Help,
		Progress,
		NResize,
		SResize,
		EResize,
		WResize,
		NeResize,
		NwResize,
		SeResize,
		SwResize,
		AllScroll,
		ColResize,
		RowResize,
		NoDrop,
		NotAllowed,
		VerticalText
	}
}

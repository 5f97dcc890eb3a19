/// <summary>
/// Which elements of a calendar's collection an enumeration goes through: a all, b plain days,
/// c recurring dates, d specific dates, e the element controls.
/// </summary>
internal enum ElementFilter
{
	a,
	b,
	c,
	d,
	e
}

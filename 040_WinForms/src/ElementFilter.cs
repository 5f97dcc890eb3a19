/// <summary>
/// Which elements of a calendar's collection an enumeration goes through.
/// </summary>
internal enum ElementFilter
{
	All,
	PlainDays,
	RecurringDates,
	SpecificDates,
	Controls
}

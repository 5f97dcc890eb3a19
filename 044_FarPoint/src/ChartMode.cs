/// <summary>
/// Eleven numbered chart modes, Mode0 through Mode10, valued 0 to 10.
/// </summary>
internal enum ChartMode
{
	Mode0 = 0,
	Mode1 = 1,
	Mode2 = 2,
	Mode3 = 3,
	Mode4 = 4,
	Mode5 = 5,
	Mode6 = 6,
	Mode7 = 7,
	Mode8 = 8,
	Mode9 = 9,
	Mode10 = 10
}
